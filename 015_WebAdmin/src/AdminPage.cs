namespace WebAdmin
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Obnevio.RepositoryAccess;
    using RepAccessInterface;
    using WebAdmin.Util;
    using System.ServiceModel;
    using System.Web.Script.Serialization;
    using WebAdmin.QuickRetrieval;
    using WebAdminShared.DataObjects;
    using WebAdminResources;
    using System.Web.Services;
    using System.Security;

    /// <summary>
    /// Admin Page, used by the WebAdmin server and repository pages.
    /// </summary>
    public partial class AdminPage : AdminPageBase
    {
        /// <summary>
        /// Gets or sets LF server name
        /// </summary>
        public string LfServer { get; set; }

        /// <summary>
        /// Gets or sets LF repository name
        /// </summary>
        public string LfRepository { get; set; }

        /// <summary>
        /// Gets or sets page title.
        /// </summary>
        public string PageTitle
        {
            get
            {
                // These members require a master page implementing IMaster; otherwise MasterPage
                // is null.
                return this.MasterPage.PageTitle;
            }

            set
            {
                this.MasterPage.PageTitle = value;
            }
        }

        /// <summary>
        /// Gets page title id.
        /// </summary>
        public string PageTitleID
        {
            get
            {
                return this.MasterPage.PageTitleID;
            }
        }

        /// <summary>
        /// Gets page JS file suffix which is used to identify the page type.
        /// </summary>
        public string JsSuffix
        {
            get
            {
                return this.MasterPage.JsSuffix;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this page can be cached in the browser or not.
        /// </summary>
        public bool CachePage
        {
            get
            {
                return this.MasterPage.CachePage;
            }

            set
            {
                this.MasterPage.CachePage = value;
            }
        }
        #region Protected Methods

        /// <summary>
        /// Check windows authentication, but don't do anything
        /// </summary>
        /// <param name="e">no arg</param>
        protected override void OnLoad(EventArgs e)
        {
            WindowsAuthentication.NeedWindowsAuthentication();

            base.OnLoad(e);

            // Read after base.OnLoad, so the base context script is already registered.
            this.LfServer = HttpUtility.UrlDecode(this.Request["server"]);
            this.LfRepository = HttpUtility.UrlDecode(this.Request["repository"]);

            this.SetContext();
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Set WebAdmin context of a repository/server/collector
        /// </summary>
        private void SetContext()
        {
            JavaScriptSerializer javascriptSerializer = new JavaScriptSerializer();
            string context = "";
            // A repository name selects repository context; otherwise server context is used.
            if (!string.IsNullOrEmpty(this.LfRepository))
            {
                context += string.Format("top.context.set_Repository({0}, {1});", javascriptSerializer.Serialize(this.LfServer), javascriptSerializer.Serialize(this.LfRepository));
            }
            else
            {
                context += string.Format("top.context.set_Server({0});", javascriptSerializer.Serialize(this.LfServer));
            }

            // On these pages the server id is simply the server name.
            context += string.Format("top.context.set_ServerId({0});", javascriptSerializer.Serialize(this.LfServer));

            context += "top.context.set_ProductType(0);";
            this.Page.ClientScript.RegisterStartupScript(typeof(AdminPage), "Context", context, true);

            string jquerycookieName = "DisplayLastLogin";

            // The last-login notice is shown only when the client cookie reads "true" and a
            // repository is open.
            HttpCookie cookie = System.Web.HttpContext.Current.Request.Cookies.Get(jquerycookieName);
            if (cookie != null && cookie.Value == "true" && !string.IsNullOrEmpty(this.LfRepository))
            {
                // Any failure loading the last-login data only suppresses the notice.
                try
                {
                    RepositoryOptionService repoService = new RepositoryOptionService(System.Web.HttpContext.Current);
                    LastSessionLoginInfo lastLoginInfoObj = repoService.LoadDisplayLastLogin(this.LfServer, this.LfRepository);
                    if (lastLoginInfoObj != null)
                    {
                        String LastLogInString = String.Format(WebAdminResources.Properties.Resources.STR_YOUR_LAST_LOGIN, lastLoginInfoObj.LastLogIn);
                        String LastLogOutString = String.Format(WebAdminResources.Properties.Resources.STR_YOUR_LAST_LOGOUT, lastLoginInfoObj.LastLogOut);
                        // A first login gets its own message. Otherwise the last login and last
                        // logout lines are joined with a line break.
                        string alertMsg = lastLoginInfoObj.FirstLogin ? String.Format("altermsg('{0}',false);", WebAdminResources.Properties.Resources.STR_FIRST_TIME_LOGIN_REPOS) : string.Format("altermsg('{0}{1}{2}',false);", LastLogInString, @"</br>", LastLogOutString);

                        // Only alert once when the window is reopened, no matter whether it goes back to the repository page or not.
                        context = string.Format("LF.addOnLoad(function() {{ if(jQuery.cookie('DisplayLastLogin') == 'false') return; {0} jQuery.cookie('DisplayLastLogin',false)}});", alertMsg);
                        this.Page.ClientScript.RegisterStartupScript(typeof(AdminPage), "DisplayLastLogin", context, true);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Gets url parameters, including server name, WebAdmin version and language
        /// </summary>
        public string ServerLinkParam
        {
            get
            {
                // Only the server name is URL-encoded; the version and language are inserted as
                // they are.
                return string.Format("server={0}&ver={1}&lang={2}", Server.UrlEncode(this.LfServer), this.GetWAVersion(), MasterPage.PageLanguage);
            }
        }

        /// <summary>
        /// Gets url parameters, including server name, repository name, WebAdmin version and language
        /// </summary>
        public string ReposLinkParam
        {
            get
            {
                return string.Format("server={0}&repository={1}&ver={2}&lang={3}", Server.UrlEncode(this.LfServer), Server.UrlEncode(this.LfRepository), this.GetWAVersion(), MasterPage.PageLanguage);
            }
        }

        #endregion

        /// <summary>
        /// Return the current user name in the current session
        /// </summary>
        /// <param name="s">HTTP session</param>
        /// <param name="r">HTTP request</param>
        /// <param name="lfServer">LF server name</param>
        /// <param name="lfrepos">LF repository name</param>
        /// <returns>The user name in the current session of the given repository.</returns>
        public static string GetCurrentUserName(System.Web.SessionState.HttpSessionState s, System.Web.HttpRequest r, string lfServer, string lfrepos)
        {
            try
            {
                // A repository needs both names and returns the connection's user, or "" if either
                // is missing. A server alone returns the Windows sign-in name. Anything else, or
                // any exception, returns "".
                if (!string.IsNullOrEmpty(lfrepos))
                {
                    if (!string.IsNullOrEmpty(lfServer) && !string.IsNullOrEmpty(lfrepos))
                    {
                        RepAccessInterface.RepositoryConnection connection = ConnectionCache.GetCurrent(s).GetConnectionWithoutLogin(lfServer, lfrepos);
                        return connection.UserName;
                    }

                    return "";
                }
                else if (!string.IsNullOrEmpty(lfServer))
                {
                    return r.LogonUserIdentity.Name;
                }
            }
            catch (System.Exception)
            {
            }

            return "";
        }
    }
}
