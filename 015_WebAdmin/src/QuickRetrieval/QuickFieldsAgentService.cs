using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using WebAdmin.SourceCode;
using WebAdminShared.DataObjects;
using System.Security.Principal;
using LfAuthenticationLib;
using WebAdminQuickFieldsAgentInterface;

namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Summary description for QuickFieldsAgentService
    /// </summary>
    public class QuickFieldsAgentService : QuickRetrievalType
    {
        /// <summary>
        /// Invoke the action on QFA server.
        /// </summary>
        /// <param name="serverName">Server name</param>
        /// <param name="needImpersonation">True if need to impersonate with windows credentials</param>
        /// <param name="action">Action to invoke</param>
        /// <exception cref="WebAdminRequiresRWException">No read access priviledge.</exception>
        public void invoke(string serverName, bool needImpersonation, Action<QFAServer> action)
        {
            // The profile helper comes from the session, so the server record reflects what this
            // user's session has registered.
            ProfileHelper helper = new SessionCache(Context.Session).GetProfileHelper();
            // The server is looked up before any impersonation, so the lookup runs under the web
            // application's own identity.
            QFAServer server = helper.GetQuickFieldsAgent(serverName);
            // Impersonation is scoped by the using block, and disposing the context ends it even
            // when the action throws. When no impersonation is needed the context is null, which
            // using accepts.
            using (ImpersonationContext context = needImpersonation ? WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context) : null)
            {
                // The admin check runs inside the impersonation scope, so
                // WindowsIdentity.GetCurrent names the impersonated user rather than the
                // application pool account. It is skipped entirely when needImpersonation is
                // false.
                if (needImpersonation &&
                    !AdminRoleCache.GetCurrent(Context.Session).IsAdmin(LFProductType.QFA, serverName, WindowsIdentity.GetCurrent().Name))
                {
                    // Rejection happens before the action runs, so a caller without the admin role
                    // never reaches the server.
                    throw new WebAdminRequiresRWException(WebAdminResources.Properties.Resources.STR_SYSTEM_MANAGER_DESC_SHORT);
                }
                // The action runs while the impersonation context is still active.
                action(server);
            }
        }

        /// <summary>
        /// Invoke the action on QFA server.
        /// </summary>
        /// <typeparam name="T">Action return type</typeparam>
        /// <param name="serverName">Server name</param>
        /// <param name="needImpersonation">True if need to impersonate with windows credentials</param>
        /// <param name="func">Action to invoke</param>
        /// <exception cref="WebAdminRequiresRWException">No read access priviledge.</exception>
        /// <returns>Value returned by the action</returns>
        public T invoke<T>(string serverName, bool needImpersonation, Func<QFAServer, T> func)
        {
            // This mirrors the void overload, so keep the two in step when changing the lookup,
            // impersonation or admin check.
            ProfileHelper helper = new SessionCache(Context.Session).GetProfileHelper();
            QFAServer server = helper.GetQuickFieldsAgent(serverName);
            using (ImpersonationContext context = needImpersonation ? WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context) : null)
            {
                // The check is done under the impersonated identity, as in the void overload.
                if (needImpersonation &&
                    !AdminRoleCache.GetCurrent(Context.Session).IsAdmin(LFProductType.QFA, serverName, WindowsIdentity.GetCurrent().Name))
                {
                    throw new WebAdminRequiresRWException(WebAdminResources.Properties.Resources.STR_SYSTEM_MANAGER_DESC_SHORT);
                }
                // The value is returned from inside the using block, so impersonation ends only
                // after func completes.
                return func(server);
            }
        }

        /// <summary>
        /// Register QFA server
        /// </summary>
        /// <param name="name">Server name</param>
        /// <param name="port">Server port</param>
        public void Registerqfa(string name, int port)
        {
            ProfileHelper helper = new SessionCache(Context.Session).GetProfileHelper();
            // Registration goes through the session's profile helper without the admin check that
            // invoke applies.
            helper.RegisterQuickFieldsAgent(name, port);
        }

        /// <summary>
        /// Unregister a Quick Fields Agent server
        /// </summary>
        /// <param name="name">Server to unregister</param>
        /// <returns>List of registered quick fields agents after unregistration</returns>
        public QFAServer[] UnregisterQuickFieldsAgent(string name)
        {
            ProfileHelper helper = new SessionCache(Context.Session).GetProfileHelper();
            helper.UnregisterQuickFieldsAgent(name);
            // The list is rebuilt after the removal, so callers see the state after unregistering.
            return this.GetQuickFieldsAgentNameList();
        }

        /// <summary>
        /// Get all registered Quick Fields Agent Name, no status and no settings
        /// </summary>
        /// <returns>Array of registered Quick Fields Agent server names</returns>
        public QFAServer[] GetQuickFieldsAgentNameList()
        {
            var helper = new SessionCache(Context.Session).GetProfileHelper();
            // The result is built from profile data only, with no server call, so Status is always
            // Unknown here.
            return helper.QuickFieldsAgentList.Select(s => new QFAServer
            {
                Name = s.Name,
                Port = s.Port,
                Status = QFAServerStatus.Unknown
            }).ToArray();
        }

        /// <summary>
        /// Get all registered QFA service.
        /// </summary>
        /// <returns>A list of Quick Fields Agent servers</returns>
        public QFAServer[] GetQuickFieldsAgentList()
        {
            // This returns the same name-only list as GetQuickFieldsAgentNameList, so statuses
            // stay Unknown.
            var servers = GetQuickFieldsAgentNameList();
            return servers;
        }

        /// <summary>
        /// Get QuickFields Agent service status.
        /// </summary>
        /// <param name="serverName">Target server name</param>
        /// <returns>Status for target QuickFields Agent service</returns>
        public QFAServerStatus GetServerStatus(string serverName)
        {
            // There is no impersonation or admin check for status reads.
            return invoke(serverName, false, w => {
                // The status is read back from the same server object after this call fills it.
                ServerHandler.GetServerStatus(w);
                return w.Status;
            });
        }

        /// <summary>
        /// Get Quick Fields Agent service information
        /// </summary>
        /// <param name="serverName">Server name</param>
        /// <returns>Server information</returns>
        public QFAServer GetQuickFieldsAgentServerInfo(string serverName)
        {
            ProfileHelper helper = new SessionCache(Context.Session).GetProfileHelper();
            // This runs without impersonation, so no admin rights are needed to read schedules.
            return invoke(serverName, false, w =>
            {
                // The display flag is copied from the user profile onto the returned server
                // object.
                w.ShowEmailNotification = helper.IsShowEmailNotification;
                ServerHandler.GetSchedules(w);
                return w;
            });
        }

        /// <summary>
        /// Get Quick Fields Agent service schedule information
        /// </summary>
        /// <param name="serverName">Server name</param>
        /// <returns>Server schedule information</returns>
        public QFAServer GetQuickFieldsSchedules(string serverName)
        {
            return invoke(serverName, false, w =>
            {
                ServerHandler.GetSchedules(w);
                return w;
            });
        }

        /// <summary>
        /// Set "show email notification" selection setting.
        /// </summary>
        /// <param name="flag">True for show, false for not show</param>
        public void SetShowEmailNotification(bool flag)
        {
            ProfileHelper helper = new SessionCache(Context.Session).GetProfileHelper();
            helper.IsShowEmailNotification = flag;
            // Without Save the flag would change only in memory.
            helper.Save();
        }

        /// <summary>
        /// Get Quick Fields Agent service settings.
        /// </summary>
        /// <param name="serverName">Target server name</param>
        /// <returns>Settings for target Quick Fields Agent service</returns>
        public QFAServerSettings GetQfaServerSettings(string serverName)
        {
            // Reading settings requires impersonation and the admin role.
            return invoke(serverName, true, server => ServerHandler.GetQfaServerSettings(server));
        }

        /// <summary>
        /// Set Quick Filds Agents service settings
        /// </summary>
        /// <param name="serverName">Target server name</param>
        /// <param name="settings">Settings for target Quick Fields Agent service</param>
        public void SetQfaServerSettings(string serverName, QFAServerSettings settings)
        {
            invoke(serverName, true, server => ServerHandler.SetQfaServerSettings(server, settings));
        }

        /// <summary>
        /// Get the Max number of agents value from the healthcheck document.
        /// </summary>
        /// <param name="serverName">Target server name</param>
        /// <returns>An integer to represent the max number of agents</returns>
        public int GetQfaServerMaxNumberOfAgents(string serverName)
        {
            // This read is also gated by the admin role.
            return invoke(serverName, true, server => ServerHandler.GetQfaServerMaxNumberOfAgents(server));
        }
        /// <summary>
        /// Get QuickFields Agent service processing settings.
        /// </summary>
        /// <param name="serverName">Target server name</param>
        /// <returns>Processing settings for target QuickFields Agent service</returns>
        public QFAServerSettings GetQfaServerProcessing(string serverName)
        {
            return invoke(serverName, true, server => ServerHandler.GetQfaServerProcessing(server));
        }

        /// <summary>
        /// Set QuickFields Agent service processing settings
        /// </summary>
        /// <param name="serverName">Server name</param>
        /// <param name="settings">Processing settings</param>
        public void SetQfaServerProcessing(string serverName, QFAServerSettings settings)
        {
            invoke(serverName, true, server => ServerHandler.SetQfaServerProcessing(server, settings));
        }

        /// <summary>
        /// Gets email notifications settings.
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <returns>Returns server email information</returns>
        public QFAEmailProperties GetQfaEmailSettings(string serverName)
        {
            return invoke(serverName, true, server => ServerHandler.GetQfaEmailSettings(server));
        }

        /// <summary>
        /// Sets email notification settings
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="settings">Settings to update</param>
        /// <param name="isTest">send test email</param>
        /// <exception cref="WebAdminException">Invalid address</exception>
        /// <exception cref="ArgumentException">Argument is null or empty</exception>
        public void SetQfaEmailSettings(string serverName, QFAEmailProperties settings, bool isTest)
        {
            invoke(serverName, true, server => ServerHandler.SetQfaEmailSettings(server, settings, isTest));
        }

        /// <summary>
        /// Activate or deactivate selected schedules
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="schedules">Selected schedules</param>
        /// <param name="enable">true to activate, false to deactivate</param>
        /// <returns>Return QFAServer data</returns>
        public QFAServer Activate(string serverName, string[] schedules, bool enable)
        {
            // The same server object is returned so the caller gets the state after activation.
            return invoke(serverName, true, server =>
            {
                ServerHandler.Activate(server, schedules, enable);
                return server;
            });
        }

        /// <summary>
        /// Terminate selected schedules
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="schedules">Selected schedules</param>
        /// <param name="enable">true to terminate, false to resume.</param>
        /// <returns>Return QFAServer data</returns>
        public QFAServer Terminate(string serverName, string[] schedules, bool enable)
        {
            // Here enable means terminate when true and resume when false.
            return invoke(serverName, true, server =>
            {
                ServerHandler.Terminate(server, schedules, enable);
                return server;
            });
        }

        /// <summary>
        /// Deletes selected schedules
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="schedules">Selected schedules</param>
        /// <returns>Return list of schedules that cannot be deleted</returns>
        public List<string> Delete(string serverName, string[] schedules)
        {
            // The server handler's result lists the schedules that could not be deleted.
            return invoke(serverName, true, server => ServerHandler.Delete(server, schedules));
        }

        /// <summary>
        /// Gets file and folder information for the given path from remote server.
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="path">Path information</param>
        /// <returns>Returns list of items asked for.</returns>
        public List<FolderNode> GetBrowseInfo(string serverName, string path)
        {
            // Browsing remote paths requires admin rights under impersonation.
            return invoke(serverName, true, server => ServerHandler.GetBrowseInfo(server, path));
        }

        /// <summary>
        /// Gets session references for the remote server.
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <returns>List of session references</returns>
        public List<string> GetSessionReferences(string serverName)
        {
            return invoke(serverName, true, server => ServerHandler.GetSessionReferences(server));
        }

        /// <summary>
        /// Add a schedule
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="schedule">Schedule to add</param>
        /// <exception cref="ArgumentException">Invalid cron string</exception>
        public void AddSchedule(string serverName, QFASchedule schedule)
        {
            invoke(serverName, true, server => ServerHandler.AddSchedule(server, schedule));
        }

        /// <summary>
        /// Edit an existing schedule
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="schedule">The schedule to edit</param>
        /// <exception cref="ArgumentException">Invalid cron string</exception>
        /// <returns>Updated schedule</returns>
        public QFASchedule EditSchedule(string serverName, QFASchedule schedule)
        {
            return invoke(serverName, true, server => ServerHandler.EditSchedule(server, schedule));
        }

        /// <summary>
        /// Import Quick Fields session
        /// </summary>
        /// <param name="serverName">Destination server name</param>
        /// <param name="path">Session file path</param>
        /// <param name="password">Session file password</param>
        /// <param name="newReferenceName">New reference name</param>
        /// <returns>Returns the session information of the imported session</returns>
        public QFASession ImportSession(string serverName, string path, string password, string newReferenceName)
        {
            // Importing runs under impersonation so the session file is accessed as the user.
            return invoke(serverName, true, server => ServerHandler.ImportSession(server, path, password, newReferenceName));
        }

        /// <summary>
        /// Validate whether the session on the server side exists
        /// </summary>
        /// <param name="serverName">Destination server name</param>
        /// <param name="sessionName">Session name to the current new reference</param>
        /// <returns>Returns a validation id for later check references</returns>
        public string StartSessionValidation(string serverName, string sessionName)
        {
            return invoke(serverName, true, server => ServerHandler.StartSessionValidation(server, sessionName));
        }

        /// <summary>
        /// Delete the import session file on the server
        /// </summary>
        /// <param name="serverName">Destination server name</param>
        /// <param name="transactionId">The transaction id for the import session file on the server.</param>
        /// <param name="newReferenceName">New reference name</param>
        public void CompleteImportReferenceTransaction(string serverName, string transactionId, string newReferenceName)
        {
            invoke(serverName, true, server => ServerHandler.CompleteImportReferenceTransaction(server, transactionId, newReferenceName));
       }

        /// <summary>
        /// Check to see if an async operation has been completed
        /// </summary>
        /// <param name="serverName">Destination server name</param>
        /// <param name="validationId">The id for validation or delete operation</param>
        /// <returns>Returns the session information of the operation</returns>
        public QFASession CheckAsyncOperationStatus(string serverName, string validationId)
        {
            return invoke(serverName, true, server => ServerHandler.CheckAsyncOperationStatus(server, validationId));
        }

        /// <summary>
        /// Gets the specified schedule
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="scheduleName">Schedule name</param>
        /// <returns>Schedule requested</returns>
        public QFASchedule GetSchedule(string serverName, string scheduleName)
        {
            // Reading a schedule needs no impersonation or admin check.
            return invoke(serverName, false, server => ServerHandler.GetSchedule(server, scheduleName));
        }

        /// <summary>
        /// Gets the history of the specified schedule
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="scheduleName">Schedule name</param>
        /// <returns>History of the schedule</returns>
        public List<QFAHistory> GetHistory(string serverName, string scheduleName)
        {
            // History reads need no impersonation or admin check.
            return invoke(serverName, false, server => ServerHandler.GetHistory(server, scheduleName));
        }

        /// <summary>
        /// Gets the analysis of the specified schedule
        /// </summary>
        /// <param name="serverName">Server name</param>
        /// <param name="scheduleId">Schedule id</param>
        /// <param name="instanceId">Instance id</param>
        /// <returns>Analysis of the instance</returns>
        public QFAHistory Analysis(string serverName, string scheduleId, string instanceId)
        {
            return invoke(serverName, false, server => ServerHandler.Analysis(server, scheduleId, instanceId));
        }

        /// <summary>
        /// Export instance
        /// </summary>
        /// <param name="serverName">Server name</param>
        /// <param name="scheduleId">Schedule id</param>
        /// <param name="instanceId">Instance id</param>
        /// <returns>Exported file information</returns>
        public QFAExport ExportInstace(string serverName, string scheduleId, string instanceId)
        {
            // Unlike Analysis, exporting requires the admin role.
            return invoke(serverName, true, server => ServerHandler.ExportInstace(server, scheduleId, instanceId));
        }

        /// <summary>
        /// Get information about the sessions imported into a quick fields agent service
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <returns>The sessions imported into the quick fields agent being requested</returns>
        public List<QFASession> GetQFASessions(string serverName)
        {
           // Listing sessions needs no impersonation or admin check.
           return invoke(serverName, false, server => ServerHandler.GetQFASessions(server));
        }

        /// <summary>
        /// Gets more detailed information about a quick fields sessions imported into a Quick Field Agent
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="sessionName">sessionName</param>
        /// <returns>Detailed information about a specified session</returns>
        public QFASession GetQFASessionInfo(string serverName, string sessionName)
        {
            return invoke(serverName, false, server => ServerHandler.GetQFASessionInfo(server, sessionName));
        }
        
        /// <summary>
        /// Deletes selected sessions
        /// </summary>
        /// <param name="serverName">Backend server name</param>
        /// <param name="sessions">the sessions to be deleted</param>
        /// <returns>List of session names returned by the delete request</returns>
        public List<string> DeleteSessions(string serverName, string[] sessions)
        {
            // Deleting sessions requires the admin role.
            return invoke(serverName, true, server => ServerHandler.DeleteSessions(server, sessions));
        }
    }
}
