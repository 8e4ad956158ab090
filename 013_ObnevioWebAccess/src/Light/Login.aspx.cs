/*
 * Drives the sign-in page for the light client. The first, non-postback load copies query
 * parameters into view state, fills the repository and profile lists up to the licensed repository
 * count, and restores the saved security mode and the last username. The login buttons then
 * authenticate through ConnectionManager by auto-logon, Windows authentication, typed credentials
 * or a named profile. On success they call Finish, which redirects to the requested local page or
 * to Main.aspx with the chosen repository. When the password has expired or will soon expire,
 * LoginSection is swapped for ChangePasswordSection, and the change-password handlers complete the
 * login.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Runtime.InteropServices;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
	// Login page
    //
    public class Login : WebAccessPage
	{
		// User control components
		protected HtmlForm form1;
		protected Header LightHeader;
		protected HtmlGenericControl Message;
		protected HtmlGenericControl ErrorMessage;
        protected System.Web.UI.WebControls.Panel LoginSection;
        protected System.Web.UI.WebControls.Panel ProfileSection;
		protected DropDownList ProfileList;
		protected Button ProfileLoginButton;
        protected System.Web.UI.WebControls.Panel SelectRepositorySection;
		protected DropDownList RepositoryList;
		protected System.Web.UI.WebControls.Panel RepositoryNameSection;
		/// <summary>
		/// These choose the path LoginButton_Click takes: auto-logon is tried first, then Windows
		/// authentication, then the typed username.
		/// </summary>
		protected RadioButton AutoLoginButton, WinAuthButton, LFAuthButton;
		protected HtmlInputText UsernameInput;
		protected HtmlInputPassword PasswordInput;
		protected System.Web.UI.WebControls.Panel SecuritySection;
        /// <summary>
        /// The chosen mode is written to the response by LoginButton_Click and read back on the
        /// next first load to preselect one of the two.
        /// </summary>
        protected RadioButton PublicModeButton, PrivateModeButton;
		protected Button LoginButton;
		/// <summary>
		/// Replaces LoginSection after a login whose password has expired or will soon expire;
		/// ChangeLaterButton is hidden in the expired case.
		/// </summary>
		protected System.Web.UI.WebControls.Panel ChangePasswordSection;
		protected System.Web.UI.HtmlControls.HtmlGenericControl UserNameSpan;
		protected HtmlInputPassword OldPasswordInput, NewPasswordInput, ConfirmPasswordInput;
		protected Button ChangePasswordButton, ChangeLaterButton;
		protected Footer Footer;

		// Event handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The error text is cleared on every load, so only a message set during this request
			// is shown; captions are also reloaded from the string table each time.
			ErrorMessage.InnerText = "";
			AutoLoginButton.Text = StringTable.GetString ("USE_AUTO_LOGIN");
			WinAuthButton.Text = StringTable.GetString ("USE_WIN_AUTH");
			LFAuthButton.Text = StringTable.GetString ("USE_LF_AUTH");
			LoginButton.Text = StringTable.GetString ("LOGIN");
			ProfileLoginButton.Text = StringTable.GetString ("LOGIN");
			ChangePasswordButton.Text = StringTable.GetString ("CHANGE_PASSWORD");
			ChangeLaterButton.Text = StringTable.GetString ("CHANGE_LATER");
			PublicModeButton.Text = StringTable.GetString ("PUBLIC_MODE");
            PrivateModeButton.Text = StringTable.GetString("PRIVATE_MODE");

			// The first load builds the whole form; on postbacks the lists and section visibility
			// come back from view state.
			if (!Page.IsPostBack)
			{
				LoginSection.Visible = true;
				SecuritySection.Visible = false;
				ChangePasswordSection.Visible = false;

				bool autoLoginConfigured = false;
                // The session's caches are cleared whenever the login page is first loaded.
                Common.Util.WebAccessSession session = Common.Util.WebAccessSession.GetSessionObject();
                session.ClearCaches();
				ConnectionManager cm = ConnectionManager.GetConnectionManager (Session);

				// Query parameters are copied into view-state properties so Finish can still use
				// them after the login postback.
				RepositoryName = Request["db"];
				DestURL = Request["destURL"];
				// The destination is kept only if both the raw form and the URL-decoded form pass
				// IsLocalUrl, because Finish redirects to the decoded form.
				if (DestURL != null && !(IsLocalUrl(DestURL) && IsLocalUrl(Server.UrlDecode(DestURL))))
				{
					DestURL = null;
				}
				Search = Request["search"];
				EntryID = Request["id"];
				ViewType = Request["view"];
				PageNum = Request["page"];

				// Any non-empty needlogin value shows the prompt that a login is needed to
				// continue.
				if (!String.IsNullOrEmpty(Request["needlogin"]))
				{
					ErrorMessage.InnerText = StringTable.GetString ("LOGIN_TO_CONTINUE");
				}

				int index = 0;
				int selectedindex = 0;

				// Get the number of repositories from the license.
				License lfLicense = License.GetLicense();
				int numOfRepos = lfLicense.Databases;

				// Select repositories
				if (String.IsNullOrEmpty (RepositoryName))
				{
					// With no db parameter, the repository this session is logged in to is used,
					// and failing that the default repository.
					RepositoryName = cm.GetLoggedInRepositoryName ();

					if (String.IsNullOrEmpty (RepositoryName))
					{
						RepositoryName = cm.GetDefaultRepositoryName ();
					}
				}

                IConfiguration configuration = Configuration.GetConfiguration();
                if (!configuration.ShowWindowsAuthenticationOption)
                {
                    WinAuthButton.Visible = false;
                }

                SecuritySection.Visible = true;
                {
                    // Only the exact value "Private" selects private mode; anything else,
                    // including no saved value, selects public.
                    string savedAuthenticationProfile = ConnectionManager.GetSecurityMode(Request, Response);
                    if (savedAuthenticationProfile == "Private")
                    {
                        PrivateModeButton.Checked = true;
                    }
                    else
                    {
                        PublicModeButton.Checked = true;
                    }
                }

                // Repositories are listed in configuration order, and their profiles are added
                // with text "Repo: Profile" and value "Repo|Profile", which
                // ProfileLoginButton_Click splits again. The name match ignores case; when nothing
                // matches, selectedindex stays 0 and the first repository is selected.
                foreach (IRepositoryConfiguration repositoryConfiguration in configuration.GetRepositories())
				{
                    IRepositoryConfiguration readOnlyRepositoryConfiguration = ConnectionManager.GetRepositoryConfiguration(repositoryConfiguration.RepositoryName);

					RepositoryList.Items.Add (new ListItem (repositoryConfiguration.RepositoryName));

					if ((RepositoryName != null) && repositoryConfiguration.RepositoryName.ToUpper() == RepositoryName.ToUpper() )
					{
						selectedindex = index;
					}

					index++;

					// The auto-logon choice is offered if any listed repository has an auto-logon
					// configured.
					if( readOnlyRepositoryConfiguration.AutoLogon != null)
					{
						autoLoginConfigured = true;
					}

					ICollection<IAutoLogon> logonList = readOnlyRepositoryConfiguration.Profiles;

					if (logonList != null)
					{
						foreach (IAutoLogon autoLogon in logonList)
						{
							ProfileList.Items.Add (new ListItem (readOnlyRepositoryConfiguration.RepositoryName + ": " + autoLogon.ProfileName,
								readOnlyRepositoryConfiguration.RepositoryName + "|" + autoLogon.ProfileName));
						}
					}

                    // Stop listing repositories once the licensed number is reached
                    if (index >= numOfRepos)
                    {
                        // The check follows the profile loop, so the last allowed repository still
                        // contributes its profiles; for example, a license for 2 repositories
                        // lists only the first two of three.
                        break;
                    }
				}

				// With exactly one repository listed, the dropdown is hidden and the name is shown
				// as text, taken from the configuration for RepositoryName.
				if (index == 1)
				{
					SelectRepositorySection.Visible = false;
					RepositoryNameSection.Visible = true;
                    IRepositoryConfiguration config = ConnectionManager.GetRepositoryConfiguration(RepositoryName);
					RepositoryNameSection.Controls.Add (new LiteralControl (
							String.Format (StringTable.GetString ("LOGIN_PROMPT_SHORT"), config.RepositoryName) + "<br />"));
				}
				else
				{
					SelectRepositorySection.Visible = true;
					RepositoryNameSection.Visible = false;
					RepositoryList.SelectedIndex = selectedindex;
				}

				AutoLoginButton.Visible = autoLoginConfigured;

				// The profile section appears only when at least one profile was found.
				ProfileSection.Visible = (ProfileList.Items.Count > 0);
				if (ProfileSection.Visible)
				{
					// Pressing Enter in the login panel submits the typed credentials even when
					// profiles exist.
					this.LoginSection.DefaultButton = "LoginButton";
				}
			}
			else
			{
				// On postback, the repository comes from the dropdown while the login form is
				// shown; while the change-password form is shown, the name already stored in view
				// state is kept.
				if ( LoginSection.Visible )
				{
					RepositoryName = RepositoryList.SelectedValue;
				}
			}

			// The last username is prefilled only on the initial request, so text the user typed
			// is not overwritten on postback.
			if( !Page.IsPostBack && !Page.IsCallback && !String.IsNullOrEmpty(RepositoryName))
			{
					string savedUsername = ConnectionManager.GetLastUsername(Request, RepositoryName);
					if(!String.IsNullOrEmpty(savedUsername))
					{
						UsernameInput.Value = savedUsername;
					}
			}
		}

		/// <summary>
		/// Stored in view state, so the value survives postbacks of this page; it is null when
		/// never set.
		/// </summary>
		public string RepositoryName
		{
			get
			{
				if( ViewState["RepositoryName"] != null )
				{
					return (String) ViewState["RepositoryName"];
				}
				else
				{
					return null;
				}
			}
			set
			{
				ViewState["RepositoryName"] = value;
			}
		}

		public string DestURL
		{
			get
			{
				if( ViewState["DestURL"] != null )
				{
					return (String) ViewState["DestURL"];
				}
				else
				{
					return null;
				}
			}
			set
			{
				ViewState["DestURL"] = value;
			}
		}

	    /// <summary>
	    /// EntryID, ViewType and PageNum are lowercased when stored; Search keeps its case.
	    /// </summary>
	    public string EntryID
	    {
	        get
	        {
	            if (ViewState["id"] != null)
	            {
	                return (string)ViewState["id"];
	            }
	            return null;
	        }
	        set
	        {
	            ViewState["id"] = (value == null) ? null : value.ToLower();
	        }
	    }

	    public string ViewType
	    {
	        get
	        {
	            if (ViewState["view"] != null)
	            {
	                return (string)ViewState["view"];
	            }
	            return null;
	        }
	        set
	        {
	            ViewState["view"] = (value == null) ? null : value.ToLower();
	        }
	    }

	    public string PageNum
	    {
	        get
	        {
	            if (ViewState["page"] != null)
	            {
	                return (string)ViewState["page"];
	            }
	            return null;
	        }
	        set
	        {
	            ViewState["page"] = (value == null) ? null : value.ToLower();
	        }
	    }

		public string Search
		{
			get
			{
				if( ViewState["SearchQuery"] != null )
				{
					return (String) ViewState["SearchQuery"];
				}
				else
				{
					return null;
				}
			}
			set
			{
				ViewState["SearchQuery"] = value;
			}
		}

		/// <summary>
		/// Stores the security mode, authenticates by the checked method, applies the session
		/// language, then checks password expiry before calling Finish. Failures end up as text in
		/// ErrorMessage rather than escaping the page.
		/// </summary>
		protected void LoginButton_Click(Object sender, EventArgs e)
		{
			try
			{
				Logger.LogMessage(Logger.LogLevel.Debug, "Login attempt. Repository: {0} User name: {1}",
					RepositoryName, UsernameInput.Value);
				ConnectionManager cm = ConnectionManager.GetConnectionManager (Session);
				// The repository object is fetched before authentication so the Windows and
				// typed-credential logins can run against it; it is fetched again after login.
				Repository repo = cm.GetRepositoryByNameEx(RepositoryName, false);
                IConfiguration configuration = Configuration.GetConfiguration();

                // The authentication profile is written only for non-Windows logins when the
                // security section is shown and cookie authentication is enabled; the security
                // mode is written in every case.
                if (!WinAuthButton.Checked && SecuritySection.Visible && configuration.CookieAuthenticationMode != CookieAuthenticationMode.None)
                {
                    ConnectionManager.SetAuthenticationProfile(Response, Request, PublicModeButton.Checked ? "Public" : "Private");
                }
                ConnectionManager.SetSecurityMode(Response, Request, PublicModeButton.Checked ? SecurityMode.Public : SecurityMode.Private);

				if (AutoLoginButton.Checked)
				{
					// Perform autologon
					bool autoLoginSucceeded = cm.AutoLogon (RepositoryName, string.Empty, Request, Response);
					if ( !autoLoginSucceeded )
					{
						// Exceptions thrown here and below are caught at the end of the method,
						// which shows their message in ErrorMessage.
						throw new Exception(StringTable.GetString ("LIGHT_AUTO_LOGIN_FAILED"));
					}
					repo = cm.GetRepositoryByNameEx(RepositoryName);
				}
				else if (WinAuthButton.Checked)
				{
					// Windows authentication
					ConnectionManager.Login(repo, "", "", LFSO91Lib.License_Type.Light, Request, Response);
				}
				else if (!String.IsNullOrEmpty(UsernameInput.Value))
				{
					// Login with Obnevio Authentication
							ConnectionManager.Login(repo,
									UsernameInput.Value,
									PasswordInput.Value,
									LFSO91Lib.License_Type.Light,
									Request,
									Response
									);

				}
				else
				{
					throw new Exception(StringTable.GetString ("NO_USERNAME_ENTERED"));
				}

                // A language chosen earlier in the session is applied to this repository's new
                // connection.
                if (Session["SessionLanguage"] != null)
                {
                    cm.UpdateLanguage(RepositoryName, Session["SessionLanguage"].ToString());
                }
				// Check for password expiration
				repo = cm.GetRepositoryByNameEx(RepositoryName, false);
				// The repository is looked up again after login so its connection reports the
				// signed-in user name; RepositoryName then takes the name as the repository
				// reports it.
				LFConnection conn = repo.Conn;
				string username = conn.UserName;
				RepositoryName = repo.Name;

                IRepositoryConfiguration config;
                // Connection sharing is set only when a configuration for this repository is
                // found.
                if (IConfiguration.TryRetrieveRepositoryConfiguration(repo.Name, out config))
                {
                    cm.SetConnectionSharingAllowed(repo.Name, config.AllowConnectionSharing);
                }
           			
				// An expired password cannot be deferred: the change form is shown without
				// ChangeLaterButton, and the exception puts the warning into ErrorMessage, so
				// Finish is not reached.
				if (conn.CheckPasswordExpiration ())
				{
					UserNameSpan.InnerText = username;
					LoginSection.Visible = false;
					ChangePasswordSection.Visible = true;
					ChangeLaterButton.Visible = false;
					Message.InnerText = String.Format (StringTable.GetString ("PASSWORD_EXPIRED_CHANGE_REQUEST_FORMATTER"), RepositoryName);
					throw new Exception (StringTable.GetString ("PASSWORD_EXPIRED_EXCEPTION_WARNING"));
				}

				int warnDays = conn.CheckPasswordWarning ();
				
				// A positive day count shows the change form with the option to defer, and
				// returning here leaves the redirect to the change or change-later handler. Zero
				// or less means no warning, and the login finishes.
				if (warnDays > 0)
				{
					UserNameSpan.InnerText = username;
					LoginSection.Visible = false;
					ChangePasswordSection.Visible = true;
					Message.InnerText = String.Format (StringTable.GetString ("YOUR_PASSWORD_WILL_EXPIRE_IN_X_DAYS_WARNING_FORMATTER"), warnDays.ToString ());
					return;
				}
				else
				{
                    Logger.LogMessage(Logger.LogLevel.Debug, "Login successful. Repository: {0} User name: {1}", repo.Name, username);
					Finish();
				}
			}
            catch (COMException exception)
            {
                // Code 9010 is shown with the incorrect username or password message; 9075 leads
                // to a check of the existing connection for an expired password.
                if (ErrorHandler.ConvertToLfError(exception.ErrorCode) == 9010)
                {
                    ErrorMessage.InnerText = StringTable.GetString("USERNAME_PASSWORD_INCORRECT_MSG");
                }
                else if (ErrorHandler.ConvertToLfError(exception.ErrorCode) == 9075)
                {
                    try
                    {
                        ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                        // The name is HTML-decoded before lookup; if the lookup or the expiry
                        // check throws, the original COM error is shown in standardized form.
                        LFDatabase db = cm.GetRepositoryByName(Server.HtmlDecode(RepositoryName), false);
                        LFConnection conn = db.CurrentConnection;

                        if (conn.CheckPasswordExpiration())
                        {
                            UserNameSpan.InnerText = conn.UserName;
                            LoginSection.Visible = false;
                            ChangePasswordSection.Visible = true;
                            ChangeLaterButton.Visible = false;
                            Message.InnerText = String.Format(StringTable.GetString("PASSWORD_EXPIRED_CHANGE_REQUEST_FORMATTER"), RepositoryName);
                            ErrorMessage.InnerText = StringTable.GetString("PASSWORD_EXPIRED_EXCEPTION_WARNING");
                        }
                    }
                    catch (Exception)
                    {
                        ErrorMessage.InnerText = ErrorHandler.Standardize(exception).Message;
                    }
                }
                else
                {
                    ErrorMessage.InnerText = ErrorHandler.Standardize(exception).Message;
                }
            }
			catch (Exception exception)
			{
				ErrorMessage.InnerText = exception.Message;
			}

			// The error element is hidden when there is no message and shown otherwise.
			ErrorMessage.Style ["display"] = (ErrorMessage.InnerText.Length > 0) ? "" : "none";
		}

		internal static bool IsLocalUrl(string url)
		{
			foreach (char c in url)
			{
				if (Char.IsControl(c))
				{
					return false;
				}
			}
			string path = url.TrimStart();
			if (path.StartsWith("//") || path.StartsWith("\\\\") || path.StartsWith("/\\") || path.StartsWith("\\/"))
			{
				return false;
			}
			int colon = path.IndexOf(':');
			int end = path.IndexOfAny(new char[] { '/', '\\', '?', '#' });
			return colon < 0 || (end >= 0 && colon > end);
		}

		/// <summary>
		/// With no destination, builds Main.aspx?db=Repo and adds search, id, view and page when
		/// they are set. Otherwise it returns to the destination, forcing db to the logged-in
		/// repository.
		/// </summary>
		protected void Finish()
		{
			string url = "";

			if (DestURL != null)
			{
				// 1. If the original query string specified a db param store it in a string
				// 2. Build a query string from the remaining params and append the new database param
				// 3. Redirect the user to the original page but include the previously built query string

				try
				{
					// An existing db parameter is replaced. For repository R,
					// "Browse.aspx?db=old&id=5" is split at the ? into "db=old" and "id=5"; the
					// db= part is dropped, giving "Browse.aspx?db=R&id=5". An "&db=" with no ?
					// makes Substring throw, and the catch below falls back to Main.aspx.
					if (DestURL.IndexOf ("?db=") > -1 || DestURL.IndexOf ("&db=") > -1)
					{
						// There are a bunch of repeated edge cases that we will have to pick apart
						// when we go to build the new query string

						string[] initializeQuery;
						int index = DestURL.IndexOf ("?");
						url = DestURL.Substring (0, index);
						string query = DestURL.Substring (index + 1);

						initializeQuery = query.Split (new char[] { '&' });
						DestURL = url + "?" + "db=" + RepositoryName;

						for (int i = 0; i < initializeQuery.Length; i++)
						{
							// The pair is lowercased before the comparison, so DB= or Db= is
							// dropped as well.
							if (!initializeQuery[i].ToLower ().StartsWith ("db="))
							{
								DestURL = DestURL + "&" + initializeQuery[i];
							}
						}

						// Redirect to the new query string
						Response.Redirect (Server.UrlDecode (DestURL));
						return;
					}
				}
                catch(System.Threading.ThreadAbortException)
                {
                 // redirecting from within a try block may
                 // generate this exception.
                }
				catch
				{
					Response.Redirect ("Main.aspx?db=" + RepositoryName);
					return;
				}

				// The original query string did not specify a database so no need to do
				// anything fancy, just redirect the user to the original page
				if (DestURL.IndexOf ("?") >= 0)
				{
					// The db parameter is joined with & when the destination already has a query
					// string, and with ? otherwise.
					Response.Redirect (Server.UrlDecode (DestURL) + "&db=" + RepositoryName);
				}
				else
				{
					Response.Redirect (Server.UrlDecode (DestURL) + "?db=" + RepositoryName);
				}
			}
			else
			{
                url = "Main.aspx?db=" + RepositoryName;
                if (!String.IsNullOrEmpty(Search))
				{
                    url += "&search=" + Search;
                }
                if (!String.IsNullOrEmpty(EntryID))
                {
                    url += "&id=" + EntryID;
                }
                if (!String.IsNullOrEmpty(ViewType))
                {
                    url += "&view=" + ViewType;
                }
                if (!String.IsNullOrEmpty(PageNum))
                {
                    url += "&page=" + PageNum;
                }

                Response.Redirect(url);
            }
        }

		// Event handlers

		protected void ProfileLoginButton_Click(Object sender, EventArgs e)
		{
			// The value has the form "Repo|Profile" built in OnLoad and is split at the first |,
			// so "Docs|Scan" gives repository Docs and profile Scan.
			string profileNameAndRepository = ProfileList.SelectedValue;
			int seperatorIndex = profileNameAndRepository.IndexOf('|');
			string repositoryName = profileNameAndRepository.Substring(0, seperatorIndex);
			string profileName = profileNameAndRepository.Substring(seperatorIndex + 1);
			// Stored before logon so Finish redirects to this repository.
			RepositoryName = repositoryName;

			Logger.LogMessage(Logger.LogLevel.Debug, "Login attempt. Repository: {0} Profile name: {1}",
					repositoryName, profileName);
			ConnectionManager cm = ConnectionManager.GetConnectionManager (Session);
			bool autoLoginSucceeded = cm.AutoLogon (repositoryName, profileName, Request, Response);
			if ( autoLoginSucceeded )
			{
				Logger.LogMessage(Logger.LogLevel.Debug, "Login successful. Repository: {0} Profile name: {1}",
					repositoryName, profileName);
				Finish();
			}
			else
			{
				// A failed profile logon only shows a message; the page stays on the login form.
				ErrorMessage.InnerText = StringTable.GetString ("LOGIN_FAILED");
			}

			ErrorMessage.Style ["display"] = (ErrorMessage.InnerText.Length > 0) ? "" : "none";
		}

		/// <summary>
		/// Completes a login that ended on the change form. The new password and its confirmation
		/// must match; then the old and new passwords are set on the signed-in user's trustee
		/// record and saved before Finish redirects.
		/// </summary>
		protected void ChangePasswordButton_Click(Object sender, EventArgs e)
		{
			try
			{
				ErrorMessage.InnerText = "";

				if (NewPasswordInput.Value != ConfirmPasswordInput.Value)
				{
					throw new Exception (StringTable.GetString ("PASSWORD_DO_NOT_MATCH_ERROR"));
				}

				Logger.LogMessage(Logger.LogLevel.Debug, "Change password attempt. Repository: {0} User name: {1}",
					RepositoryName, UserNameSpan.InnerText);
				ConnectionManager cm = ConnectionManager.GetConnectionManager (Session);

				// Relies on the connection opened by LoginButton_Click for RepositoryName, which
				// view state keeps across the postback.
				LFDatabase db = cm.GetRepositoryByName (RepositoryName);
				int userid = db.CurrentConnection.UserID;
                ILFUser user = (ILFUser) db.GetTrusteeByID(userid);
				user.set_AccountPassword (OldPasswordInput.Value, NewPasswordInput.Value);
				user.Update ();

                Logger.LogMessage(Logger.LogLevel.Debug, "Change password successful. Repository: {0} User name: {1}",
                    RepositoryName, UserNameSpan.InnerText);
                Logger.LogMessage(Logger.LogLevel.Debug, "Login successful. Repository: {0} User name: {1}",
                    RepositoryName, UserNameSpan.InnerText);
                Finish();
			}
			catch (COMException exception)
			{
				// Password policy errors get specific messages; other COM errors are shown in
				// standardized form.
				long lfErrorCode = ErrorHandler.ConvertToLfError(exception.ErrorCode);

				if (lfErrorCode == (long)LfErrorEnum.FCSERR_PASSWORD_USERNAME_CONTAINED)
				{
					ErrorMessage.InnerText = StringTable.GetString ("PASSWORD_USERNAME_CONTAINED_ERROR");
				}
				else if (lfErrorCode == (long)LfErrorEnum.FCSERR_PASSWORD_MINIMUM_LENGTH_EXCEPTION)
				{
					ErrorMessage.InnerText = StringTable.GetString ("PASSWORD_MINIMUM_LENGTH_EXCEPTION_ERROR");
				}
				else if (lfErrorCode == (long)LfErrorEnum.FCSERR_PASSWORD_SIMPLE)
				{
					ErrorMessage.InnerText = StringTable.GetString ("PASSWORD_SIMPLE_ERROR");
				}
				else if (lfErrorCode == (long)LfErrorEnum.FCSERR_PASSWORD_PREVIOUSLY_USED)
				{
					ErrorMessage.InnerText = StringTable.GetString ("PASSWORD_PREVIOUSLY_USED_ERROR");
				}
				else
				{
					ErrorMessage.InnerText = ErrorHandler.Standardize(exception).Message;
				}
			}
			catch (Exception exception)
			{
				ErrorMessage.InnerText = exception.Message;
			}

			ErrorMessage.Style ["display"] = (ErrorMessage.InnerText.Length > 0) ? "" : "none";
		}

		/// <summary>
		/// Skips the change and redirects as after a normal login; this button is hidden when the
		/// password has already expired.
		/// </summary>
		protected void ChangeLaterButton_Click(Object sender, EventArgs e)
		{
            Finish();
        }
    }
}
