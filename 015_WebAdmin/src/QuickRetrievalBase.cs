/*
 * Serves JSON calls from the admin pages: ProcessRequest picks a service class and a method by
 * name from the request, deserializes the P1, P2, ... arguments, invokes the method and writes its
 * result as JSON, or writes an error object with status 500. Around each call it fills a general
 * cookie (CI) with server info, server features, privileges, login state and user names, and also
 * writes repository list, server list and time zone cookies. Server and repository names come from
 * the query string of the referring page, not from the request itself, so UrlReferrer must be
 * present. Most lookups are cached per session through SessionCache. TestClearCachePre and
 * TestClearCache drop the entries that a given function makes stale, before and after the call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using LfAuthenticationLib;
using WebAdmin.QuickRetrieval;
using RepAccessInterface;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using WebAdminResources.Properties;
using System.Web.Configuration;
using System.Text.RegularExpressions;

namespace WebAdmin
{
    /// <summary>
    /// Base class for QuickRetrieval services
    /// </summary>
    /// <remarks>
    /// Handles session state and cache, as well as return data.
    /// </remarks>
    /// <seealso cref="IHttpHandler" />
    public class QuickRetrievalBase : IHttpHandler
    {
        /// <summary>
        /// Gets a value indicating whether another request can use the
        /// <see cref="IHttpHandler" /> instance.
        /// </summary>
        public bool IsReusable
        {
            // Returning false tells ASP.NET not to reuse this instance for another request, so
            // instance fields such as m_lockObject belong to a single handler instance.
            get { return false; }
        }

        #region create cache stuff

        /// <summary>
        /// Lock held by CreateServerListCookie so that its check and update of the
        /// Last_ServerListCall timestamp run as one step on this instance.
        /// </summary>
        public object m_lockObject = new object();

        /// <summary>
        /// Zero means the limit has not been read yet. ProcessRequest fills it once from
        /// web.config, or with Int32.MaxValue when the section is missing. Because the field is
        /// static, every handler instance then shares that value.
        /// </summary>
        public static int MaxJSONSize = 0;

        /// <summary>
        /// Looks up the open connection for the server and repository in the session's
        /// ConnectionCache and returns its trustee.
        /// </summary>
        private ITrustee GetTrusteeHandler(HttpContext context, string serverName, string repoName)
        {
            IRepositoryConnection ric = ConnectionCache.GetCurrent(context.Session).GetConnection(serverName, repoName, context.Session);
            return ric.Trustee();
        }

        #endregion

        #region Json Service Serialize Functions

        /// <summary>
        /// Matches a whole body of the form {"d": ...} and captures everything after the "d" key up
        /// to the closing brace.
        /// </summary>
        private static readonly Regex RxMsAjaxJsonInner = new Regex(@"^{\s*""d""\s*:(.*)}$", RegexOptions.Compiled);
        /// <summary>
        /// Matches a "__type":"..." member together with its trailing comma. A __type member with
        /// no comma after it is left in place.
        /// </summary>
        private static readonly Regex RxMsAjaxJsonInnerType = new Regex(@"\s*""__type""\s*:\s*""[^""]*""\s*,\s*", RegexOptions.Compiled);

        /// <summary>
        /// Takes the payload out of a {"d": ...} wrapper and strips the type hint. For example,
        /// {"d":{"__type":"X","a":1}} becomes {"__type":"X","a":1} and then {"a":1}. Input without
        /// the wrapper is only stripped.
        /// </summary>
        private static string CleanWebScriptJson(string json)
        {
            // Null and empty input are both rejected, so the regexes always get a real string.
            if (string.IsNullOrEmpty(json)) { throw new ArgumentNullException("json"); }

            var match = RxMsAjaxJsonInner.Match(json);

            // yes, we have some hackery. 
            // if we find out structure we extract the real info from within the parenthesis. 
            var innerData = match.Success ? match.Groups[1].Value : json;

            // then remove the __type attribute
            return RxMsAjaxJsonInnerType.Replace(innerData, string.Empty);
        }
        #endregion

        #region clear client page cache
        /// <summary>
        /// Sets the expiry in the past and adds no-cache headers on the current response, so
        /// browsers and proxies fetch the page again instead of showing a stored copy.
        /// </summary>
        public static void ClearClientPageCache()
        {
            HttpContext.Current.Response.Buffer = true;
            HttpContext.Current.Response.Expires = 0;
            HttpContext.Current.Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1d);
            HttpContext.Current.Response.AddHeader("pragma", "no-cache");
            HttpContext.Current.Response.AddHeader("cache-control", "private");
            HttpContext.Current.Response.CacheControl = "no-cache";
        }

        #endregion

        #region Getting the cookie values

        /// <summary>
        /// Gets whether system check is enabled in user preferences.
        /// </summary>
        /// <returns></returns>
        public static int GetNeedSystemCheck(HttpContext context)
        {
            // Reads the profile flag once per session and stores it as 1 or 0. Later calls return
            // the stored int even if the profile changes, because no branch in TestClearCache
            // removes this key.
            SessionCache sessionCache = new SessionCache(context.Session);
            const string needSystemCheckKey = "NeedSystemCheck";
            if (!sessionCache.HasItem(needSystemCheckKey))
            {
                // Null is passed as the third argument, where per-server entries pass a server
                // name.
                sessionCache.SetItem(needSystemCheckKey, new SessionCache(context.Session).GetProfileHelper().NeedSystemCheck ? 1 : 0, null);
            }

            return (int)sessionCache.GetItem(needSystemCheckKey);
        }

        /// <summary>
        /// Gets if the login page auto login check box is remembered.
        /// </summary>
        /// <returns></returns>
        public int GetAutoLoginChecked(HttpContext context)
        {
            // Cached once per session as 1 or 0. TestClearCache removes this key after
            // SetAuthentication, and ProcessRequest then reads it again.
            SessionCache sessionCache = new SessionCache(context.Session);
            const string autoLoginCheckedKey = "AutoLoginChecked";
            if (!sessionCache.HasItem(autoLoginCheckedKey))
            {
                sessionCache.SetItem(autoLoginCheckedKey, new SessionCache(context.Session).GetProfileHelper().AutoLoginChecked ? 1 : 0, null);
            }

            return (int)sessionCache.GetItem(autoLoginCheckedKey);
        }
        /// <summary>
        /// gets the server's version info and platform info
        /// </summary>
        /// <param name="isLFS">determines if the server is an LFS server</param>
        /// <returns>ServerInfo structure</returns>
        public ServerInfo GetServerInfo(HttpContext Context, bool isLFS)
        {
            HttpRequest request = Context.Request;
            // The server name is taken from the page that issued the request. A request without a
            // Referer header makes UrlReferrer null.
            NameValueCollection queryString = HttpUtility.ParseQueryString(request.UrlReferrer.Query);

            string serverName = queryString["server"];
            if (!(string.IsNullOrEmpty(serverName)))
            {
                SessionCache sessionCache = new SessionCache(Context.Session);

                string serverInfoKey = serverName + "_ServerInfo";

                // The entry is built once per server per session. Later calls return it whatever
                // isLFS they pass, until SetConfigurationInfo or SetSysmanagerCookie removes the
                // key.
                if (!sessionCache.HasItem(serverInfoKey))
                {
                    bool needSystemCheck = new SessionCache(Context.Session).GetProfileHelper().NeedSystemCheck;
                    ImpersonationContext win = null;
                    // The Windows context is only attempted when the profile asks for a system
                    // check. A failure is swallowed and the lookup then runs without
                    // impersonation.
                    if (needSystemCheck)
                    {
                        try
                        {
                            win = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    ServerInfo result;
                    try
                    {
                        // ServerHandler is built from the server name alone, without a repository
                        // login.
                        ServerHandler handler = new ServerHandler(serverName); //no login required
                        result = handler.GetServerInfo(isLFS, needSystemCheck);
                    }
                    finally
                    {
                        // The impersonation is disposed in the finally block, so it ends even when
                        // GetServerInfo throws.
                        if (null != win)
                        {
                            win.Dispose();
                        }
                    }

                    // The WMI check runs only for non-LFS servers. If it fails, null is returned
                    // and nothing is cached, so the next call tries the whole lookup again.
                    if (!isLFS)
                    {
                        try
                        {
                            result.IsSM = WindowsAuthentication.IsSMByWmi(serverName);
                        }
                        catch
                        {
                            return null;
                        }
                    }

                    // Passing the server name as the third argument lets TestClearCache's
                    // RemoveAll(ServerName) clear this entry together with the server's other
                    // cached items.
                    sessionCache.SetItem(serverInfoKey, result, serverName);
                }
                return (ServerInfo)sessionCache.GetItem(serverInfoKey);
            }

            // Reached only when the referrer carries no server parameter.
            return null;
            // invalid server name
        }
        /// <summary>
        /// Gets property values.
        /// </summary>
        /// <returns></returns>
        public PVs GetPropertyValues(HttpContext context)
        {
            SessionCache sessionCache = new SessionCache(context.Session);

            const string currentPropertiesKey = "CurrentProperties";
            // The PVs object is created on the first call in a session from the profile's UseHijri
            // and HelpLocation values.
            if (!(sessionCache.HasItem(currentPropertiesKey)))
            {
                PVs currentProperties = new PVs();
                ProfileHelper Profile = new SessionCache(context.Session).GetProfileHelper();
                currentProperties.useHijri = Profile.UseHijri;
                currentProperties.HL = Profile.HelpLocation;
                sessionCache.SetItem(currentPropertiesKey, currentProperties, null);
            }

            // Always returns the currentProperties from the Session value
            // so to support events sent via SignalR that don't operate with a user's session context.
            PVs pvs = (PVs)context.Session[currentPropertiesKey];
            // NT is recomputed on every call for the current function name "f" and written into
            // the object held in the session, so each response carries a fresh value.
            if (TestNeedTimeZone(context, context.Request["f"]))
            {
                pvs.NT = 1;
            }
            else
            {
                pvs.NT = 0;
            }
            return pvs;
        }
        /// <summary>
        /// gets the privileges of the currently logged in user
        /// </summary>
        /// <param name="priv">out paramter for the value of the privileges</param>
        /// <returns>whether the privileges are valid</returns>
        /// <remarks>
        /// valid if we are in the context of an authenticated server and repository
        /// </remarks>
        public bool GetTrusteePrivileges(HttpContext context, ref int priv)
        {
            // Returns true whenever the referrer names both a server and a repository, connected
            // or not. Returns false, and leaves priv untouched, when either name is missing.
            HttpRequest request = context.Request;
            NameValueCollection queryString = HttpUtility.ParseQueryString(request.UrlReferrer.Query);

            string serverName = queryString["server"];
            string repoName = queryString["repository"];

            if (!(string.IsNullOrEmpty(serverName)) && !(string.IsNullOrEmpty(repoName)))
            {
                SessionCache sessionCache = new SessionCache(context.Session);
                string privilegesKey = serverName + "_" + repoName + "_Priv";

                // Privileges are fetched from the connection once and cached under
                // server_repository_Priv. For example, server "s1" and repository "r1" give the
                // key "s1_r1_Priv".
                if (ConnectionCache.GetCurrent(context.Session).IsConnected(serverName, repoName))
                {
                    
                    if (!sessionCache.HasItem(privilegesKey))
                    {
                        IRepositoryConnection ric = ConnectionCache.GetCurrent(context.Session).GetConnection(serverName, repoName, context.Session);
                        priv = ric.RetrievePrivileges();
                        sessionCache.SetItem(privilegesKey, priv, serverName);
                    }
                    else
                    {
                        priv = (int)sessionCache.GetItem(privilegesKey);
                    }
                }
                else
                {
                    // When there is no connection, the cached value is dropped so that the next
                    // connected call fetches privileges afresh, and 0 is reported for now.
                    sessionCache.RemoveItem(privilegesKey);

                    priv = 0;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// gets the promptWindowsPassword property from the profile for a given server
        /// </summary>
        /// <returns>the enumeration for prompt windows password</returns>
        public PType GetPromptWindowsPassword(HttpContext context) {
        
            HttpRequest request = context.Request;
            NameValueCollection queryString = HttpUtility.ParseQueryString(request.UrlReferrer.Query);

            string serverName = queryString["server"];

            // With a server name, the value comes from that server's entry in the profile. Without
            // one, NOSET is returned.
            if (!(string.IsNullOrEmpty(serverName)))
            {
                return new SessionCache(context.Session).GetProfileHelper().GetServer(serverName).PromptWinPwd;
            }
            return PType.NOSET;
        }

        /// <summary>
        /// Clears cached session data.
        /// </summary>
        /// <param name="context">HTTP context</param>
        /// <param name="ServerName">Server whose cache is to be cleared.</param>
        /// <param name="RepositoryName">Repository whose cache is to be cleared.</param>
        /// <param name="function">The function determining what cache is to be cleared.</param>
        /// <returns>If cache is cleared.</returns>
        public bool TestClearCache(HttpContext context, string ServerName, string RepositoryName, string function)
        {
            SessionCache sessionCache = new SessionCache(context.Session);
            // Runs after the service method. A true result makes ProcessRequest rebuild the
            // repository list and server list cookies and reread AutoLoginChecked.
            switch (function)
            {
                case "DetachRepository":
                case "RegisterRepository":
                case "CreateRepository":
                case "AttachRepository":
                case "ChangeDBMSConnection":
                case "DeleteRepository":
                    // Functions that change the repositories on a server drop every cache entry
                    // stored under that server's name.
                    sessionCache.RemoveAll(ServerName);
                    break;
                case "SetAuthentication":
					// Authentication changes affect the cached privileges for this repository and
					// the remembered auto-login flag.
					sessionCache.RemoveItem(ServerName + "_" + RepositoryName + "_Priv");
					sessionCache.RemoveItem("AutoLoginChecked");
                    break;
                case "RegisterServer":
                case "UnregisterServer":
                    // Setting the timestamp to null directly in the session makes
                    // CreateServerListCookie treat the list as never fetched, so its 4-second
                    // throttle lets the next refresh through.
                    context.Session["Last_ServerListCall"] = null;
                    sessionCache.RemoveItem(ServerName + "_ServerStatus");
                    sessionCache.RemoveItem(ServerName + "_RepositoryList");
                    break;
                case "SetConfigurationInfo":
                case "SetSysmanagerCookie":
                    // Configuration changes make the cached ServerInfo stale, so it is rebuilt on
                    // the next GetServerInfo.
                    sessionCache.RemoveItem(ServerName + "_ServerInfo");
                    break;
                default:
                    // Unlisted functions leave the cache alone, and false tells the caller there
                    // is nothing to refresh.
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Clears cached session data prior to call.
        /// </summary>
        /// <param name="context">HTTP context</param>
        /// <param name="ServerName">Server whose cache is to be cleared.</param>
        /// <param name="RepositoryName">Repository whose cache is to be cleared.</param>
        /// <param name="function">The function determining what cache is to be cleared.</param>
        /// <returns>If cache is cleared.</returns>
        /// <remarks>
        /// This test was added as a last minute safeguard due to the complexity
        /// of the TestClearCache test.
        /// </remarks>
        public bool TestClearCachePre(HttpContext context, string ServerName, string RepositoryName, string function)
        {
            SessionCache sessionCache = new SessionCache(context.Session);
            // Runs before the service method, so that a stale ServerInfo is gone even if the call
            // throws. ProcessRequest ignores the return value.
            switch (function)
            {
                case "SetConfigurationInfo":
                case "SetSysmanagerCookie":
                    sessionCache.RemoveItem(ServerName + "_ServerInfo");
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// check to see if the client and server time zone needs to be set
        /// </summary>
        /// <returns></returns>
        public bool TestNeedTimeZone(HttpContext context, string function)
        {
            SessionCache sessionCache = new SessionCache(context.Session);
            const string timeZoneCheckKey = "TimeZoneCheck";
            // When CheckAndSetHasItemLock returns false and the profile has an empty TimeZone, the
            // answer is true at once, whatever the function is.
            if (!sessionCache.CheckAndSetHasItemLock(timeZoneCheckKey, "true", ""))
            {
                string TimeZone = new SessionCache(context.Session).GetProfileHelper().TimeZone;
                if (TimeZone == "")
                {
                    return true;
                }
            }
            switch (function)
            {
                case "SetConfigurationInfo":
                case "SetSysmanagerCookie":
                case "Login":
                    // check if the setting is in the format 00:00 (correctly populated)
                    string s = new SessionCache(context.Session).GetProfileHelper().TimeZone;
                    
                    // Only these three functions are checked for the format. For example, "05:30"
                    // contains a colon and yields true, while a value without one yields false.
                    return (s.IndexOf(":") != -1);
            }
            return false;
        }

        /// <summary>
        /// gets the features of the server
        /// </summary>
        /// <param name="context">HTTP context</param>
        /// <param name="stat">OUT LicF structure</param>
        /// <returns></returns>
        public bool GetServerFeatures(HttpContext context, ref LicF stat)
        {
            HttpRequest request = context.Request;
            NameValueCollection queryString = HttpUtility.ParseQueryString(request.UrlReferrer.Query);

            string ServerName = queryString["server"];
            if (!(string.IsNullOrEmpty(ServerName)))
            {
                // The features are cached per server under server_ServerStatus. RegisterServer and
                // UnregisterServer remove that entry, and so do the repository functions through
                // RemoveAll.
                ServerHandler sh = new ServerHandler(ServerName);
                SessionCache sessionCache = new SessionCache(context.Session);
                string serverStatusKey = ServerName + "_ServerStatus";
                if (!sessionCache.HasItem(serverStatusKey))
                {
                    sessionCache.SetItem(serverStatusKey, sh.GetServerFeatures(), ServerName);
                }
                stat = (LicF)sessionCache.GetItem(serverStatusKey);
                return true;
            }
            return false;
        }

        public bool GetHasSystemManagerPrivilege(HttpContext context)
        {
            HttpRequest request = context.Request;
            NameValueCollection queryString = HttpUtility.ParseQueryString(request.UrlReferrer.Query);

            string ServerName = queryString["server"];
            if (!(string.IsNullOrEmpty(ServerName)))
            {
                // Unlike GetServerInfo, a failure to get the Windows context is not caught here
                // and reaches the caller.
                ImpersonationContext imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(context);
                bool result;
                try
                {
                    ServerHandler sh = new ServerHandler(ServerName);
                    result = sh.GetHasSystemManagerPrivilege();
                }
                finally
                {
                    if (null != context && null != imp)
                    {
                        imp.Dispose();
                    }
                }
                return result;
            }
            return false;
        }

        #endregion

        #region create cookie stuff

        public void SetCookie(HttpContext context, string name, object o)
        {
            JavaScriptSerializer mySerializer = new JavaScriptSerializer();
            HttpResponse response = context.Response;
            // Serializes the object to JSON. An existing cookie with this name in the response
            // gets its value replaced, and otherwise a new cookie is appended.
            if (response.Cookies[name] == null)
            {
                response.AppendCookie(new HttpCookie(name, mySerializer.Serialize(o)));
            }
            else {
                response.Cookies[name].Value = mySerializer.Serialize(o);
            }
        }

        /// <summary>
        /// creates the RepositoryList cookie
        /// </summary>
        /// <remarks>caches list of repositories for a given server</remarks>
        public void CreateRepositoryListCookie(HttpContext context)
        {
            // Any failure, such as a missing referrer or an unreachable server, is swallowed, and
            // no RL cookie is written for this response.
            try
            {
                HttpRequest request = context.Request;
                NameValueCollection queryString = HttpUtility.ParseQueryString(request.UrlReferrer.Query);

                string serverName = queryString["server"];
                if (!string.IsNullOrEmpty(serverName))
                {
                    RepositoryListCookie RepLstCookie = new RepositoryListCookie();
                    SessionCache sessionCache = new SessionCache(context.Session);
                    if (!(sessionCache.HasItem(serverName + "_RepositoryList")))
                    {
                        ServerHandler sh = new ServerHandler(serverName);
                        string[] repos = sh.GetAllRepositories();

                        // Repository names are stored already URL-encoded, so the cookie carries
                        // the encoded names and reads from the cache need no further encoding.
                        sessionCache.SetItem(serverName + "_RepositoryList", repos.Select((r) => { return HttpUtility.UrlEncode(r); }).ToArray(), serverName);
                    }
                    RepLstCookie.RepositoryList = (string[])sessionCache.GetItem(serverName + "_RepositoryList");
                    RepLstCookie.Server = HttpUtility.UrlEncode(serverName);
                    // Writes the RL cookie with the server name and its repository list, both
                    // URL-encoded.
                    SetCookie(context, "RL", RepLstCookie);
                }
            }
            catch (Exception)
            {
                //couldn't get to the http request for some reason
            }
        }

        public void CreateServerListCookie(HttpContext context)
        {
            lock (m_lockObject)
            {
                string key = "Last_ServerListCall";
                DateTime LastLookup;

                SessionCache sessionCache = new SessionCache(context.Session);
                // With no stored time, the last lookup is treated as 8 seconds ago, which is past
                // the 4-second window, so the first call always fetches.
                if (sessionCache.HasItem(key) && sessionCache.GetItem(key) != null)
                    LastLookup = (DateTime)sessionCache.GetItem(key);
                else
                    LastLookup = DateTime.Now.AddSeconds(-8);

                // Limits server list refreshes to one per 4 seconds per session. For example, a
                // lookup at 10:00:00 followed by a call at 10:00:03 writes no SL cookie, while a
                // call at 10:00:05 refreshes it.
                if (LastLookup.AddSeconds(4) < DateTime.Now)
                {
                    ServerListCookie ServerLstCookie = new ServerListCookie();
                    ServerLstCookie.ServerList = new WebAdminCommon(context).GetServers();
                    SetCookie(context, "SL", ServerLstCookie);
                    sessionCache.SetItem(key, DateTime.Now, null);
                }
            }
        }
        
        public void CreateTimezoneCookie(HttpContext context)
        {
            string timeZone = new SessionCache(context.Session).GetProfileHelper().TimeZone;
            // An empty profile value falls back to "en-US", which has no colon and is sent
            // unchanged.
            if (string.IsNullOrEmpty(timeZone)) { timeZone = "en-US"; }
            string TimeZone = timeZone;
            int splIndex = TimeZone.IndexOf(":");
            // Only the text after the first colon is kept when the colon is not the first
            // character. For example, "abc:def" gives "def", while ":def" is sent whole.
            if (splIndex > 0)
            {
                TimeZone = timeZone.Substring(splIndex + 1);
            }
            SetCookie(context, "TZ", TimeZone);
        }

        #endregion

        #region other stuff

        public string GetUserName(
            HttpContext context,
            System.Type QRS,
            object theAct)
        {
            HttpRequest request = context.Request;
            /* Only relied on for repostitory login */
            NameValueCollection queryString = HttpUtility.ParseQueryString(request.UrlReferrer.Query);
            // Tries the user of the referring page's server and repository first.
            string result = AdminPage.GetCurrentUserName(context.Session, request, queryString["server"], queryString["repository"]);
            if (result == "")
            {
                // An empty name leads to a second lookup only when "s" is ServerSettingService,
                // compared without regard to case. That lookup reads the service instance's
                // ServerName property through reflection.
                if (request.Cookies["CI"] == null
                    || (request["s"].ToUpper() == "ServerSettingService".ToUpper())
                    || (request["s"].ToUpper() == "ServerStatService".ToUpper()))
                {
                    if (request["s"].ToUpper() == "ServerSettingService".ToUpper())
                    {
                        result = AdminPage.GetCurrentUserName(context.Session, request, QRS.GetProperty("ServerName")
                                                                                     .GetValue(theAct, null).ToString(), queryString["repository"]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// gets the system manager name
        /// </summary>
        /// <returns>system manager name</returns>
        public static string GetSystemManagerName(HttpContext context)
        {
            // The cookie name is spelled "SysmangerName". An absent cookie yields an empty string.
            HttpCookie cSM = context.Request.Cookies.Get("SysmangerName");
            if (cSM != null)
            {
                return (cSM.Value);
            }
            return "";
        }
        /// <summary>
        /// determines if the client is logged into the repository or not as the current user
        /// </summary>
        /// <returns>whether or not the client is logged on or not</returns>
        public bool IsLoggedIn(HttpContext context)
        {
            bool bResult = false;

            HttpRequest request = context.Request;
            NameValueCollection queryString = HttpUtility.ParseQueryString(request.UrlReferrer.Query);

            string serverName = queryString["server"];
            string repoName = queryString["repository"];

            if (!(string.IsNullOrEmpty(serverName)) && !(string.IsNullOrEmpty(repoName)))
            {
                try
                {
                    // A login is assumed when CheckLogin returns without throwing. Any exception
                    // counts as not logged in.
                    Navigation nav = new Navigation();
                    nav.CheckLogin(serverName, repoName);
                    bResult = true;
                }
                catch (Exception)
                {
                }
            }

            return bResult;
        }

        private void ChangeCurrentDateFormat(System.Web.SessionState.HttpSessionState Session, string LFServer, string LFRepo, string dataFormat, string timeFormat)
        {
            if (!string.IsNullOrEmpty(LFServer) && !string.IsNullOrEmpty(LFRepo))
            {
                try
                {

                    // Applies the date and time formats from the "d" and "t" parameters to the
                    // cached connection without logging in. Any failure is ignored, so the call
                    // goes on with the old formats.
                    RepositoryConnection currrep = ConnectionCache.GetCurrent(Session).GetConnectionWithoutLogin(LFServer, LFRepo);
                    currrep.ChangeDateFormat(dataFormat, timeFormat);

                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// gets the language from the browser based on the user language
        /// </summary>
        /// <returns>language name</returns>
        public static string getUserLanguages(HttpRequest request, string defaultLang)
        {
            string language = "";

            try
            {
                // Only the browser's first preferred language is used, turned into a specific
                // culture name in lower case. For example, "de" gives "de-de".
                if (request.UserLanguages.Length > 0)
                {
                    language = CultureInfo.CreateSpecificCulture(request.UserLanguages[0]).Name.ToLower();
                }
                else
                {
                    language = defaultLang.ToLower();
                }
            }
            catch (Exception)
            {
                // An unknown culture name, or a null UserLanguages, falls back to the default in
                // lower case.
                language = defaultLang.ToLower();
            }
            return language;

        }
        // This function should be called to see if the function that was
        // called with HTTP GET was a bad idea
        /// <summary>
        /// Determines whether the function must not be called with HTTP GET.
        /// </summary>
        /// <param name="func">name of the called function</param>
        /// <returns>whether the function requires HTTP POST</returns>
        public bool InvalidGetFunction(string func)
        {
            //These functions must use HTTP Post to send the parameters of the call
            switch (func)
            {
                // ProcessRequest throws WebAdminRequiresPOST when any of these names arrives by
                // GET.
                case "SetSysmanagerCookie":
                case "Login":
                case "ChangePassword":
                case "GetAllSQLDatabases":
                case "ConnectToDBServer":
                case "AutoConnect":
                case "EncryptVolume":
                case "LockVolume":
                case "SetAuthentication":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Escapes and URL-encodes a value for storage in a cookie.
        /// </summary>
        /// <param name="text">value to escape</param>
        /// <returns>escaped value</returns>
        public string CookieFix(string text)
        {
            // The backslash, colon, space and quote escapes are applied first, and the whole
            // string is then URL-encoded, so the inserted percent signs are encoded again. For
            // example, "::1" becomes "%3A%3A1" and then "%253A%253A1".
            return HttpUtility.UrlEncode(text.Replace("\\", "\\\\").Replace(":", "%3A").Replace(" ", "%20").Replace("\"", @"\"""));
        }
        #endregion

        /// <summary>
        /// Processes requests for the QuickRetrieval services.
        /// </summary>
        /// <param name="context">Current request context.</param>
        /// <seealso cref="IHttpHandler.ProcessRequest(HttpContext)" />
        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;

            // Checked before the try block, so an invalid verb, like an unknown service below,
            // goes to ASP.NET rather than to the JSON error path, and no CI cookie is set.
            if (request.RequestType != "GET" && request.RequestType != "POST")
            {
                throw new WebAdminException(Resources.STR_INVALID_REQUEST_TYPE);
            }
            // The service class comes from "s". Since no assembly name is given, Type.GetType
            // searches only the executing assembly and mscorlib.
            string ResponseStringFunctionName = "WebAdmin.QuickRetrieval." + request["s"];

            NameValueCollection queryString = HttpUtility.ParseQueryString(request.UrlReferrer.Query);

            string ServerName = queryString["server"];
            string RepositoryName = queryString["repository"];

            // Date formats are applied before the service runs, so any dates it formats use them.
            ChangeCurrentDateFormat(context.Session, ServerName, RepositoryName, request["d"], request["t"]);

            // get the type of web method call
            Type QuickRetrieval = Type.GetType(ResponseStringFunctionName);
            if (null == QuickRetrieval)
            {
                throw new WebAdminException(Resources.STR_CANNOT_FIND_SERVICE_METHOD);
            }
            // The culture for formatting and the UI culture both come from the profile language.
            string Language = new SessionCache(context.Session).GetProfileHelper().Language;
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(Language);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Language);
            //instantiate the class
            var theAct = Activator.CreateInstance(QuickRetrieval);
            // The method name comes from "f". The class needs a public parameterless constructor
            // and a public settable Context property, because both are used through reflection.
            MethodInfo rtMthd = QuickRetrieval.GetMethod(request["f"]);
            //set its HTTPContext
            QuickRetrieval.GetProperty("Context").SetValue(theAct, context, null);

            // get the list of parameters it takes
            // deserialize the parameters
            ParameterInfo[] theParameters = rtMthd.GetParameters();
            // One slot per parameter of the method. The values are filled in from the request
            // fields P1, P2, ... in order below.
            object[] theVals = new object[theParameters.Length];

            // This serializer, which uses ManualResolver and the configured length limit, handles
            // arguments, the result and the error body. The plain serializer on the next lines
            // only reads the CI cookie.
            JavaScriptSerializer ser = new JavaScriptSerializer(new ManualResolver());

            // The web.config lookup runs only while the static field is still 0.
            if (MaxJSONSize == 0)
            {
                var config = WebConfigurationManager.OpenWebConfiguration("~/web.config");
                var section = (ScriptingJsonSerializationSection)config.GetSection("system.web.extensions/scripting/webServices/jsonSerialization");
                if (section != null)
                {
                    MaxJSONSize = section.MaxJsonLength;
                }
                else
                {
                    MaxJSONSize = Int32.MaxValue;
                }

            }

            ser.MaxJsonLength = MaxJSONSize;

            JavaScriptSerializer Serializer = new JavaScriptSerializer();
            // create the general cookie for the responses
            GeneralCookie ThisCookie = null != request.Cookies["CI"] && !string.IsNullOrEmpty(request.Cookies["CI"].Value) 
                ? Serializer.Deserialize<GeneralCookie>(request.Cookies["CI"].Value) 
                : new GeneralCookie();
            ImpersonationContext win = null;
            try
            {
                // GET is refused for functions that must receive their parameters by POST. The
                // refusal goes through the catch below like any other error.
                if (request.RequestType == "GET" && InvalidGetFunction(request["f"]))
                {
                    throw new WebAdminRequiresPOST();
                }
                // get windows authentication if possible
                bool needSystemCheck = new SessionCache(context.Session).GetProfileHelper().NeedSystemCheck;
                if (needSystemCheck)
                {
                    try
                    {
                        win = WindowsAuthentication.GetWindowsContextFromSerializedConnection(context);
                    }
                    catch (Exception)
                    {
                    }
                }
                // A missing or non-numeric "p" makes int.Parse throw, and the request ends on the
                // error path. The repository list and server features are only sent for window 0.
                bool isNewWindow = (int.Parse(request["p"]) == 0); //window ID 0 is always main window. Other IDs generated with Guids
                if (isNewWindow)
                {
                    CreateRepositoryListCookie(context);
                }
                CreateServerListCookie(context);
                // return server features if they exist
                LicF featureStats = new LicF();
                if (isNewWindow && GetServerFeatures(context, ref featureStats))
                {
                    ThisCookie.SF = featureStats;
                }

                // return privileges if they exist
                int Privilege = 0;
                // get the current repository name
                ThisCookie.Priv = null;
                // Priv and R are cleared before the call, so an error response never carries
                // values from an earlier request's cookie.
                ThisCookie.R = "";
                ThisCookie.PWP = GetPromptWindowsPassword(context);
                ThisCookie.AL = GetAutoLoginChecked(context);
                ThisCookie.LIP = CookieFix(request.UserHostAddress);

                ReturnData ToSend = new ReturnData();
                try
                {
                    for (int i = 0; i < theVals.Length; i++)
                    {
                        // A missing Pn is deserialized from an empty string. Any deserialization
                        // failure is rethrown as an invalid argument error with the original as
                        // inner exception.
                        theVals[i] = ser.Deserialize (request["P" + (i + 1).ToString()] ?? "", theParameters[i].ParameterType);
                    }
                }
                catch (Exception e)
                {
                    throw new WebAdminException(Resources.STR_ARGUMENT_INVALID, e);
                }
                // MethodInfo.Invoke wraps exceptions thrown by the service method in a
                // TargetInvocationException, which is why the catch below looks at InnerException.
                TestClearCachePre(context, ServerName, RepositoryName, request["f"]);
                // executing the function
                ToSend.RD = rtMthd.Invoke(theAct, theVals);
                ThisCookie.NC = GetNeedSystemCheck(context);

                
                // output the json to the client messagebox
                response.ContentType = "application/json; charset=utf-8";

                // Record column properties in cookies
                ProfileHelper profile = new SessionCache(context.Session).GetProfileHelper();
                // CC is 1 when the profile has either visible or hidden column settings stored.
                ThisCookie.CC = ((profile.Columns != "") || (profile.HiddenColumns != "")) ? 1 : 0;

                // Login state, privileges and server info are gathered after the call, so they
                // reflect a login or logout the function just performed.
                ThisCookie.R = IsLoggedIn(context) ? HttpUtility.UrlEncode(RepositoryName) : "";
                if (GetTrusteePrivileges(context, ref Privilege))
                {
                    ThisCookie.Priv = Privilege;
                }
                else
                {
                    ThisCookie.Priv = null;
                }

                ThisCookie.SI = GetServerInfo(context, isNewWindow);
                if (null != ThisCookie.SI)
                {
                    // Only the host part is URL-encoded and the port is kept as it is. For
                    // example, "my server:8080" becomes "my+server:8080", and a name without a
                    // colon is encoded whole.
                    string[] ServerName_Port = ThisCookie.SI.Name.Split(new[] { ':' });
                    if (ServerName_Port.Length > 1)
                    {
                        ThisCookie.SI.Name = HttpUtility.UrlEncode(ServerName_Port[0]) + ":" + ServerName_Port[1];
                    }
                    else
                    {
                        ThisCookie.SI.Name = HttpUtility.UrlEncode(ThisCookie.SI.Name);
                    }
                }
                ToSend.GD.PV = GetPropertyValues(context);

                // The result is serialized before UN, SM and T are set, since those three go only
                // into the cookie.
                string SerializedToSend = ser.Serialize (ToSend);

                ThisCookie.UN = CookieFix(GetUserName(context, QuickRetrieval, theAct));
                ThisCookie.SM = CookieFix(GetSystemManagerName(context));
                ThisCookie.T = GetToolbarType(context);
                
                response.Output.Write(SerializedToSend);
                // Response.Expires is measured in minutes, so this is one year.
                response.Expires = 60 * 24 * 365; // 525600 minutes in a year
                // Bodies of more than 1000 characters are compressed when the client accepts it.
                // Deflate wins when both are offered, so "gzip, deflate" gives deflate, and "*"
                // also gives deflate.
                if (SerializedToSend.Length > 1000)
                {
                    string aeh = request.Headers["Accept-Encoding"] ?? "";
                    Stream responseStream = response.Filter;
                    if (aeh.Contains("deflate") || aeh == "*")
                    {
                        response.Filter = new DeflateStream(responseStream,
                                                CompressionMode.Compress);
                        response.AppendHeader("Content-Encoding", "deflate");
                    }
                    else if (aeh.Contains("gzip"))
                    {
                        response.Filter = new GZipStream(responseStream,
                                                CompressionMode.Compress);
                        response.AppendHeader("Content-Encoding", "gzip");
                    }
                }

                // Clear server and repository list after user actions
                if (TestClearCache(context, ServerName, RepositoryName, request["f"]))
                {
                    //gets the cached data up to date
                    CreateRepositoryListCookie(context);
                    CreateServerListCookie(context);
                    ThisCookie.AL = GetAutoLoginChecked(context);
                }
                // The impersonation is disposed at the end of each branch, the normal one and the
                // error one.
                if (null != win)
                {
                    win.Dispose();
                }
            }
            catch (Exception exception)
            {
                // Taking InnerException unwraps the TargetInvocationException from Invoke. Errors
                // thrown directly inside the try have no inner exception and are reported as they
                // are.
                Exception ex = exception.InnerException;
                if (ex is WebAdminException || ex != null)
                {
                    //bad exception, unacceptable errors
                    Logger.LogException(exception.InnerException);
                }
                // A NoCredentialsException from the service clears the user name that the CI
                // cookie carries back to the client.
                if (ex != null && ex.GetType() == typeof(NoCredentialsException))
                {
                    ThisCookie.UN = "";
                }
                // Reports the inner exception when there is one, and otherwise the caught
                // exception. The key "ExeptionType" is spelled this way.
                Dictionary<string, string> ExceptionInfo = new Dictionary<string, string>();
                if (ex != null)
                {
                    ExceptionInfo["Message"] = ex.Message;
                    ExceptionInfo["StackTrace"] = ex.StackTrace;
                    ExceptionInfo["ExeptionType"] = ex.GetType().ToString();
                }
                else
                {
                    ExceptionInfo["Message"] = exception.Message;
                    ExceptionInfo["StackTrace"] = exception.StackTrace;
                    ExceptionInfo["ExeptionType"] = exception.GetType().ToString();
                }
                response.ContentType = "application/json; charset=utf-8";
                // The jsonerror header and status 500 mark the body as an error object rather than
                // a result.
                response.AddHeader("jsonerror", "true");
                response.Output.Write(ser.Serialize (ExceptionInfo));
                response.StatusCode = 500;
                if (null != win)
                {
                    win.Dispose();
                }
            }

            // always save the cookie 
            SetCookie(context, "CI", ThisCookie);
            // client controls time zone stuff
            CreateTimezoneCookie(context);
            // Ends the response, after the CI and time zone cookies have been set on both the
            // normal path and the error path.
            response.End();
        }
        /// <summary>
        /// get the toolbar type for the toolbar.ascx
        /// </summary>
        /// <returns>toolbar type</returns>
        public TType GetToolbarType(HttpContext context)
        {
            SessionCache sessionCache = new SessionCache(context.Session);
            const string toolbarTypeKey = "ToolbarType";
            if (!(sessionCache.HasItem(toolbarTypeKey)))
            {
                ProfileHelper Profile = new SessionCache(context.Session).GetProfileHelper();
                sessionCache.SetItem(toolbarTypeKey, Profile.ToolbarType, null);
            }
            // Read once per session from the profile. No branch in TestClearCache removes this
            // key.
            return (TType)sessionCache.GetItem(toolbarTypeKey);
        }
    }
}
