/*
 * Shows a username and password form for one repository and logs the user in to it. On the first
 * GET, OnLoad clears the session caches and sets the security mode radio. It then hides the form
 * if RepositoryName is not among the configured repositories, and prefills the last username used
 * there. The button handler calls ConnectionManager.Login and applies the repository's connection
 * sharing setting. It then either stops to show a password expiry message or redirects to
 * RetryLoad.aspx through Finish. Errors are written into ErrorMessage, which is shown only when it
 * has text.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Linq;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Helper;
using System.Runtime.InteropServices;


namespace Obnevio.WebAccess.Helper
{
    /// <summary>
    /// The login page is used to authenticate users when we cannot use Windows Authentication for passwordless login on WebAccess
    /// </summary>
    public partial class Login : ConnectedPage
    {
        /// <summary>
        /// "right" for a right-to-left string table, otherwise "left"; set again on every request.
        /// </summary>
        protected string hDirection;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

            // This setup runs only on the first GET, so postbacks from the login button keep the
            // form state they arrived with.
            if (!this.Page.IsCallback && !this.Page.IsPostBack)
            {
                WebAccessSession sess = WebAccessSession.GetSessionObject();
                sess.ClearCaches();

                //registers the client state depending on whether one has already been created
                ConnectionManager.GetConnectionManager(Session);

                ProcessQueryString();

                LoginTable.Visible = true;
                LoginButton.Visible = true;
                SecurityDiv.Visible = false;

                License lic = License.GetLicense();
                var repnames = lic.Databases;
                IConfiguration config = Configuration.GetConfiguration();

                SecurityDiv.Visible = true;

                string securityMode = ConnectionManager.GetSecurityMode(Request, Response);
                // Any mode value other than "Private" selects the public radio button.
                if (securityMode == "Private")
                {
                    PrivateModeButton.Checked = true;
                }
                else
                {
                    PublicModeButton.Checked = true;
                }

                var repos = config.GetRepositories();

                bool found = false;

                foreach (var r in repos)
                {
                    // Get the configuration of the repository
                    var repositoryConfig = ConnectionManager.GetRepositoryConfiguration(r.RepositoryName);
                    // Names are compared after ToUpper, so case differences do not block the
                    // match; the loop stops at the first match.
                    if (r.RepositoryName.ToUpper() == RepositoryName.ToUpper())
                    {
                        Message.InnerText = string.Format(StringTable.GetString("LOGIN_PROMPT_SHORT"), repositoryConfig.RepositoryName);
                        found = true;
                        break;
                    }
                }

                // Prepares the Login Page. This page is called only when windows passwordless login information fails in Check Connection.
                SelectRepoSection.Attributes.Add("style", "display:none");
                // With no match, the whole form is hidden and only the not-found error names the
                // requested repository.
                if (!found)
                {
                    // The desired repository does not exist or is not allowed to be logged into from this page.
                    LoginTable.Visible = false;
                    LoginButton.Visible = false;
                    SecurityDiv.Visible = false;
                    Message.Visible = false;
                    ErrorMessage.InnerText = string.Format(StringTable.GetString("EMBEDDABLE_REPOSITORY_NOT_FOUND_FORMATTER"), RepositoryName);
                }
            }

            // The username prefill is skipped when RepositoryName is empty.
            if (!this.Page.IsPostBack
                && !this.Page.IsCallback
                && !string.IsNullOrEmpty(RepositoryName))
            {
                string reposUser = ConnectionManager.GetLastUsername(Request, RepositoryName);

                if (!string.IsNullOrEmpty(reposUser))
                {
                    UserNameBox.Value = reposUser;
                }
            }

            // Radio labels are set on every request, postbacks included.
            PublicModeButton.Text = StringTable.GetString("PUBLIC_MODE");
            PrivateModeButton.Text = StringTable.GetString("PRIVATE_MODE");
        }

        protected void Finish()
        {
            // The hidden HashInput value is appended right after the repository name in the
            // redirect URL.
            Response.Redirect("RetryLoad.aspx?db=" + RepositoryName + HashInput.Value);
        }

        protected void LoginButton_ServerClick(object sender, EventArgs e)
        {
            try
            {
                ErrorMessage.InnerText = "";

                Logger.LogMessage(Logger.LogLevel.Debug, "Login attempt. Repository: {0} User name: {1}",
                                        RepositoryName, UserNameBox.Value);
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                Repository repos = cm.GetRepositoryByNameEx(Server.HtmlDecode(RepositoryName), false);

                // An empty username is raised as an exception so that the generic catch shows its
                // localized text.
                if (string.IsNullOrEmpty(UserNameBox.Value))
                {
                    throw new Exception(StringTable.GetString("USERNAME_EMPTY_ERROR_MSG"));
                }

                // License type must be reader, Taken out as WebAccess now supports adding annotations.
                ConnectionManager.Login(repos, UserNameBox.Value, PasswordBox.Value, LFSO91Lib.License_Type.ltView, this.Request, this.Response);
                // The repository is fetched again after Login so that Conn is read from the state
                // Login just set up.
                repos = cm.GetRepositoryByNameEx(Server.HtmlDecode(RepositoryName), false);
                var conn = repos.Conn;
                string usernameActual = conn.UserName; //returns properly cased username from server
  
                IRepositoryConfiguration repConfig = null;
                // Connection sharing is applied only when a configuration exists for the
                // repository; otherwise it is left as it was.
                if(IConfiguration.TryRetrieveRepositoryConfiguration(repos.Name, out repConfig))
                {
                    cm.SetConnectionSharingAllowed(repos.Name, repConfig.AllowConnectionSharing);
                }

                //now see if need to show password expiration or change warnings, handled in code behind for easier localization (JSP-related issues with double quotes in equivalent JS localization strings)
                if (conn.CheckPasswordExpiration())
                {
                    // For an expired password the form is hidden and the message text is set. The
                    // exception then lands in the generic catch, which shows the warning as the
                    // error.
                    LoginTable.Visible = false;
                    LoginButton.Visible = false;
                    SecurityDiv.Visible = false;
                    Message.InnerText = string.Format(StringTable.GetString("PASSWORD_EXPIRED_CHANGE_REQUEST_FORMATTER"), RepositoryName);
                    throw new Exception(StringTable.GetString("PASSWORD_EXPIRED_EXCEPTION_WARNING"));
                }

                int passDays = conn.CheckPasswordWarning();
                // A positive day count stops here without Finish, so the user stays on the page
                // and sees the warning; zero or less goes straight to Finish.
                if (passDays > 0)
                {
                    LoginTable.Visible = false;
                    LoginButton.Visible = false;
                    SecurityDiv.Visible = false;
                    Message.InnerText = string.Format(StringTable.GetString("YOUR_PASSWORD_WILL_EXPIRE_IN_X_DAYS_WARNING_FORMATTER"), passDays.ToString());
                    return;
                }
                else
                {
                    Logger.LogMessage(Logger.LogLevel.Debug, "Login successful. Repository: {0} User name: {1}",
                                            repos.Name, usernameActual);

                    Finish();
                }
            }
            catch (COMException ce)
            {
                // One converted error code gets the localized wrong username or password text; any
                // other COM error shows its standardized message.
                if (ErrorHandler.ConvertToLfError(ce.ErrorCode) == 9010)
                {
                    ErrorMessage.InnerText = StringTable.GetString("USERNAME_PASSWORD_INCORRECT_MSG");
                }
                else
                {
                    ErrorMessage.InnerText = ErrorHandler.Standardize(ce).Message;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ex.Message;
            }

            // An empty error text hides the element, so a successful path leaves no error box
            // visible.
            ErrorMessage.Style["display"] = ErrorMessage.InnerText.Length > 0 ? "" : "none";
        }
    }
}
