/*
 * Handles sign-in. On the first GET, OnLoad applies the language cookie, clears the old session
 * and builds the repository list, capped by the licensed database count. It then selects the
 * requested or default repository, pre-fills the last user name and emits profile and SSL data as
 * startup scripts. LoginButton_ServerClick logs in by custom profile, auto logon or user name and
 * password. An expired or expiring password switches the page to the change-password view;
 * otherwise Finish redirects. Login errors are stored in Session["LastLoginPageError"] before a
 * redirect back to Login.aspx, where OnLoad shows them. DestURL and ShowWinAuthBox live in
 * ViewState so they survive postbacks.
 */
namespace Obnevio.WebAccess
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using Common;
    using Common.Util;

    public class Login : Obnevio.WebAccess.ConnectedPage
    {
        /// <summary>
        /// These codes are compared with ErrorHandler.ConvertToLfError of a COMException's
        /// ErrorCode. PasswordExpiredError is also thrown by the login handler itself, so that its
        /// own COMException branch takes over.
        /// </summary>
        private const int InvalidLogonError = 9010;
        private const int PasswordExpiredError = 9075;
        private const int PasswordContainsUserNameError = 9157;
        private const int PasswordMinimumLengthError = 9158;
        private const int PasswordTooSimpleError = 9027;
        private const int PasswordAlreadyUsedError = 9113;

        protected string BROWSER_WARNING_DISPLAY;
        protected string hDirection;

        protected string LoginImageLocation;
        protected System.Web.UI.HtmlControls.HtmlGenericControl OuterHTMLTag;

        protected System.Web.UI.HtmlControls.HtmlTitle TitleMessage;

        protected override bool UsePerUserViewStateKey
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        ///    Event listener for the Load Event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            HttpCookie langCookie = Request.Cookies["_LastLanguage"];
            // The cookie is applied before LoadLanguages fills the dropdown and before the lang
            // attributes below read the thread's UI culture.
            this.SetLangFromCookie(langCookie);

            this.LoadLanguages();

            OuterHTMLTag.Attributes["lang"] = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            OuterHTMLTag.Attributes["xml:lang"] = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;

            // Only an exact "rtl" selects the mirrored strip image and right alignment; any other
            // value, including a missing one, gives left-to-right.
            if (Resources.StringTable.GetString("_DIRECTION") == "rtl")
            {
                this.LoginImageLocation = "Assets/images/LoginStrip_rtl.gif";
                this.hDirection = "right";
            }
            else
            {
                this.LoginImageLocation = "Assets/images/LoginStrip.gif";
                this.hDirection = "left";
            }

            // The for attributes use ClientID because the rendered id of a server control can
            // differ from its server ID.
            this.RepositoryLabel.Attributes["for"] = SelectedRepo.ClientID;
            this.UserNameLabel.Attributes["for"] = UserNameBox.ClientID;
            this.PasswordLabel.Attributes["for"] = PasswordBox.ClientID;

            // Holds a whole inline style attribute; it is empty when the browser is not
            // recommended, so the warning stays visible.
            BROWSER_WARNING_DISPLAY = (this.IsBrowserRecommended()) ? "style=\"display:none\"" : string.Empty;

            // Only the first GET builds the form; postbacks and callbacks go to the else branch,
            // which reads the repository from the posted selection.
            if (!Page.IsCallback && !Page.IsPostBack)
            {
                this.__RequestVerificationToken.Value = WASession.RequestVerificationToken;

                // Make sure we clean up old sessions (if any)
                WASession.ClearCaches();
                // Caches are cleared before the session is abandoned, so nothing from a previous
                // login carries into this one.
                WASession.AbandonSession(Context);

                this.ProcessQueryString();

                /// The error message might have been set by another page in 
                /// Session["LastLoginPageError"], so we need to display it here.
                object objError = Session["LastLoginPageError"];
                // A message left in the session by a failed login takes priority over the msg
                // query parameter.
                if (objError != null)
                {
                    ErrorMessage.InnerText = (string)objError;
                    objError = null;
                }
                else // otherwise, try to get the message from the querystring.
                {
                    /// If there is an error message set,
                    /// display it.
                    ErrorMessage.InnerText = Server.UrlDecode(Request["msg"]);
                }

                // Kept in ViewState so that Finish, which runs on a later postback, still sees it.
                DestURL = Request["destURL"];  // If present, we will go here after logging in instead of index.aspx

                // Table should show; we'll cover it if not.
                LoginTable.Visible = true;
                LanguageDiv.Visible = true;
                LoginButton.Visible = true;
                // The password-change controls stay hidden until a login finds an expired or
                // soon-to-expire password.
                PasswordTable.Visible = false;
                SecurityDiv.Visible = false;

                // Can't ChangePassword until we log in, so this is not shown yet.
                ChangePasswordButton.Visible = false;
                ChangeLaterButton.Visible = false;

                int iCount = 0;
                int iRepoIndex = 0;

                License lic = License.GetLicense();
                // Caps how many configured repositories are added to the list below.
                int LicRepos = lic.Databases;

                Common.IConfiguration configuration = Common.Configuration.GetConfiguration();
                if (configuration.ShowWindowsAuthenticationOption)
                {
                    // Stored as the text "true" or "false" in ViewState; when false, the Windows
                    // authentication row is also hidden with CSS.
                    this.ShowWinAuthBox = "true";
                }
                else
                {
                    this.ShowWinAuthBox = "false";
                    this.WinAuthRow.Style["display"] = "none";
                }

                // Visible is set to true again here. The login handler checks SecurityDiv.Visible
                // before saving the authentication profile. Any security mode other than "Private"
                // preselects Public.
                SecurityDiv.Visible = true;
                string securityMode = ConnectionManager.GetSecurityMode(Request, Response);
                if (securityMode == "Private")
                    PrivateModeButton.Checked = true;
                else
                    PublicModeButton.Checked = true;

                var repositories = configuration.GetRepositories();
                bool repositoryFound = false;
                string LowRequestRepName = RepositoryName.ToUpper();

                /// Loop through the repositories that are in the WA configuration
                /// to populate the repository list and select the requested or default one.
                foreach (var repo in repositories)
                {
                    IRepositoryConfiguration repoInfo = ConnectionManager.GetRepositoryConfiguration(repo.RepositoryName);
                    // The list item text is the name, and its value prefixes "1" when the
                    // repository has an AutoLogon configuration and "0" otherwise. For example,
                    // "Main" with auto logon gets the value "1Main".
                    SelectedRepo.Items.Add(new System.Web.UI.WebControls.ListItem(repo.RepositoryName, repoInfo.AutoLogon != null ? "1" + repo.RepositoryName : "0" + repo.RepositoryName));

                    // Names are compared after upper-casing both sides. A requested name wins over
                    // the default, and a default counts only until a match is found. Example: with
                    // A (default) and B listed and "b" requested, the index ends at 1. With no
                    // request it stays 0 (A).
                    if (repo.RepositoryName.ToUpper() == LowRequestRepName)
                    {
                        repositoryFound = true;
                        iRepoIndex = iCount;
                    }
                    if (!repositoryFound && repo.Default)
                    {
                        iRepoIndex = iCount;
                    }
                    iCount = iCount + 1;
                    // The count is checked after each add, so with a licence for 2 and 5
                    // configured repositories only the first two appear. A count of 0 or less
                    // still lists one.
                    if (iCount >= LicRepos)
                    {
                        break;
                    }
                }

                // If there is only ONE repository don't display the list
                if (iCount == 1)
                {
                    // With one repository the selector is hidden and SelectedIndex is not set. The
                    // prompt uses the requested name, or the first item's text when none was
                    // requested. The auto-run row appears only if that repository has AutoLogon.
                    SelectRepoSection.Attributes.Add("style", "display:none");
                    string repoName = RepositoryName;
                    if (string.IsNullOrEmpty(repoName) && SelectedRepo.Items.Count > 0)
                    {
                        repoName = SelectedRepo.Items[0].Text;
                    }
                    var repositoryConfiguration = ConnectionManager.GetRepositoryConfiguration(repoName);
                    Message.InnerText = string.Format(
                        Resources.StringTable.GetString("LOGIN_PROMPT_SHORT"),
                        repoName);
                    if (repositoryConfiguration != null
                        && repositoryConfiguration.AutoLogon != null)
                    {
                        AutoRunRow.Attributes.Add("style", "display:inline");
                    }
                }
                else
                {
                    Message.InnerText = Resources.StringTable.GetString("SELECT_REPOSITORY_TO_LOG_INTO_FROM_LIST");
                    // Applies the index chosen by the loop: the requested repository, else the
                    // default, else 0.
                    SelectedRepo.SelectedIndex = iRepoIndex;
                }
            }
            else
            {
                // On postback the repository is the text of the item selected in the posted list.
                RepositoryName = SelectedRepo.Items[SelectedRepo.SelectedIndex].Text;
            }

            // Pre-fills the last user name only on a first GET with a known repository and a
            // security mode other than exactly "Public".
            if (!IsPostBack && !IsCallback && !string.IsNullOrEmpty(RepositoryName))
            {
                string temp = ConnectionManager.GetSecurityMode(Request, Response);
                if (!string.Equals(temp, "Public"))
                {
                    string username = ConnectionManager.GetLastUsername(Request, RepositoryName);
                    if (!string.IsNullOrEmpty(username))
                    {
                        UserNameBox.Value = username;
                    }
                }
            }

            this.PublicModeButton.Text = Resources.StringTable.GetString("PUBLIC_MODE");
            this.PrivateModeButton.Text = Resources.StringTable.GetString("PRIVATE_MODE");

            ClientScriptManager cs = this.Page.ClientScript;
            String profilesScript = this.GetProfilesScript();
            // The keys combine ClientID and a suffix, so each script is registered once per page.
            // The last argument adds the script tags.
            cs.RegisterStartupScript(this.GetType(), this.ClientID + "ProfilesScript", profilesScript, true);

            String sslScript = this.GetSSLScript();
            cs.RegisterStartupScript(this.GetType(), this.ClientID + "SSLScript", sslScript, true);

            // The licence prompt is shown only when the licence carries an expiration date.
            this.LicensePrompt.Style[HtmlTextWriterStyle.Display] = this.HasExpirationDate() ? "" : "none";
        }
        /// <summary>
        /// Does nothing unless the cookie exists with a non-empty value. A licensed language is
        /// stored in both session keys; the thread culture and the repository connection are
        /// updated only when a repository name is known, and failures there are swallowed. An
        /// unlicensed value resets both session keys, the request cookie and the "Language" and
        /// "_LastLanguage" response cookies to "en-US".
        /// </summary>
        private void SetLangFromCookie(HttpCookie langCookie)
        {
            if (langCookie != null)
            {
                string lang = langCookie.Value;
                if (!string.IsNullOrEmpty(lang))
                {
                    License license = License.GetLicense();
                    if (license.HasLanguage(lang))
                    {
                        Session["_LastLanguage"] = lang;
                        Session["SessionLanguage"] = lang;
                        if (!string.IsNullOrEmpty(this.RepositoryName))
                        {
                            // The connection manager is fetched outside the try blocks, so only
                            // the culture and language updates are guarded.
                            var connection = ConnectionManager.GetConnectionManager(Session);
                            try
                            {
                                Global.SetThreadCulture(lang);
                            }
                            catch (Exception)
                            {
                                // ignore
                            }

                            try
                            {
                                connection.UpdateLanguage(RepositoryName, lang);
                            }
                            catch (Exception)
                            {
                                // ignore
                            }
                        }
                    }
                    else
                    {
                        // not a valid language. overwrite the _lastlanguage with the default
                        try
                        {
                            Session["_LastLanguage"] = "en-US";
                            Session["SessionLanguage"] = "en-US";
                            langCookie.Value = "en-US";
                            Response.Cookies["Language"].Value = "en-US";
                            Response.Cookies["_LastLanguage"].Value = "en-US";
                        }
                        catch (Exception)
                        {
                            // ignore
                        }
                    }
                }
                // else ignore
            }
            // else ignore
        }

        protected bool IsBrowserRecommended()
        {
            return WebServerUtil.IsBrowserRecommended(this.Request, this.Response, this.Page);
        }

        /// <summary>
        ///    URL to direct first time users to (if it exists)
        /// </summary>
        public string DestURL
        {
            // Null until OnLoad stores the destURL request value on the first GET.
            get
            {
                if (ViewState["DestURL"] != null)
                    return (String)ViewState["DestURL"];
                else
                    return null;
            }
            set
            {
                ViewState["DestURL"] = value;
            }
        }
        /// <summary>
        /// Redirects only to a DestURL that is local after URL-decoding; otherwise it goes to
        /// index.aspx. Every redirect passes false, so the response is not ended and each branch
        /// returns itself. HashInput.Value is appended last, so a fragment follows the query
        /// string.
        /// </summary>
        protected void Finish()
        {
            // Redirect to destination URL (or index.aspx if none specified or not local)
            if (DestURL != null && Light.Login.IsLocalUrl(Server.UrlDecode(DestURL)))
            {
                try
                {
                    // Legacy urls may include db=<name>, so we have to get rid of it here if it exists.
                    if (DestURL.IndexOf("?db=") > -1 || DestURL.IndexOf("&db=") > -1)
                    {
                        // Example: "/doc.aspx?db=Old&id=5" with RepositoryName "Main" gives sPath
                        // "/doc.aspx" and parameters "db=Old" and "id=5", and it is rebuilt as
                        // "/doc.aspx?db=Main&id=5". If there is no "?", Substring throws and the
                        // general catch below sends the user to index.aspx.
                        int s = DestURL.IndexOf("?");
                        string sPath = DestURL.Substring(0, s);
                        string sParams = DestURL.Substring(s + 1);
                        string[] paramList = sParams.Split('&');

                        DestURL = sPath + "?db=" + RepositoryName;
                        for (int i = 0; i < paramList.Length; i++)
                        {
                            // Drops every db parameter, matched case-insensitively, because the
                            // current repository was already placed first.
                            if (!paramList[i].ToLower().StartsWith("db="))
                            {
                                DestURL = DestURL + "&" + paramList[i];
                            }
                        }
                        Response.Redirect(Server.UrlDecode(DestURL) + HashInput.Value, false);
                        return;
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // ignore.  Transfering back to Where they came from.
                }
                catch (System.Exception)
                {
                    Response.Redirect("index.aspx?db=" + RepositoryName + HashInput.Value, false);
                    return;
                }

                // Without a db parameter the repository is appended: "/a.aspx?x=1" becomes
                // "/a.aspx?x=1&db=Main", and "/a.aspx" becomes "/a.aspx?db=Main".
                if (DestURL.IndexOf("?") >= 0)
                {
                    Response.Redirect(Server.UrlDecode(DestURL) + "&db=" + RepositoryName + HashInput.Value, false);
                    return;
                }
                Response.Redirect(Server.UrlDecode(DestURL) + "?db=" + RepositoryName + HashInput.Value, false);
            }
            else
            {
                Response.Redirect("index.aspx?db=" + RepositoryName + HashInput.Value, false);
            }
        }

        /// <summary>
        /// Event handler called when the "Login" button is clicked
        /// </summary>
        /// <param name="sender"> The control invoking this method</param>
        /// <param name="e">Arguments provided by the caller</param>
        protected void LoginButton_ServerClick(object sender, System.EventArgs e)
        {
            try
            {
                // Clears errors from earlier attempts so that a stale message is not shown again
                // after this one.
                Session["CheckediDevice"] = true;
                ErrorMessage.InnerText = "";
                Session["LastLoginError"] = null;
                Session["LastLoginPageError"] = null;

                Logger.LogMessage(Logger.LogLevel.Debug, "Login attempt. Repository: {0} User name: {1}", RepositoryName, this.UserNameBox.Value);

                ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
                // The connection is fetched before login and handed to ConnectionManager.Login,
                // which signs it in.
                Repository connection = manager.GetRepositoryByNameEx(Server.HtmlDecode(RepositoryName), false);
                IRepositoryConfiguration repositoryConfiguration = ConnectionManager.GetRepositoryConfiguration(RepositoryName);
                Common.IConfiguration config = Common.Configuration.GetConfiguration();

                // The authentication profile cookie is written only for non-Windows logins while
                // the security choice is visible and cookie authentication is enabled; the
                // security mode is set every time.
                if (!UseWindowsCheck.Checked && SecurityDiv.Visible && config.CookieAuthenticationMode != CookieAuthenticationMode.None)
                {
                    ConnectionManager.SetAuthenticationProfile(Response, Request, PublicModeButton.Checked ? "Public" : "Private");
                }
                ConnectionManager.SetSecurityMode(Response, Request, PublicModeButton.Checked ? SecurityMode.Public : SecurityMode.Private);

                // Three paths follow: a selected profile, the repository's auto logon, or an
                // explicit user name and password.
                if (UseCustomProfileLogin.Checked)
                {
                    IAutoLogon profile = repositoryConfiguration.GetProfileByName(SelectedProfile.Value);
                    // Short-circuit evaluation means profile is not read when no profile name was
                    // posted. That case, or a prompting profile, requires a user name and a real
                    // login before the profile auto logon.
                    if (string.IsNullOrEmpty(SelectedProfile.Value) || profile.PromptForLogin)
                    {
                        if (!string.IsNullOrEmpty(UserNameBox.Value))
                        {
                            // if the profile doesn't exist or we are prompting, then we need to connect a repository, which will log the user in
                            // with the given username and password
                            ConnectionManager.Login(connection, this.UserNameBox.Value, this.PasswordBox.Value, LFSO91Lib.License_Type.WEB_USER, Request, Response);
                        }
                        else
                        {
                            throw new Exception(Resources.StringTable.GetString("NO_USERNAME_ENTERED"));
                        }
                    }
                    bool autoLogon = manager.AutoLogon(RepositoryName, SelectedProfile.Value, Request, Response);
                    if (autoLogon)
                    {
                        connection = manager.GetRepositoryByNameEx(RepositoryName);
                    }
                }
                else if (UseAutoLogin.Checked)
                {
                    // Auto logon uses an empty profile name; its result is not checked and the
                    // connection is fetched again either way.
                    manager.AutoLogon(RepositoryName, string.Empty, Request, Response);
                    connection = manager.GetRepositoryByNameEx(RepositoryName);
                }
                else
                {
                    // A user name is required unless Windows authentication is checked, in which
                    // case the empty box value is passed to Login.
                    if (string.IsNullOrEmpty(UserNameBox.Value) && !UseWindowsCheck.Checked)
                    {
                        throw new Exception(Resources.StringTable.GetString("USERNAME_EMPTY_ERROR_MSG"));
                    }

                    ConnectionManager.Login(connection, this.UserNameBox.Value, this.PasswordBox.Value, LFSO91Lib.License_Type.WEB_USER, Request, Response);
                }

                // Re-fetch the connection from the session state in order to avoid a race condition where MLA service thread tries to create the connection after 
                // the following routine on the Login.aspx thread. Since the thread for MLA will overwrite the reference on the global state with the logged-back-in
                // object, we have to pick up on it.
                connection = manager.GetRepositoryByNameEx(Server.HtmlDecode(RepositoryName), false);
                var conn = connection.Conn;
                string username = conn.UserName;

                IRepositoryConfiguration repoConfiguration = null;
                // Connection sharing follows the repository configuration only when that
                // configuration can be retrieved.
                if (IConfiguration.TryRetrieveRepositoryConfiguration(connection.Name, out repoConfiguration))
                {
                    manager.SetConnectionSharingAllowed(connection.Name, repoConfiguration.AllowConnectionSharing);
                }

                LFSO91Lib.ILFSecurableTrustee trustee = (LFSO91Lib.ILFSecurableTrustee)conn.Trustee;
                // A user object is taken only when the trustee is a web user; for other trustee
                // types only the expiration check below applies.
                LFSO91Lib.ILFUser user = (trustee.TrusteeType == LFSO91Lib.Trustee_Type.WEB_USER ? trustee as LFSO91Lib.ILFUser : null);
                // An expired password, or a temporary-password value other than -1, switches to
                // the change-password view. It then throws with PasswordExpiredError, so the
                // COMException handler below shows the message instead of redirecting.
                if (conn.CheckPasswordExpiration() || (user != null && user.TemporaryPassword != -1))
                {
                    UserNameDiv.InnerText = username;
                    LoginTable.Visible = false;
                    LoginButton.Visible = false;
                    SecurityDiv.Visible = false;
                    PasswordTable.Visible = true;
                    ChangePasswordButton.Visible = true;
                    Message.InnerText = string.Format(
                        Resources.StringTable.GetString("PASSWORD_EXPIRED_CHANGE_REQUEST_FORMATTER"),
                        RepositoryName);
                    throw new System.Runtime.InteropServices.COMException(Resources.StringTable.GetString("PASSWORD_EXPIRED_EXCEPTION_WARNING"), PasswordExpiredError);
                }
                int iWarnDays = conn.CheckPasswordWarning();
                // A positive day count shows the change view with the Change Later option and
                // returns without redirecting. The user then finishes through
                // ChangePasswordButton_ServerClick or ChangeLaterButton_ServerClick. Zero or fewer
                // days falls through to Finish.
                if (iWarnDays > 0)
                {
                    UserNameDiv.InnerText = username;
                    LoginTable.Visible = false;
                    LoginButton.Visible = false;
                    SecurityDiv.Visible = false;
                    PasswordTable.Visible = true;
                    ChangePasswordButton.Visible = true;
                    ChangeLaterButton.Visible = true;
                    Message.InnerText = string.Format(
                        Resources.StringTable.GetString("YOUR_PASSWORD_WILL_EXPIRE_IN_X_DAYS_WARNING_FORMATTER"),
                        iWarnDays.ToString());
                    return;
                }
                Logger.LogMessage(Logger.LogLevel.Debug, "Login successful. Repository: {0} User name: {1}", connection.Name, username);

                if (Request.QueryString["i"] != null)
                {
                    // For example, i=abc gives "#quicksearch=abc;view=search", which Finish
                    // appends to the redirect URL.
                    HashInput.Value = string.Format(@"#quicksearch={0};view=search", Request.QueryString["i"]);
                }

                Finish();
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                if (ErrorHandler.ConvertToLfError(ce.ErrorCode) == InvalidLogonError)
                {
                    // The message goes into the session because the redirect below starts a new
                    // GET, whose OnLoad reads it back.
                    ErrorMessage.InnerText = Resources.StringTable.GetString("USERNAME_PASSWORD_INCORRECT_MSG");
                    Session["LastLoginPageError"] = ErrorMessage.InnerText;
                    Response.Redirect("Login.aspx?db=" + RepositoryName + HashInput.Value, false);
                }
                else if (ErrorHandler.ConvertToLfError(ce.ErrorCode) == PasswordExpiredError)
                {
                    // This branch does not redirect, so the change-password view set before the
                    // throw stays on the page. The expiration is checked again; if that fails, the
                    // original exception's standardized message is shown.
                    try
                    {
                        ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
                        Repository connection = manager.GetRepositoryByNameEx(Server.HtmlDecode(RepositoryName), false);
                        LFSO91Lib.LFConnection conn = connection.Conn;

                        if (conn.CheckPasswordExpiration())
                        {
                            UserNameDiv.InnerText = conn.UserName;
                            LoginTable.Visible = false;
                            LoginButton.Visible = false;
                            SecurityDiv.Visible = false;
                            PasswordTable.Visible = true;
                            ChangePasswordButton.Visible = true;
                            Message.InnerText = string.Format(
                                Resources.StringTable.GetString("PASSWORD_EXPIRED_CHANGE_REQUEST_FORMATTER"),
                                RepositoryName);
                            ErrorMessage.InnerText = Resources.StringTable.GetString("PASSWORD_EXPIRED_EXCEPTION_WARNING");
                        }
                    }
                    catch (System.Exception)
                    {
                        ErrorMessage.InnerText = ErrorHandler.Standardize(ce).Message;
                    }
                }
                else
                {
                    ErrorMessage.InnerText = ErrorHandler.Standardize(ce).Message;
                    Session["LastLoginPageError"] = ErrorMessage.InnerText;
                    Response.Redirect("Login.aspx?db=" + RepositoryName + HashInput.Value, false);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (System.Exception err)
            {
                // This includes the validation errors thrown above, such as a missing user name;
                // they are shown after the same session-and-redirect round trip.
                ErrorMessage.InnerText = err.Message;
                Session["LastLoginPageError"] = ErrorMessage.InnerText;
                Response.Redirect("Login.aspx?db=" + RepositoryName + HashInput.Value, false);
            }

        }

        /// <summary>
        /// Event handler used to change password
        /// </summary>
        /// <param name="sender">The control invoking this method</param>
        /// <param name="e">Arguments provided by the caller</param>
        protected void ChangePasswordButton_ServerClick(object sender, System.EventArgs e)
        {
            try
            {
                ErrorMessage.InnerText = "";
                // Rejects a mismatch before anything is sent to the repository.
                if (NewPasswordBox.Value != ConfirmPasswordBox.Value)
                    throw new Exception(Resources.StringTable.GetString("PASSWORD_DO_NOT_MATCH_ERROR"));
                Logger.LogMessage(Logger.LogLevel.Debug, "Change password attempt. Repository: {0} User name: {1}", RepositoryName, this.UserNameBox.Value);

                // The password is changed on the trustee of the current connection's user ID.
                // set_AccountPassword takes the old value and then the new one, and Update
                // persists the change.
                int iCurrentUserID = CurrentDatabase.CurrentConnection.UserID;
                LFSO91Lib.ILFUser currentUser = (LFSO91Lib.ILFUser)CurrentDatabase.GetTrusteeByID(iCurrentUserID);
                currentUser.set_AccountPassword(OldPasswordBox.Value, NewPasswordBox.Value); // Old, then New
                currentUser.Update();

                Logger.LogMessage(Logger.LogLevel.Debug, "Change password successful. Repository: {0} User name: {1}", CurrentDatabase.Name, this.UserNameBox.Value);

                Logger.LogMessage(Logger.LogLevel.Debug, "Login successful. Repository: {0} User name: {1}", CurrentDatabase.Name, this.UserNameBox.Value);

                Finish();
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                // Known policy codes get specific messages; other codes get the standardized
                // message. Errors stay on this page, with no redirect.
                long iError = ErrorHandler.ConvertToLfError(ce.ErrorCode);
                if (iError == PasswordContainsUserNameError)
                {
                    ErrorMessage.InnerText = Resources.StringTable.GetString("PASSWORD_USERNAME_CONTAINED_ERROR");
                }
                else if (iError == PasswordMinimumLengthError)
                {
                    ErrorMessage.InnerText = Resources.StringTable.GetString("PASSWORD_MINIMUM_LENGTH_EXCEPTION_ERROR");
                }
                else if (iError == PasswordTooSimpleError)
                {
                    ErrorMessage.InnerText = Resources.StringTable.GetString("PASSWORD_SIMPLE_ERROR");
                }
                else if (iError == PasswordAlreadyUsedError)
                {
                    ErrorMessage.InnerText = Resources.StringTable.GetString("PASSWORD_PREVIOUSLY_USED_ERROR");
                }
                else
                {
                    ErrorMessage.InnerText = ErrorHandler.Standardize(ce).Message;
                }
            }
            catch (System.Exception err)
            {
                ErrorMessage.InnerText = err.Message;
            }
            // The error element is hidden when no message was set, which is only when Finish ran
            // without an exception.
            ErrorMessage.Style["display"] = ErrorMessage.InnerText.Length > 0 ? "" : "none";
        }

        /// <summary>
        /// Skips the optional password change offered by the expiry warning and continues to the
        /// destination.
        /// </summary>
        protected void ChangeLaterButton_ServerClick(object sender, EventArgs e)
        {
            Logger.LogMessage(Logger.LogLevel.Debug, "Login successful. Repository: {0} User name: {1}", CurrentDatabase.Name, this.UserNameBox.Value);
            Finish();
        }

        /// <summary>
        /// The fixed text is returned when reading the licence throws.
        /// </summary>
        protected string GetRegisteredCompany()
        {
            try
            {
                return License.GetLicense().RegisteredOrganization;
            }
            catch (Exception)
            {
                return "UNREGISTERED VERSION";
            }
        }

        protected bool HasExpirationDate()
        {
            return License.GetLicense().ExpirationDate.HasValue;
        }

        /// <summary>
        /// Uses the "d" format, the current culture's short date; it is empty when there is no date
        /// or the licence read fails.
        /// </summary>
        protected string GetExpirationDate()
        {
            try
            {
                if (License.GetLicense().ExpirationDate != null)
                {
                    return String.Format("{0:d}", License.GetLicense().ExpirationDate.Value);
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        protected string GetProfilesScript()
        {
            return string.Format("waWindow.Profiles = {0};", this.GetProfilesInJson());
        }

        /// <summary>
        /// Builds a JavaScript object literal with single-quoted keys, keyed by repository name.
        /// Each repository has an optional 'WAAutoLogonProfile' entry for its auto logon, plus one
        /// entry per named profile. loginType is 2 when the profile prompts, 0 when it has no user
        /// name and 1 otherwise. Example: "{ 'Main' : { 'Scan' : { profileName : 'Scan' , loginType
        /// : 2 , userName : '' } } }".
        /// </summary>
        protected string GetProfilesInJson()
        {
            var repositories = Configuration.GetConfiguration().GetRepositories();
            List<string> repoList = new List<string>();
            foreach (var repo in repositories)
            {
                List<string> profileList = new List<string>();
                IAutoLogon autologon = repo.AutoLogon;
                if (autologon != null)
                {
                    int loginType = (autologon.PromptForLogin) ? 2 : (string.IsNullOrEmpty(autologon.UserName)) ? 0 : 1;
                    profileList.Add(
                        string.Format("'{0}' : {{ profileName : '{0}' , loginType : {1} , userName : '{2}' }}", "WAAutoLogonProfile", loginType, (autologon.UserName ?? string.Empty).Replace("'", "\\'")));
                }
                var profiles = repo.Profiles;
                foreach (IAutoLogon profile in profiles)
                {
                    int loginType = (profile.PromptForLogin) ? 2 : (string.IsNullOrEmpty(profile.UserName)) ? 0 : 1;
                    // The profile name goes through JavaScriptStringEncode; a null user name
                    // becomes empty, and only its single quotes are escaped.
                    string profileString = string.Format("'{0}' : {{ profileName : '{0}' , loginType : {1} , userName : '{2}' }}", HttpUtility.JavaScriptStringEncode(profile.ProfileName), loginType, (profile.UserName ?? string.Empty).Replace("'", "\\'"));
                    profileList.Add(profileString);
                }

                string repoScript = string.Format("'{0}' : {{ {1} }}", repo.RepositoryName, string.Join(",", profileList.ToArray()));
                repoList.Add(repoScript);
            }

            return string.Format("{{ {0} }}", string.Join(",", repoList.ToArray()));
        }

        protected string GetSSLScript()
        {
            return string.Format("waWindow.SSL = {0};", this.GetSSLInJson());
        }

        /// <summary>
        /// bool.ToString().ToLower() yields the JavaScript literals true or false, giving for
        /// example "{ 'Main' : { useSSL : true } }".
        /// </summary>
        protected string GetSSLInJson()
        {
            var repositories = Configuration.GetConfiguration().GetRepositories();
            List<string> repoList = new List<string>();
            foreach (var repo in repositories)
            {
                string repoScript = string.Format("'{0}' : {{ useSSL : {1} }}", repo.RepositoryName, repo.UseSSL.ToString().ToLower());
                repoList.Add(repoScript);
            }

            return string.Format("{{ {0} }}", string.Join(",", repoList.ToArray()));
        }

        /// <summary>
        /// Holds "true" or "false" in ViewState; it is null until OnLoad sets it on the first GET,
        /// and it keeps that value on postbacks.
        /// </summary>
        protected string ShowWinAuthBox
        {
            get
            {
                return (String)ViewState["ShowWinAuthBox"];
            }
            set
            {
                ViewState["ShowWinAuthBox"] = value;
            }
        }


        /// <summary>
        /// One language or none hides the dropdown and its div. Otherwise a summary shows the
        /// HTML-encoded selected language with a link that hides the summary and reveals the
        /// dropdown on the client.
        /// </summary>
        protected void LoadLanguages()
        {
            WebServerUtil.PopulateLanguageDropDown(Request, LanguageDropDown);

            if (LanguageDropDown.Items.Count <= 1)
            {
                LanguageDropDown.Visible = false;
                LanguageDiv.Style.Add("display", "none");
            }
            else
            {
                this.LanguageSummary.InnerHtml = @"<label>" + Server.HtmlEncode(LanguageDropDown.Items[LanguageDropDown.SelectedIndex].Text) + @"</label> (<a href=""javascript:void(0);"" onclick=""document.getElementById('" +
                                                 this.LanguageSummary.ClientID + @"').style.display='none';document.getElementById('" + this.LanguageDropDown.ClientID +
                                                 @"').style.display='';return false;"">" + Server.HtmlEncode(Resources.StringTable.GetString("CHANGE_LOWERCASE")) + "</a>)";
            }
        }

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// Filled with WASession.RequestVerificationToken on the first render only.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField __RequestVerificationToken;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Message;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected System.Web.UI.HtmlControls.HtmlTable LoginTable;
        protected System.Web.UI.HtmlControls.HtmlTableRow SelectRepoSection;
        protected System.Web.UI.HtmlControls.HtmlGenericControl RepositoryLabel;
        protected System.Web.UI.HtmlControls.HtmlSelect SelectedRepo;
        protected System.Web.UI.HtmlControls.HtmlGenericControl UserNameLabel;
        protected System.Web.UI.HtmlControls.HtmlInputText UserNameBox;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PasswordLabel;
        protected System.Web.UI.HtmlControls.HtmlInputPassword PasswordBox;
        protected System.Web.UI.HtmlControls.HtmlGenericControl WinAuthRow;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox UseWindowsCheck;
        protected System.Web.UI.HtmlControls.HtmlGenericControl AutoRunRow;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox UseAutoLogin;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ProfilesRow;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox UseCustomProfileLogin;
        protected System.Web.UI.WebControls.DropDownList UseCustomProfileSelect;
        /// <summary>
        /// Holds the profile name that a custom-profile login looks up and passes to AutoLogon.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField SelectedProfile;
        protected System.Web.UI.HtmlControls.HtmlGenericControl SecurityDiv;
        protected System.Web.UI.WebControls.RadioButton PublicModeButton;
        protected System.Web.UI.WebControls.RadioButton PrivateModeButton;
        protected System.Web.UI.HtmlControls.HtmlTable PasswordTable;
        protected System.Web.UI.HtmlControls.HtmlGenericControl UserNameDiv;
        protected System.Web.UI.HtmlControls.HtmlInputPassword OldPasswordBox;
        protected System.Web.UI.HtmlControls.HtmlInputPassword NewPasswordBox;
        protected System.Web.UI.HtmlControls.HtmlInputPassword ConfirmPasswordBox;
        protected System.Web.UI.HtmlControls.HtmlGenericControl LanguageDiv;
        protected System.Web.UI.HtmlControls.HtmlGenericControl LanguageSummary;
        protected System.Web.UI.HtmlControls.HtmlSelect LanguageDropDown;
        protected System.Web.UI.HtmlControls.HtmlButton LoginButton;
        protected System.Web.UI.HtmlControls.HtmlButton ChangePasswordButton;
        protected System.Web.UI.HtmlControls.HtmlButton ChangeLaterButton;
        /// <summary>
        /// Holds a URL fragment appended to every redirect; the login handler fills it from the "i"
        /// query parameter.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden HashInput;

        protected System.Web.UI.HtmlControls.HtmlGenericControl LicensePrompt;
    }
}
