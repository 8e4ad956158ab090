using System;

using Connection = Obnevio.Connection;
using Obnevio.Workflow.Notifications;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
    /// <summary>Retrieves from the server whether repository connections should use SSL.</summary>
    public class RetrieveSSLOptionAction : DesignerAction
    {
        /// <summary>Creates a new action which will retrieve the SSL option.</summary>
        public RetrieveSSLOptionAction()
        {
            // Failures are shown with the quieter project error message instead of the exception
            // dialog.
            this.ShowExceptions = false;
        }

        /// <summary>Retrieves the SSL setting on the server.</summary>
        protected internal override DesignerNotification Execute()
        {
            try
            {
                using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
                {
                    // The setting is saved in a static on the connection manager, so it affects
                    // every connection created afterwards. On failure it keeps its earlier value.
                    Connection.ConnectionManager.CreateWithSSL = new Nullable<bool>(connection.Settings.ObnevioProfiles.UseSSL);
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
            return DesignerNotification.Empty;
        }
    }
}
