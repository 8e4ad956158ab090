/*
 * Runs the repository login dialog and the forced password change that can follow it. OnLoad
 * prepares the page on every request: text direction, repository name, error text, language,
 * Windows-auth, auto-logon and profile rows, and a startup script publishing the profiles. On the
 * first request only, it also sets the anti-forgery token, the security mode and the last user
 * name. The submit button goes to ProcessLogin while LoginTable is visible. An expired password
 * hides that table, so the next submit goes to ProcessPasswordChange. Both paths end in
 * PrepareForClose on success, or write an error and refresh the initialize script.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Runtime.InteropServices;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Web.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess
{
   public class LoginDialog : DialogPage
   {
      /// <summary>
      /// Holds "right" for right-to-left string tables and "left" otherwise.
      /// </summary>
      protected string hDirection;

      protected HtmlForm form1;
      /// <summary>
      /// Filled from the session's verification token on the first request only.
      /// </summary>
      protected HiddenField __RequestVerificationToken;
      protected HtmlGenericControl Message;
      protected HtmlGenericControl ErrorMessage;

      //login
      protected HtmlTable LoginTable;
      protected HtmlGenericControl UserNameLabel;
      protected HtmlInputText UserNameBox;
      protected HtmlGenericControl PasswordLabel;
      protected HtmlInputPassword PasswordBox;
      protected HtmlTableRow WinAuthRow;
      protected HtmlInputCheckBox UseWindowsCheck;
      protected HtmlTableRow AutoRunRow;
      protected HtmlInputCheckBox UseAutoLogin;
      protected HtmlTableRow ProfilesRow;
      protected HtmlInputCheckBox UseCustomProfileLogin;
      protected DropDownList UseCustomProfileSelect;
      protected HiddenField SelectedProfile;

      // security component
      protected HtmlGenericControl SecurityDiv;
      protected RadioButton PublicModeButton;
      protected RadioButton PrivateModeButton;
      /// <summary>
      /// Stays empty unless a successful login reports a password expiring within some days, when
      /// it holds an alert call.
      /// </summary>
      protected string PasswordWarningScript = "";

      // change password
      protected HtmlTable PasswordTable;
      protected HtmlGenericControl UserNameDiv;
      protected HtmlInputPassword OldPasswordBox;
      protected HtmlInputPassword NewPasswordBox;
      protected HtmlInputPassword ConfirmPasswordBox;
      //end change password

      protected string LoginStripLocation = "";

      protected HtmlInputButton SubmitButton;

      protected override void OnLoad(EventArgs e)
      {
         if (StringTable.GetString("_DIRECTION") == "rtl")
         {
            LoginStripLocation = "../Assets/images/ShortLoginStrip_rtl.gif";
            hDirection = "right";
         }
         else
         {
            LoginStripLocation = "../Assets/images/ShortLoginStrip.gif";
            hDirection = "left";
         }

         // First-request setup: copy the session token, clear the session caches and show only the
         // login table. Postbacks keep whichever table a previous request made visible.
         if (!this.Page.IsPostBack)
         {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            __RequestVerificationToken.Value = session.RequestVerificationToken;
            session.ClearCaches();

            LoginTable.Visible = true;
            SecurityDiv.Visible = false;
            PasswordTable.Visible = false;
         }

         OKName = StringTable.GetString("LOGIN");
         OKFunc = "OKClick";

         base.OnLoad(e);

         // The "RepositoryName" query value wins, and "db" is the fallback. The property getter
         // turns an unset value into "", never null.
         RepositoryName = Request.QueryString["RepositoryName"];
         if (string.IsNullOrEmpty(RepositoryName))
         {
            RepositoryName = Request.QueryString["db"];
         }

         // TrimEnd removes every trailing '#', so "Repo##" becomes "Repo".
         if (RepositoryName != null && RepositoryName.EndsWith("#"))
         {
            // repository name can come from our virtual navigation with a "#" at the end
            RepositoryName = RepositoryName.TrimEnd('#');
         }

         // Request["m"] looks through the query string, form, cookies and server variables. The
         // text goes in through InnerText, so it is shown as plain text, not markup.
         if (!string.IsNullOrEmpty(Request["m"]))
         {
            ErrorMessage.InnerText = Request["m"];
            ErrorMessage.Style["display"] = "";
         }
         else
         {
            ErrorMessage.Style["display"] = "none";
         }

         HttpCookie langCookie = Request.Cookies["_LastLanguage"];
         // Runs after RepositoryName is set because SetLangFromCookie uses it to update the
         // repository's language.
         SetLangFromCookie(langCookie);

         IConfiguration configuration = Configuration.GetConfiguration();
         // Does server allow Windows authentication?
         if (configuration.ShowWindowsAuthenticationOption)
            ShowWinAuthBox = "true";
         else
         {
            // The "true"/"false" string is kept in ViewState through ShowWinAuthBox, so it
            // survives postbacks.
            ShowWinAuthBox = "false";
            WinAuthRow.Style["display"] = "none";
         }

         if (!this.Page.IsPostBack && !this.Page.IsCallback)
         {
            SecurityDiv.Visible = true;
            // Any mode other than "Private", including null, checks the public button.
            string mode = ConnectionManager.GetSecurityMode(Request, Response);
            if (mode == "Private")
               PrivateModeButton.Checked = true;
            else
               PublicModeButton.Checked = true;      // default to public
         }

         // Show the "Use default settings" checkbox only when there are autologin settings for this repository
         IRepositoryConfiguration repositoryConfiguration = ConnectionManager.GetRepositoryConfiguration(RepositoryName);
         // The row is also hidden while the password change table is shown.
         AutoRunRow.Style[HtmlTextWriterStyle.Display] = repositoryConfiguration != null && repositoryConfiguration.AutoLogon != null && !PasswordTable.Visible ? "" : "none";

         // Show the "Use custom settings" only when the repository has profiles that can be selected.
         bool hasProfiles = false;
         if (repositoryConfiguration != null)
         {
            foreach (IAutoLogon profile in repositoryConfiguration.Profiles)
            {
               string profileName = profile.ProfileName;
               // Skipped are the name reserved for the repository's auto-logon entry in
               // GetProfilesInJson, empty names, and profiles that prompt for login. Only profiles
               // that can log on without a prompt are offered.
               if (!string.Equals(profileName, "WAAutoLogonProfile") && !string.IsNullOrEmpty(profileName) && !profile.PromptForLogin)
               {
                  UseCustomProfileSelect.Items.Add(new ListItem(profileName, profileName));
                  hasProfiles = true;
               }
            }
         }
         ProfilesRow.Style[HtmlTextWriterStyle.Display] = hasProfiles ? "" : "none";

         PublicModeButton.Text = StringTable.GetString("PUBLIC_MODE"); ;
         PrivateModeButton.Text = StringTable.GetString("PRIVATE_MODE"); ;

         ClientScriptManager csm = this.Page.ClientScript;
         string script = GetProfilesScript();
         // The key includes ClientID, so the profiles script is registered once per page, not once
         // per postback handler.
         csm.RegisterStartupScript(this.GetType(), this.ClientID + "ProfilesScript", script, true);

         string lastUsedUserName;
         // The remembered user name is filled in only on the first request, so a name typed before
         // a postback is not overwritten.
         if (!this.Page.IsPostBack && !this.Page.IsCallback)
         {
            lastUsedUserName = ConnectionManager.GetLastUsername(Request, RepositoryName);
            if (!string.IsNullOrEmpty(lastUsedUserName))
            {
               UserNameBox.Value = lastUsedUserName;
            }
         }
      }

      /// <summary>
      /// Applies the language from the "_LastLanguage" cookie to both session language keys,
      /// falling back to "en-US" when the license lacks that language. A missing cookie or empty
      /// value changes nothing. With a repository name present, the thread culture and the
      /// repository's language are also updated. Each step is in its own try block, so a failing
      /// culture change does not skip the repository update.
      /// </summary>
      private void SetLangFromCookie(HttpCookie langCookie)
      {
         if (langCookie != null)
         {
            string _lang = langCookie.Value;
            if (!string.IsNullOrEmpty(_lang))
            {
                  License license = License.GetLicense();
                  if (!license.HasLanguage(_lang))
               {
                  Session["_LastLanguage"] = "en-US";
                  Session["SessionLanguage"] = "en-US";
               }
               else
               {
                  Session["_LastLanguage"] = _lang;
                  Session["SessionLanguage"] = _lang;

                  if (!string.IsNullOrEmpty(RepositoryName))
                  {
                     // if we have a logged in repo, update the lang for it
                     ConnectionManager connManager = ConnectionManager.GetConnectionManager(Session);
                     try
                     {
                        Global.SetThreadCulture(_lang);
                     }
                     catch (Exception) { }
                     try
                     {
                        connManager.UpdateLanguage(RepositoryName, _lang);
                     }
                     catch (Exception) { } // best effort to update repo language
                  }
               }
            }
         }
      }

      /// <summary>
      /// Marks the dialog closed and hands back a script object literal with success true and, as
      /// info, the login info for this repository picked out by name. Single quotes in the name are
      /// escaped: "Bob's" becomes ['Bob\'s'].
      /// </summary>
      protected void PrepareForClose(Repository repo)
      {
         ObjectValueToSet = "{success: true, info: " + ConnectionData.GetLoginInfoJSON(new List<Repository>() { repo }) + "['" + repo.Name.Replace("'", "\\'") + "'] }";
         Closed = true;
      }

      protected void ProcessLogin(object sender, EventArgs e)
      {
         try
         {
            // Session["CheckediDevice"] is set before any check, so it is set even when the login
            // fails.
            Session["CheckediDevice"] = true;
            ErrorMessage.InnerText = "";
            Logger.LogMessage(Logger.LogLevel.Information, String.Format("Login attempt. Repository: {0} User name: {1} Auto: {2}", RepositoryName, UserNameBox.Value, UseAutoLogin.Checked));

            // The repository name is HTML-decoded before lookup, so an encoded name such as
            // "A&amp;B" finds "A&B".
            string repositoryName = Server.HtmlDecode(RepositoryName);
            ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
            Repository repository = connectionManager.GetRepositoryByNameEx(repositoryName, false);

            IConfiguration configuration = Configuration.GetConfiguration();
            // The authentication profile cookie is written only for a non-Windows login with the
            // security choice shown, and only when cookies are not always encrypted. The security
            // mode below is written in every case.
            if (!UseWindowsCheck.Checked && SecurityDiv.Visible && (configuration.CookieAuthenticationMode != CookieAuthenticationMode.AlwaysEncrypt))
               ConnectionManager.SetAuthenticationProfile(this.Response, this.Request, PublicModeButton.Checked ? "Public" : "Private");

            ConnectionManager.SetSecurityMode(this.Response, this.Request, PublicModeButton.Checked ? SecurityMode.Public : SecurityMode.Private);

            // The custom profile wins over auto-logon, and auto-logon wins over typed credentials.
            // Auto-logon passes an empty profile name. Windows login goes through Login with
            // whatever user name and password were typed.
            if (UseCustomProfileLogin.Checked)
            {
               connectionManager.AutoLogon(repositoryName, SelectedProfile.Value, Request, Response);
               repository = connectionManager.GetRepositoryByNameEx(repositoryName);
            }
            else if (UseAutoLogin.Checked)
            {
               connectionManager.AutoLogon(repositoryName, string.Empty, Request, Response);
               repository = connectionManager.GetRepositoryByNameEx(repositoryName);
            }
            // Require a username unless user wants Windows security credentials
            else if (string.IsNullOrEmpty(UserNameBox.Value) && !UseWindowsCheck.Checked)
            {
               throw new Exception(StringTable.GetString("USERNAME_EMPTY_ERROR_MSG"));
            }
            else
            {
               ConnectionManager.Login(repository, UserNameBox.Value, PasswordBox.Value, LFSO91Lib.License_Type.Client, Request, Response);
            }

            // The repository is fetched again so the connection read next belongs to whichever
            // logon path ran.
            repository = connectionManager.GetRepositoryByNameEx(repositoryName, false);

            LFConnection connection = repository.Conn;

            string loggedInUserName = connection.UserName;
            IRepositoryConfiguration repositoryconfiguration;
            if (IConfiguration.TryRetrieveRepositoryConfiguration(repositoryName, out repositoryconfiguration))
            {
               connectionManager.SetConnectionSharingAllowed(repositoryName, repositoryconfiguration.AllowConnectionSharing);
            }

            // An expired password swaps the login table for the password table and relabels OK.
            // The throw then sends the message to the catch block, so the result is success false
            // and the next submit runs ProcessPasswordChange.
            if (connection.CheckPasswordExpiration())
            {
               // prompt to change password
               UserNameDiv.InnerText = loggedInUserName;
               LoginTable.Visible = false;
               SecurityDiv.Visible = false;
               PasswordTable.Visible = true;
               OKName = StringTable.GetString("CHANGE");

               Message.InnerText = String.Format(StringTable.GetString("PASSWORD_EXPIRED_CHANGE_REQUEST_FORMATTER"), RepositoryName);
               throw new Exception(StringTable.GetString("PASSWORD_EXPIRED_EXCEPTION_WARNING"));
            }

            int passwordExpiresInDays = connection.CheckPasswordWarning();
            // Only a positive day count adds the alert; zero or less leaves PasswordWarningScript
            // empty.
            if (passwordExpiresInDays > 0)
            {
               PasswordWarningScript = "alert(\"" + StringTable.GetString("YOUR_PASSWORD_WILL_EXPIRE_IN") + " " + passwordExpiresInDays + " " + StringTable.GetString("DAYS_LOWERCASE") + ".\");";
            }

            Logger.LogMessage(Logger.LogLevel.Information, String.Format("Login successful. Repository: {0} User name: {1}", repository.Name, loggedInUserName));
            PrepareForClose(repository);
         }
         catch (COMException exception)
         {
            if (ErrorHandler.ConvertToLfError(exception.ErrorCode) == 9010)    // L_ERR_INVALID_USER_NAME_PASSWORD
            {
               ErrorMessage.InnerText = StringTable.GetString("USERNAME_PASSWORD_INCORRECT_MSG");
            }
            else
            {
               ErrorMessage.InnerText = ErrorHandler.Standardize(exception).Message;
            }

            // Every failure, whatever its code, reports success false with no info, so the caller
            // can tell it from the success object built by PrepareForClose.
            ObjectValueToSet = "{success: false, info: null}";
         }
         catch (Exception exception)
         {
            ErrorMessage.InnerText = exception.Message;
            ObjectValueToSet = "{success: false, info: null}";
         }

         // The error area shows only when some message was written. A successful login cleared it
         // earlier.
         ErrorMessage.Style["display"] = ErrorMessage.InnerText.Length > 0 ? "" : "none";

         // Runs after success and failure alike, so the client script reflects the final state of
         // this request.
         UpdateInitializeScript();
      }

      /// <summary>
      /// Checks that the new password matches its confirmation, then sets it on the logged-in
      /// user's account with the old password, saves it, and closes the dialog as a successful
      /// login. The repository is fetched before the match check, so a missing repository fails
      /// first. Known password rule errors get their own localized messages, and any other error
      /// gets the standardized message.
      /// </summary>
      protected void ProcessPasswordChange(object sender, EventArgs e)
      {
         try
         {
            ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(Session);
            Repository _repository = connectionManager.GetRepositoryByNameEx(Server.HtmlDecode(RepositoryName), false);

            ErrorMessage.InnerText = "";
            if (NewPasswordBox.Value != ConfirmPasswordBox.Value)
            {
               throw new Exception(StringTable.GetString("PASSWORD_DO_NOT_MATCH_ERROR"));
            }

            Logger.LogMessage(Logger.LogLevel.Information, String.Format("Change password attempt. Repository: {0} User name: {1}", RepositoryName, UserNameBox.Value));
            LFConnection connection = _repository.Conn;
            // The user is found by the connection's user ID, not by the typed user name.
            ILFUser user = (ILFUser)_repository.DB.GetTrusteeByID(connection.UserID);
            user.set_AccountPassword(OldPasswordBox.Value, NewPasswordBox.Value);
            user.Update();

            Logger.LogMessage(Logger.LogLevel.Information, String.Format("Change password successful. Repository: {0} User name: {1}", RepositoryName, UserNameBox.Value));
            Logger.LogMessage(Logger.LogLevel.Information, String.Format("Login successful. Repository: {0} User name: {1}", RepositoryName, UserNameBox.Value));
            PrepareForClose(_repository);
         }
         catch (COMException exception)
         {
            long lfError = ErrorHandler.ConvertToLfError(exception.ErrorCode);
            if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_USERNAME_CONTAINED)
               ErrorMessage.InnerText = StringTable.GetString("PASSWORD_USERNAME_CONTAINED_ERROR");
            else if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_MINIMUM_LENGTH_EXCEPTION)
               ErrorMessage.InnerText = StringTable.GetString("PASSWORD_MINIMUM_LENGTH_EXCEPTION_ERROR");
            else if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_SIMPLE)
               ErrorMessage.InnerText = StringTable.GetString("PASSWORD_SIMPLE_ERROR");
            else if (lfError == (long)LfErrorEnum.FCSERR_PASSWORD_PREVIOUSLY_USED)
               ErrorMessage.InnerText = StringTable.GetString("PASSWORD_PREVIOUSLY_USED_ERROR");
            else
               ErrorMessage.InnerText = ErrorHandler.Standardize(exception).Message;
         }
         catch (Exception exception)
         {
            ErrorMessage.InnerText = exception.Message;
         }

         ErrorMessage.Style["display"] = ErrorMessage.InnerText.Length > 0 ? "" : "none";

         UpdateInitializeScript();
      }

      /// <summary>
      /// LoginTable visibility is the only switch between the two submit actions. ProcessLogin
      /// hides the table when the password has expired.
      /// </summary>
      protected void SubmitButton_ServerClick(object sender, EventArgs e)
      {
         if (LoginTable.Visible)
         {
            ProcessLogin(sender, e);
         }
         else
         {
            ProcessPasswordChange(sender, e);
         }
      }

      /// <summary>
      /// Kept in ViewState so the name read from the query string on load is still there in
      /// postback handlers. An unset value reads as "".
      /// </summary>
      public string RepositoryName
      {
         get
         {
            if (ViewState["RepositoryName"] != null)
               return (string)ViewState["RepositoryName"];
            else
               return "";
         }
         set { ViewState["RepositoryName"] = value; }
      }

      /// <summary>
      /// Wraps the profiles object in a statement assigning waWindow.Profiles, which OnLoad
      /// registers as a startup script.
      /// </summary>
      protected string GetProfilesScript()
      {
         return string.Format("waWindow.Profiles = {0};", GetProfilesInJson());
      }

      /// <summary>
      /// Builds a script object literal keyed by lowercased repository name. Each key maps profile
      /// names to profileName, loginType and userName. loginType is 2 when the profile prompts for
      /// login, 0 when it has no user name and 1 otherwise. The repository's auto-logon settings
      /// appear under the key "WAAutoLogonProfile". A repository "Main" with auto-logon user
      /// "admin" gives { 'main' : { 'WAAutoLogonProfile' : { profileName : 'WAAutoLogonProfile' ,
      /// loginType : 1 , userName : 'admin' } } }. Doubled braces in the format strings are literal
      /// braces.
      /// </summary>
      protected string GetProfilesInJson()
      {
         IConfiguration iniSettings = Configuration.GetConfiguration();

         IEnumerable<IRepositoryConfiguration> repositories = iniSettings.GetRepositories();
         List<string> repoProfiles = new List<string>();

         foreach (IRepositoryConfiguration repositorySettings in repositories)
         {
            List<string> settings = new List<string>();

            IAutoLogon profileAutoLogon = repositorySettings.AutoLogon;

            if (profileAutoLogon != null)
            {
               int loginType = profileAutoLogon.PromptForLogin
                  ? 2
                  : String.IsNullOrEmpty(profileAutoLogon.UserName) ? 0 : 1;

               settings.Add(
                  String.Format("'{0}' : {{ profileName : '{0}' , loginType : {1} , userName : '{2}' }}",
                                "WAAutoLogonProfile",
                                loginType,
                                (profileAutoLogon.UserName ?? String.Empty).Replace("'", "\\'")
                  )
               );
            }

            ICollection<IAutoLogon> profiles = repositorySettings.Profiles;

            foreach (IAutoLogon profileSetting in profiles)
            {
               int loginType = profileSetting.PromptForLogin
                  ? 2
                  : String.IsNullOrEmpty(profileSetting.UserName) ? 0 : 1;

               // Profile and user names are escaped for single-quoted JavaScript literals. A null
               // UserName is taken as empty.
               string profile = String.Format("'{0}' : {{ profileName : '{0}' , loginType : {1} , userName : '{2}' }}",
                                              HttpUtility.JavaScriptStringEncode(profileSetting.ProfileName),
                                              loginType,
                                              (profileSetting.UserName ?? String.Empty).Replace("'", "\\'")
               );

               settings.Add(profile);
            }

            // A repository with no auto-logon and no profiles still gets a key, mapped to an empty
            // object.
            string repositoryProfiles = String.Format("'{0}' : {{ {1} }}",
                                                      repositorySettings.RepositoryName.ToLower(),
                                                      String.Join(",", settings.ToArray())
            );

            repoProfiles.Add(repositoryProfiles);
         }

         return String.Format("{{ {0} }}", String.Join(",", repoProfiles.ToArray()));
      }

      /// <summary>
      /// Builds the "login required" message for the current repository. The first configuration
      /// entry whose name matches, ignoring case, decides whether the auto-logon and profile
      /// options are added. The user name option always comes first and the Windows option last,
      /// joined by commas after the header. Profiles.Count counts every profile, including those
      /// the drop-down leaves out.
      /// </summary>
      public string GetInvalidMsg()
      {
         bool hasAutoLogon = false;
         bool hasProfiles = false;

         IConfiguration iniSettings = Configuration.GetConfiguration();

         IEnumerable<IRepositoryConfiguration> repositories = iniSettings.GetRepositories();

         foreach (IRepositoryConfiguration repositorySettings in repositories)
         {
            if (string.Compare(repositorySettings.RepositoryName, RepositoryName, true) == 0)
            {
               if (repositorySettings.AutoLogon != null)
               {
                  hasAutoLogon = true;
               }

               if (repositorySettings.Profiles.Count > 0)
               {
                  hasProfiles = true;
               }
               break;
            }
         }

         List<string> options = new List<string>();
         options.Add(StringTable.GetString("LOGIN_REQUIRED_USERNAME"));
         if (hasAutoLogon)
         {
            options.Add(StringTable.GetString("LOGIN_REQUIRED_AUTOLOGIN"));
         }
         if (hasProfiles)
         {
            options.Add(StringTable.GetString("LOGIN_REQUIRED_PROFILES"));
         }
         options.Add(StringTable.GetString("LOGIN_REQUIRED_WINAUTH_LAST"));

         return String.Format("{0} {1}", StringTable.GetString("LOGIN_REQUIRED_ERROR_HEADER"), string.Join(",", options.ToArray()));
      }

      /// <summary>
      /// Null until OnLoad sets "true" or "false", and kept across postbacks in ViewState.
      /// </summary>
      protected string ShowWinAuthBox
      {
         get { return (string)ViewState["ShowWinAuthBox"]; }
         set { ViewState["ShowWinAuthBox"] = value; }
      }
   }
}
