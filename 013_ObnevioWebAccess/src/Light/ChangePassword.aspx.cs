/*
 * Lets a logged-in named user change their own repository password. OnLoad resets messages and
 * panels on every request and, on the first one, sends shared, anonymous and auto-logged-on
 * connections to the settings page. Saving first checks that the two new entries match. An empty
 * new password switches to a confirmation panel, whose OK button sets the password to empty. Both
 * paths call ChangeUserPassword, and each click handler turns server error codes into localized
 * messages.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

using LFSO91Lib;
using System.Runtime.InteropServices;

namespace Obnevio.WebAccess.Light
{
    public partial class ChangePassword : WebAccessPage 
    {
        /// <summary>
        /// Forces the new password to empty, so ChangeUserPassword sets an empty password once the
        /// user has confirmed it. Its catch blocks repeat the error mapping of
        /// SaveChangesButton_Click, so the two must be kept in step.
        /// </summary>
        protected void ConfirmEmptyPassword_Click(object sender, System.EventArgs e)
        {
            this.NewPasswordInput.Value = "";
            try
            {
                this.ErrorMessage.InnerText = "";
                ChangeUserPassword();
            }
            catch (COMException ex)
            {
                // ConvertToLfError turns the COM error code into a server error number, which is
                // compared with the known password-policy codes. Any other number gets the
                // standardized message.
                long lfError = ErrorHandler.ConvertToLfError(ex.ErrorCode);
                if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_USERNAME_CONTAINED)
                {
                    this.ErrorMessage.InnerText = StringTable.GetString("PASSWORD_USERNAME_CONTAINED_ERROR");
                } 
                else if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_MINIMUM_LENGTH_EXCEPTION)
                {
                    this.ErrorMessage.InnerText = StringTable.GetString("PASSWORD_MINIMUM_LENGTH_EXCEPTION_ERROR");
                }
                else if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_SIMPLE)
                {
                    this.ErrorMessage.InnerText = StringTable.GetString("PASSWORD_SIMPLE_ERROR");
                }
                else if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_PREVIOUSLY_USED)
                {
                    this.ErrorMessage.InnerText = StringTable.GetString("PASSWORD_PREVIOUSLY_USED_ERROR");
                }
                else if(lfError == 9010)
                {
                    // The bare number 9010 selects the incorrect-old-password text. The same
                    // literal appears in SaveChangesButton_Click, so both places must change
                    // together.
                    this.ErrorMessage.InnerText = StringTable.GetString("OLD_PASSWORD_IS_INCORRECT_ERROR");
                }
                else
                {
                    this.ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                }

                this.ErrorMessage.Visible = true;                
            }
            catch (Exception ex)
            {
                // Non-COM exceptions show their raw message, without passing through
                // ErrorHandler.Standardize.
                this.ErrorMessage.InnerText = ex.Message;
                this.ErrorMessage.Visible = true;                
            }
        }

        /// <summary>
        /// Shows an error raised by the Footer control in this page's error area.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            this.ErrorMessage.InnerText = args.Exception.Message;
            this.ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // This runs on every request, postbacks included. A message shown earlier disappears
            // unless the current handler sets it again.
            this.ErrorMessage.InnerText = "";
            this.ErrorMessage.Visible = false;
            this.MessageDiv.InnerText = "";
            this.MessageDiv.Visible = false;
  
            // Subscribed on every request because each request builds a new page object, and the
            // subscription from an earlier request does not carry over.
            this.Footer.OnHasError += new Footer.OnErrorEventHandler(
            this.ChildControl_OnHasError);

            // The confirmation panel is hidden by default each time. Only SaveChangesButton_Click,
            // on an empty new password, shows it for that one response.
            this.PasswordForm.Visible = true;
            this.EmptyPasswordConfirm.Visible = false;

            SaveChangesButton.Text = StringTable.GetString("CHANGE");

            this.RepositoryName = Request["db"];

            ConnectionManager.CheckConnected(Session, Server, Request, Response, this.RepositoryName, "Login.aspx");
            
            if (!IsPostBack)
            {
                ConnectionManager conMgr = ConnectionManager.GetConnectionManager(Session);
                LFDatabase repository = conMgr.GetRepositoryByName(this.RepositoryName);
                LFConnection repoConnection = repository.CurrentConnection;
                // Shared and anonymous trustees and auto-logged-on sessions cannot change a
                // password. They are sent to the Settings page for the same repository instead.
                if (repoConnection.TrusteeType == Trustee_Type.leShared || repoConnection.TrusteeType == Trustee_Type.leAnonymous
                    || conMgr.IsAutoLoggedOn)
                {
                    //If this is a shared login then you cannot change password, you are not a user.
                    Response.Redirect("Settings.aspx?db=" + this.RepositoryName);
                }

                ConfirmEmptyPassword.Text = StringTable.GetString("OK");
                CancelEmptyPassword.Text = StringTable.GetString("CANCEL");
            }
        }

        protected void SaveChangesButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.ErrorMessage.InnerText = "";
                // The match check comes first, so an empty new password with a non-empty
                // confirmation reports a mismatch rather than asking for confirmation.
                if (this.NewPasswordInput.Value != this.ConfirmPasswordInput.Value)
                {
                    // Thrown as a plain Exception so the general catch below shows the localized
                    // text unchanged.
                    throw new Exception(StringTable.GetString("PASSWORD_DO_NOT_MATCH_ERROR"));
                }
                else if (String.IsNullOrEmpty(this.NewPasswordInput.Value))
                {
                    // When both fields are empty, nothing is changed yet. The user must confirm on
                    // the panel, whose OK button leads to ConfirmEmptyPassword_Click.
                    this.PasswordForm.Visible = false;
                    this.EmptyPasswordConfirm.Visible = true;
                }
                else
                {
                    ChangeUserPassword();
                }
            }   
            catch (COMException ex)
            {
                long lfError = ErrorHandler.ConvertToLfError(ex.ErrorCode);
                if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_USERNAME_CONTAINED)
                {
                    this.ErrorMessage.InnerText = StringTable.GetString("PASSWORD_USERNAME_CONTAINED_ERROR");
                } 
                else if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_MINIMUM_LENGTH_EXCEPTION)
                {
                    this.ErrorMessage.InnerText = StringTable.GetString("PASSWORD_MINIMUM_LENGTH_EXCEPTION_ERROR");
                }
                else if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_SIMPLE)
                {
                    this.ErrorMessage.InnerText = StringTable.GetString("PASSWORD_SIMPLE_ERROR");
                }
                else if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_PREVIOUSLY_USED)
                {
                    this.ErrorMessage.InnerText = StringTable.GetString("PASSWORD_PREVIOUSLY_USED_ERROR");
                }
                else if(lfError == 9010)
                {
                    this.ErrorMessage.InnerText = StringTable.GetString("OLD_PASSWORD_IS_INCORRECT_ERROR");
                }
                else
                {
                    this.ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                }

                this.ErrorMessage.Visible = true;                
            }
            catch (Exception ex)
            {
                this.ErrorMessage.InnerText = ex.Message;
                this.ErrorMessage.Visible = true;                
            }
        }

        /// <summary>
        /// Finds the user from the current connection's UserID. It then passes the server,
        /// repository, user name, old password and the connection's Secure flag to
        /// ConnectionManager.TestConnection before touching the account. An exception from that
        /// check or from SetAccountPassword skips the success message and reaches the caller's
        /// catch.
        /// </summary>
        private void ChangeUserPassword()
        {
            ConnectionManager conMgr = ConnectionManager.GetConnectionManager(Session);
            LFDatabase repository = conMgr.GetRepositoryByName(this.RepositoryName);

            int userID = repository.CurrentConnection.UserID;
            ILFUser user = (ILFUser)repository.GetTrusteeByID(userID);

            LFConnection connection = repository.CurrentConnection;
            ConnectionManager.TestConnection(repository.Server.Name, this.RepositoryName, user.Name,
               OldPasswordInput.Value, connection.Secure);

            Logger.LogMessage(Logger.LogLevel.Information, "Change password attempt. Repository: {0} User name: {1}", this.RepositoryName, user.Name);
            
            // The change is written with Update. The success message and the success log entry
            // come only after both calls return.
            user.SetAccountPassword(OldPasswordInput.Value, NewPasswordInput.Value);
            user.Update();

            //clear password
            connection.Password = "";

            this.MessageDiv.InnerText = StringTable.GetString("PASSWORD_CHANGE_SUCCESS");
            this.MessageDiv.Visible = true;

            Logger.LogMessage(Logger.LogLevel.Information, "Change password successful. Repository: {0} User name: {1}", this.RepositoryName, user.Name);
        }

        /// <summary>
        /// Uses the same fallback as the other pages: the logged-in repository, else the default
        /// one, cached in ViewState. The setter has no null guard, so it also stores null when the
        /// db parameter is absent; the next read then sees null and recomputes the name.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                    return (string)this.ViewState["RepositoryName"];
                else 
                {
                    ConnectionManager conMgr = ConnectionManager.GetConnectionManager(Session);
                    string repoName = conMgr.GetLoggedInRepositoryName();
                    if (String.IsNullOrEmpty(repoName) || !ConnectionManager.IsLoggedIn(repoName, Session))
                        repoName = conMgr.GetDefaultRepositoryName();

                    this.ViewState["RepositoryName"] = repoName;
                    return repoName;
                }
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }
    }
}
