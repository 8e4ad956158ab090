using System;
using System.Collections.Generic;
using System.Web;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using RepAccessInterface;

namespace WebAdmin.QuickRetrieval
{   
    /// <summary>
    /// Exposes the alert list of a repository server; adding and removing alerts currently do
    /// nothing.
    /// </summary>
    public class AlertSettingsService : QuickRetrievalType
    {

        public AlertSettingsService() { }

        public AlertSettingsService(HttpContext c)
        {
            this.Context = c;
        }

        /// <summary>
        /// List Alerts
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public ServerAlert[] GetAlertList(String serverName)
        {
            // Alerts are read per server, not per repository, so no session connection is opened
            // here.
            ServerHandler sHandler = new ServerHandler(serverName);
            return sHandler.GetAlertList();
        }

        /// <summary>
        /// Add Alerts
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="alert"></param>
        public void AddAlert(String serverName, ServerAlert alert)
        {
        }

        /// <summary>
        /// Remove Alerts
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="id"></param>
        public void RemoveAlert(String serverName, String id)
        {
        }
    }
}
