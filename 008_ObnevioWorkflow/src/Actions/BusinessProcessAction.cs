/*
 * Shared base for actions that edit a business process on the server. GetBusinessProcess gets a
 * connection in one of two ways: with no profile it opens one through a login dialog, and with a
 * profile it reopens it directly. It then looks up the process by id. The ref profile lets a
 * caller reconnect later without a prompt, and the out connection is left open for the caller to
 * dispose. Errors are shown on the UI thread and become a null result, and GetService is routed to
 * an overridable hook.
 */
using System;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
    public abstract class BusinessProcessAction : DesignerAction, IServiceProvider
    {
        public BusinessProcessAction()
        {
        }

        /// <summary>
        /// Returns null when the login path yields no connection, when the lookup finds nothing, or
        /// after an exception has been shown. On success the connection is still open and belongs
        /// to the caller.
        /// </summary>
        protected static Connection.Lfso.LFBusinessProcess GetBusinessProcess(Objects.BusinessProcessWorkflowProperties properties, ref Connection.ConnectionProfile profile, out Connection.Lfso.LFConnection connection)
        {
            try
            {
                var repUuid = properties.ObnevioRepositoryUUID;

                if (profile == null)
                {
                    Connection.ProfileSecurityOptions options = new Connection.ProfileSecurityOptions();
                    options.SuggestedProfile = new Connection.ConnectionProfile(properties.ObnevioServer, properties.ObnevioRepository);
                    options.Owner = DUIManagerBase.Instance.Form;
                    options.LoginDialogHelpTopic = "Business Process Server Login Dialog";
                    options.LoginDialogTitle = Resources.BusinessProcessSecurity_LoginTitle;
                    options.LoginDialogInstructions = Resources.BusinessProcessSecurity_LoginInstructions;

                    connection = Connection.ProfileSecurityCache.OpenConnection(properties.ObnevioRepositoryUUID, null, options);
                    if (connection == null)
                        return null;

                    // Writes the profile back through ref, so a caller holding it can reopen the
                    // same connection later without another prompt.
                    profile = connection.ConnectionInformation.ToProfile();
                }
                else
                {
                    var connectionInfo = profile.ToConnectionInfo();
                    connection = Connection.Lfso.LFConnection.OpenConnection(connectionInfo);
                }

                var process = connection.Repository.GetBusinessProcessDatabase().LookupProcessByID(properties.BusinessProcessId);
                return process;
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex);
                // The out parameter must be assigned on every path, so the catch clears it before
                // falling through to return null.
                connection = null;
            }

            return null;
        }

        protected static void ShowErrorDialog(Exception ex)
        {
            // When an action runs on a background thread, this re-enters the same method on the
            // form's thread so the dialog is always created there.
            if (DUIManagerBase.Instance.Form.InvokeRequired)
                DUIManagerBase.Instance.Form.Invoke(new Action<Exception>(ShowErrorDialog), ex);
            else
                ShortErrorDialog.ShowDialog(ex, DUIManagerBase.Instance.Form);
        }

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            return this.GetService(serviceType);
        }
        /// <summary>
        /// The default supplies no services; overrides return their own and fall back to this.
        /// </summary>
        protected virtual object GetService(Type serviceType)
        {
            return null;
        }

        #endregion
    }
}
