/*
 * Gathers repository and server administration for the web layer. Calls that act on a server as a
 * whole go through RepAccessInterface.ServerHandler while a Windows impersonation context from the
 * request is held. These include listing servers and databases, and creating, attaching, detaching
 * and re-pointing repositories. Most per-repository reads and settings go through the session's
 * ConnectionCache without impersonation. Changes to which servers and repositories the user sees
 * are written to the profile reached through SessionCache. Detach and delete also drop the
 * server's "_Status" entry from the application cache. RegisterServer validates the name and runs
 * the handler's server, IsLisenceValid, version and duplicate checks before it writes to the
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using WebAdminShared;
using WebAdminShared.DataObjects;
using WebAdmin;
using WebAdminShared.Interfaces;
using LfAuthenticationLib;
using WebAdminUtil;
using Obnevio.RepositoryAccess;

namespace WebAdmin.QuickRetrieval
{
    public class RepositoryManipulate : QuickRetrievalType
    {
        public RepositoryManipulate()
        {
        }

        public RepositoryManipulate(HttpContext c)
        {
            Context = c;
        }

        /// <summary>
        /// Each of these three getters resolves the cached connection for the server and repository
        /// again. As a result, GetRepositoryStats looks the connection up three times in one call.
        /// </summary>
        IRepositoryInfo GetRepositoryInfoHandler(string serverName, string repoName)
        {
            IRepositoryConnection connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
            return connection.RepositoryInfo();
        }

        IVolume GetVolumeHandler(string server, string repoName)
        {
            IRepositoryConnection connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(server, repoName, Context.Session);
            return connection.Volume();
        }

        ISession GetSessionHandler(string serverName, string repoName)
        {
            IRepositoryConnection connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
            return connection.RepositorySession();
        }

        #region Manipulate Repository
        /// <summary>
        /// Get repository context
        /// </summary>
        public RepositoryContext GetWebAdminRepositoryContext(string serverName, string repoName)
        {
            // Impersonation covers both the repository-info call and the IsSM lookup.
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            RepositoryContext ret;
            try
            {
                ret = GetRepositoryInfoHandler(serverName, repoName).GetWebAdminRepositoryContext();

                // IsSM is computed from the server name alone and overwrites whatever the returned
                // context held.
                ret.IsSM = WebAdminUtil.WebNetUtil.IsSM(serverName);
            }
            finally
            {
                if (context != null) context.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Detach repository from server
        /// </summary>
        public void DetachRepository(string serverName, string repoName, bool removeNamedUser)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);

            try
            {
            // When removeNamedUser is set, the server's named-user database is scanned before the
            // repository is detached. Entries whose repository name matches repoName, ignoring
            // case, are unregistered.
            if (removeNamedUser)
            {
                Server server = WebNetUtil.GetServer(serverName);
                Obnevio.RepositoryAccess.Admin.ObnevioNamedUserDatabase namedUserDB = new Obnevio.RepositoryAccess.Admin.ObnevioNamedUserDatabase(server);
                Obnevio.RepositoryAccess.Admin.ObnevioNamedUserCollection namedUserCol = namedUserDB.GetObnevioNamedUserCollection();
                for (int i = 0; i != namedUserCol.Count(); ++i)
                {
                    Obnevio.RepositoryAccess.Admin.ObnevioNamedUser user = namedUserCol[i];
                    if (user.RepositoryName.Equals(repoName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        namedUserDB.UnregisterObnevioNamedUser(namedUserCol[i].Name, namedUserCol[i].RepositoryName);
                        --i;
                    }
                }
            }
            // The server-side detach runs before the profile update, so if it throws, the
            // repository stays registered in the user's profile.
            new RepAccessInterface.ServerHandler(serverName).DetachRepository(repoName);
            new SessionCache(Context.Session).GetProfileHelper().UnRegisterRepositories(serverName, new string[] { repoName });

            // The key is the server name plus "_Status", for example "SRV1_Status". Removing it
            // means the next lookup under that key finds nothing.
            string key = serverName + "_Status";
            Context.Cache.Remove(key);
            Context.Response.CacheControl = "no-cache";
            Context.Response.AddHeader("Pragma", "no-cache");
            Context.Response.Expires = -1;
            Context.Response.Buffer = true;
            }
            finally
            {
                if (context != null) context.Dispose();
            }
        }

        /// <summary>
        /// Delete repository
        /// </summary>
        public void DeleteRepository(string serverName, string repoName)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            try
            {
                // Unlike detach, delete goes through the repository's own cached connection and
                // leaves the user's profile registration untouched. Only the server's status cache
                // entry is cleared.
                GetRepositoryInfoHandler(serverName, repoName).DeleteRepository();

                string key = serverName + "_Status";
                Context.Cache.Remove(key);
            }
            finally
            {
                if (context != null) context.Dispose();
            }
        }

        /// <summary>
        /// Get repository stats
        /// </summary>
        public RepositoryStats GetRepositoryStats(string serverName, string repoName)
        {
            // No impersonation is taken here, and all three handler calls go through the session
            // connection.
            RepositoryStats stats = GetRepositoryInfoHandler(serverName, repoName).GetRepositoryInfo();

            ISession session = GetSessionHandler(serverName, repoName);
            // The placeholder starts with the privilege flag set to true. If the user may manage
            // sessions, the whole object is replaced by the server's counts, so the flag then
            // comes from that result. Otherwise the placeholder stays, without counts, and the
            // flag is set to false.
            stats.SessionInfo = new SessionCounts();
            stats.SessionInfo.HasManageSessionPrivilege = true;

            if (session.HasManageSesssionPrivilege())
            {
                stats.SessionInfo = session.GetSessionCounts();
            }
            else
            {
                stats.SessionInfo.HasManageSessionPrivilege = false;
            }

            // Volume counts are added whatever the session privilege turned out to be.
            stats.VolumesInfo = GetVolumeHandler(serverName, repoName).GetVolCounts();

            return stats;
        }

        /// <summary>
        /// Get volume stats
        /// </summary>
        public WebVolume[] GetReposVolStats(string serverName, string repoName)
        {
            return GetVolumeHandler(serverName, repoName).GetVolumes();
        }

        /// <summary>
        /// Set repository lock
        /// </summary>
        public bool SetReposLock(string serverName, string repoName)
        {
            return GetRepositoryInfoHandler(serverName, repoName).SetReposLock();
        }

        /// <summary>
        /// Get all LF servers
        /// </summary>
        public string[] GetAllLFServers()
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            string[] ret;
            // A ServerHandler built without a server name is used for the LF server list, the SQL
            // server list, the SQL database list and ChangeDBMSConnection.
            try { ret = new RepAccessInterface.ServerHandler().GetAllLFServers(); }
            finally { if (context != null) context.Dispose(); }
            return ret;
        }

        /// <summary>
        /// Get all SQL servers
        /// </summary>
        public string[] GetAllSQLServers()
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            string[] ret;
            try { ret = new RepAccessInterface.ServerHandler().GetAllSQLServers(); }
            finally { if (context != null) context.Dispose(); }
            return ret;
        }

        /// <summary>
        /// Get all SQL databases
        /// </summary>
        public string[] GetAllSQLDatabases(string server, string user, string password)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            string[] ret;
            // The SQL credentials are passed straight to the handler and are not stored by this
            // class.
            try { ret = new RepAccessInterface.ServerHandler().GetAllSQLDatabases(server, user, password); }
            finally { if (context != null) context.Dispose(); }
            return ret;
        }

        /// <summary>
        /// create a new repository
        /// </summary>
        public string[] CreateRepository(WebRepository repository)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            string[] ret;
            try
            {
                // The new repository is registered in the profile only after the server call
                // succeeds, and both steps run under impersonation.
                ret = new RepAccessInterface.ServerHandler(repository.ServerName).CreateRepository(repository);
                new SessionCache(Context.Session).GetProfileHelper().RegisterRepositories(repository.ServerName, new string[1] { repository.Name });
            }
            finally
            {
                if (context != null) context.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// attach a new repository
        /// </summary>
        public string[] AttachRepository(WebRepository repository)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            string[] ret;
            try { ret = new RepAccessInterface.ServerHandler(repository.ServerName).AttachRepository(repository); }
            finally { if (context != null) context.Dispose(); }

            // Attach registers the repository after the impersonation context has been disposed.
            // If the attach throws, registration is skipped.
            new SessionCache(Context.Session).GetProfileHelper().RegisterRepositories(repository.ServerName, new string[1] { repository.Name });

            return ret;
        }

        /// <summary>
        /// change connection to dbms
        /// </summary>
        public int ChangeDBMSConnection(WebRepository repository, bool forceUnMount, bool verify)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            int ret;
            try { ret = new RepAccessInterface.ServerHandler().ChangeDBMSConnection(repository, forceUnMount, verify); }
            finally { if (context != null) context.Dispose(); }
            return ret;
        }
        #endregion

        #region server/repository connection
        public bool IsConnected(string serverName, string repoName)
        {
            // The answer comes from the session's ConnectionCache for that server and repository.
            return (ConnectionCache.GetCurrent(Context.Session).IsConnected(serverName, repoName));
        }

        /// <summary>
        /// check that a server name holds only allowed characters
        /// </summary>
        private static bool IsValidServerName(string s)
        {
            // Accepts letters and digits, including non-ASCII ones, plus the characters - . : [
            // and ]. This covers host names, ports and bracketed IPv6 addresses. For example,
            // "srv-01.corp:80" passes while "srv_01" fails at the underscore. An empty string
            // passes because the loop never runs, and null throws when enumerated.
            foreach (char c in s)
            {
                if (!Char.IsLetterOrDigit(c) && (c != '-') && (c != '.') && (c != ':') && (c != '[') && (c != ']'))
                    return false;
            }
            return true;
        }

        public RegisterServerReturnValue RegisterServer(string serverName, bool useSSL)
        {
	        if (!IsValidServerName(serverName))
            {
                // The check runs before lower-casing and the localhost replacement, so it sees the
                // caller's raw input.
                throw new ArgumentException();
            }
            // The name is lower-cased first so that any casing of localhost is matched. For
            // example, "LOCALHOST:8080" becomes the client's UserHostAddress followed by ":8080".
            // This normalized name is the one that is checked, stored and returned.
            serverName = serverName.ToLower().Replace("localhost", HttpContext.Current.Request.UserHostAddress);

	        RepAccessInterface.ServerHandler handler = new RepAccessInterface.ServerHandler(serverName);

	        ImpersonationContext context = null;
            try
            {
                context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            }
            catch (Exception) { }//if we can't get the context, ignore for now and try without it. will fail later and throw user-friendly exception
	        // The checks run in order: server validity, then IsLisenceValid, then version. The
	        // first failure throws a WebAdminException carrying a resource message, and nothing is
	        // written to the profile.
	        if (!handler.IsServerValid())
	        {
		        throw new WebAdminException(WebAdminResources.Properties.Resources.STR_INVALID_SERVER);
	        }

	        if (!handler.IsLisenceValid())
	        {
                throw new WebAdminException(WebAdminResources.Properties.Resources.STR_ONLY_SUPPORT_AVANTE_RIO);
	        }

	        // The reported version must be at least 910, so 909 is rejected and 910 passes.
	        if (handler.GetServerVersion() < 910)
	        {
		        throw new WebAdminException(WebAdminResources.Properties.Resources.STR_SERVER_NOT_SUPPORTED);
	        }
	
	        // The normalized name is compared against the profile's server names with exact,
	        // case-sensitive equality.
	        if (new SessionCache(Context.Session).GetProfileHelper().ServerList.Select(s=>s.ServerName).ToArray().Contains(serverName))
	        {
		        throw new WebAdminException(WebAdminResources.Properties.Resources.STR_SERVER_ALREADY_REGISTERED);
	        }
	
	        // All repositories the server reports are fetched first. The server and every one of
	        // those repositories are then registered in the profile together.
	        string[] repos = handler.GetAllRepositories();

	        ProfileHelper profileHelper = new SessionCache(Context.Session).GetProfileHelper();
	        profileHelper.RegisterServer(handler, useSSL);
	        profileHelper.RegisterRepositories(handler.ServerName, repos);

            bool isSM = WebAdminUtil.WebNetUtil.IsSM(serverName);

	        if (context != null) context.Dispose();

	        // HasAdministratorAccess carries the IsSM result for the normalized server name.
	        return new RegisterServerReturnValue
	        {
		        HasAdministratorAccess = isSM,
                ServerName = serverName
	        };
        }

        //unregister sds server
        public void UnregisterServer(string serverName)
        {
            ProfileHelper profileHelper = new SessionCache(Context.Session).GetProfileHelper();
            // Only the profile is changed here; no server handler is created.
            profileHelper.UnregisterServer(serverName);
        }

        /// <summary>
        /// register one repository of a server in the user's profile
        /// </summary>
        public void RegisterRepository(string serverName, string repoName)
        {
            // Wraps the single name in a one-element array to reuse the batch registration used by
            // create, attach and server registration.
            new SessionCache(Context.Session).GetProfileHelper().RegisterRepositories(serverName, new string[] { repoName });
        }

        /// <summary>
        /// set authentication of repository
        /// </summary>
        public void SetAuthentication(string serverName, string reposName, Authentication auth, bool saveInfo)
        {
            //save the info
            ProfileHelper profileHelper = new SessionCache(Context.Session).GetProfileHelper();
            // An existing profile entry is updated in place. When none exists, a new one is
            // created and filled, so this method both adds and edits.
            RegisteredRepository repos = profileHelper.GetRepository(serverName, reposName);
            if (repos == null)
            {
                repos = new RegisteredRepository();
            }

            repos.ServerName = serverName;
            repos.RepositoryName = reposName;
            repos.AutoLogin = saveInfo;
            repos.AuthType = auth.AuthType;
            repos.Password = auth.Password;
            // Obnevio authentication keeps the supplied user name. Every other type records the
            // current request's LogonUserIdentity name and ignores auth.UserName.
            repos.UserName = auth.AuthType == AuthType.Obnevio ? auth.UserName : Context.Request.LogonUserIdentity.Name;

            // For Windows authentication, the server's PromptWinPwd becomes TRUE when the password
            // is null or empty and FALSE otherwise.
            if (auth.AuthType == AuthType.Windows)
                profileHelper.GetServer(serverName).PromptWinPwd = String.IsNullOrEmpty(auth.Password) ? PType.TRUE : PType.FALSE;

            // AutoLoginChecked is a profile-wide flag and takes the latest saveInfo. Save is
            // called once, after every change above.
            profileHelper.AutoLoginChecked = saveInfo;
            profileHelper.SetRepository(repos);
            profileHelper.Save();
        }

        public RegisteredServer[] GetRegisteredServers()
        {
            return new SessionCache(Context.Session).GetProfileHelper().ServerList;
        }

        public RegisteredRepository GetRepository(string server, string repos)
        {
            return new SessionCache(Context.Session).GetProfileHelper().GetRepository(server, repos);
        }
        #endregion

        #region
        /// <summary>
        /// Get repository option in wep net
        /// </summary>
        IRepositoryOption GetRepositoryOption(string serverName, string repoName)
        {
            // These option methods match those in RepositoryOptionService and reach
            // IRepositoryOption the same way, through the session connection.
            IRepositoryConnection connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
            return connection.RepositoryOption();
        }

        /// <summary>
        /// Does logged in user have administration privilege
        /// </summary>
        public bool HasConfigureSettingsPrivileges(string serverName, string repoName)
        {
            return GetRepositoryOption(serverName, repoName).HasConfigureSettingsPrivileges();
        }
        /// <summary>
        /// load database information
        /// </summary>
        public WebDatabaseInfo LoadDatabaseInfo(string serverName, string repoName)
        {
            return GetRepositoryOption(serverName, repoName).LoadDatabaseInfo();
        }

        /// <summary>
        /// load repository options
        /// </summary>
        public WebRepositoryOption LoadRepositoryOptions(string serverName, string repoName)
        {
            return GetRepositoryOption(serverName, repoName).LoadRepositoryOptions();
        }

        /// <summary>
        /// Set repository option on general and security tab
        /// </summary>
        public WebRepositoryOption SetRepositoryOptionsGeneral(string serverName, string repoName, WebRepositoryOption webOption)
        {
            return GetRepositoryOption(serverName, repoName).SetRepositoryOptionsGeneral(webOption);
        }

        /// <summary>
        /// Set repository options on outlook import tab
        /// </summary>
        public WebRepositoryOption SetOutlookImport(string serverName, string repoName, WebRepositoryOption webOption, bool isClear)
        {
            return GetRepositoryOption(serverName, repoName).SetOutlookImport(webOption, isClear);
        }

        /// <summary>
        /// Get fields property
        /// </summary>
        public JqGrid<WebProperty> GetFieldsProperty(JqRequestData data, string serverName, string repoName, string templateName)
        {
            // All field properties for the named template are fetched, and then Process builds the
            // grid from them using the request data.
            WebProperty[] contents = GetRepositoryOption(serverName, repoName).GetFieldsProperty(templateName);
            return new JqGridHandler().Process(data, contents.ToList());
        }

        /// <summary>
        /// Hide the "Welcome" note forever
        /// </summary>
        public void HideNote()
        {
            ProfileHelper profile = new SessionCache(Context.Session).GetProfileHelper();
            // The flag lives in the user's profile and is saved right away.
            profile.IsShowNote = false;
            profile.Save();
            return;
        }

        /// <summary>
        /// Get the value of whether the note should be shown to the user or not
        /// </summary>
        public bool IsShowNote()
        {
            ProfileHelper profile = new SessionCache(Context.Session).GetProfileHelper();
            // Reads the same profile flag that HideNote clears.
            return profile.IsShowNote;
        }
        #endregion

        public string CheckRepositoryName(string name)
        {
            // Returns an empty string when the name is acceptable, or a single resource message
            // describing the first problem found.
            string ret = "";

            // The name must not be empty, because name[0] throws an IndexOutOfRangeException on an
            // empty string. The hyphen test runs on the raw name before any conversion, so "-repo"
            // and "repo-" both get the begin-or-end message.
            if (name[0].Equals('-') || name[name.Length - 1].Equals('-'))
                ret = WebAdminResources.Properties.Resources.STR_REPOSITORY_NAME_CANNOT_BEGIN_OR_END;
            else
            {
                System.Globalization.IdnMapping IDN = new System.Globalization.IdnMapping();
                string tmpName = "";

                // With UseStd3AsciiRules set, GetAscii converts a Unicode name to its ASCII
                // (Punycode) form. It throws for characters those rules forbid, such as spaces or
                // underscores, and any exception is reported as an invalid name.
                IDN.UseStd3AsciiRules = true;
                try
                {
                    tmpName = IDN.GetAscii(name, 0, name.Length);
                }
                catch (Exception)
                {
                    return ret = WebAdminResources.Properties.Resources.STR_REPOSITORY_NAME_INVALID;
                }

                // The 63-character limit applies to the converted form, so a short Unicode name
                // can still fail once it is encoded.
                if (tmpName.Length > 63)
                    ret = WebAdminResources.Properties.Resources.STR_REPOSITORY_NAME_INVALID;
                else
                {
                    // The pattern allows only ASCII letters, digits and hyphens, and it needs at
                    // least one letter or hyphen. An all-digit name such as "123" is therefore
                    // rejected, while "a1" passes.
                    System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(@"^([a-zA-Z0-9]|-)*([a-zA-Z]|-)+([a-zA-Z0-9]|-)*$");
                    if (!regEx.IsMatch(tmpName))
                        ret = WebAdminResources.Properties.Resources.STR_REPOSITORY_NAME_INVALID;
                }
            }

            return ret;
        }
    }
}
