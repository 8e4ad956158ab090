using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common
{
    /// <summary>Whether the browser is on a shared computer (nothing remembered) or a private one.</summary>
    public enum SecurityMode
    {
        Public,
        Private
    }

    /// <summary>Options of <see cref="ConnectionManager.LoginEx"/>.</summary>
    [Flags]
    public enum LoginOptions
    {
        None = 0,
        SkipAutoLogin = 1,
        SkipWindowsAuthentication = 2,
        /// <summary>Log in again even when the repository is already logged in.</summary>
        ForceLogin = 4,
        AllowDuplicateUserSession = 8,
        /// <summary>An expired password does not fail the login; the caller offers the change.</summary>
        PasswordExpirationEnabled = 16,
        PasswordChangeEnabled = 32
    }

    /// <summary>A configured repository of the session: its server, database and connection.</summary>
    public class Repository
    {
        internal Repository(string name, LFServer server, LFDatabase database, LFConnection connection)
        {
            Name = name;
            Server = server;
            DB = database;
            Conn = connection;
        }

        public string Name { get; private set; }
        public LFServer Server { get; private set; }
        /// <summary>The database as seen through <see cref="Conn"/>.</summary>
        public LFDatabase DB { get; internal set; }
        public LFConnection Conn { get; internal set; }

        /// <summary>A second connection on the same repository session, for work on another thread.</summary>
        public Repository Clone()
        {
            LFConnection connection = new LFConnectionClass();
            connection.Clone(Conn);
            return new Repository(Name, Server, connection.Database, connection);
        }
    }

    /// <summary>
    /// The repositories of one browser session: logging in and out (with a name and password, a
    /// logon profile, an auth code or a shared connection), and the cookies that remember the
    /// user on a private computer.
    /// </summary>
    public class ConnectionManager
    {
        const string SessionKey = "WA_ConnectionManager";
        const string MachineTagCookie = "MachineTag";
        const string SecurityModeCookie = "SecurityMode";
        const string AuthenticationProfileCookie = "AuthenticationProfile";

        static readonly Dictionary<string, ConnectionManager> s_shared = new Dictionary<string, ConnectionManager>();
        static readonly Dictionary<string, ConnectionManager> s_bySession = new Dictionary<string, ConnectionManager>();

        readonly Dictionary<string, Repository> m_repositories = new Dictionary<string, Repository>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, bool> m_sharingAllowed = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> m_authCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, UserSettings.UserSettings> m_userSettings = new Dictionary<string, UserSettings.UserSettings>(StringComparer.OrdinalIgnoreCase);
        string m_loggedInRepository;
        string m_profileName = string.Empty;
        string m_sharingKey;

        /// <summary>Set when the last logon used a profile's stored credentials.</summary>
        public bool IsAutoLoggedOn { get; private set; }
        public string LastLoginError { get; set; }

        /// <summary>True while at least one repository of the session is logged in.</summary>
        public bool IsAuthenticated
        {
            get { lock (m_repositories) { return m_repositories.Values.Any(IsLoggedIn); } }
        }

        #region Session

        public static ConnectionManager GetConnectionManager(HttpSessionState session)
        {
            lock (s_bySession)
            {
                ConnectionManager manager = session[SessionKey] as ConnectionManager;
                if (manager == null && !s_bySession.TryGetValue(session.SessionID, out manager))
                {
                    manager = new ConnectionManager();
                }
                session[SessionKey] = manager;
                s_bySession[session.SessionID] = manager;
                return manager;
            }
        }

        /// <summary>Forgets and disconnects the repositories of an ended session.</summary>
        public static void ClearLoggedinRepositoryCache(string sessionId)
        {
            ConnectionManager manager;
            lock (s_bySession)
            {
                if (!s_bySession.TryGetValue(sessionId, out manager))
                {
                    return;
                }
                s_bySession.Remove(sessionId);
            }
            manager.DisconnectAll();
        }

        #endregion

        #region Repositories

        public static IRepositoryConfiguration GetRepositoryConfiguration(string repositoryName)
        {
            IRepositoryConfiguration configuration;
            return IConfiguration.TryRetrieveRepositoryConfiguration(repositoryName, out configuration) ? configuration : null;
        }

        /// <summary>The default repository's configuration (the one marked Default, else the first).</summary>
        public static IRepositoryConfiguration GetRepositoryConfiguration()
        {
            List<IRepositoryConfiguration> repositories = Configuration.GetConfiguration().GetRepositories().ToList();
            return repositories.FirstOrDefault(r => r.Default) ?? repositories.FirstOrDefault();
        }

        public bool HasRepositories()
        {
            return Configuration.GetConfiguration().GetRepositories().Any();
        }

        public string GetDefaultRepositoryName()
        {
            IRepositoryConfiguration configuration = GetRepositoryConfiguration();
            return configuration == null ? null : configuration.RepositoryName;
        }

        /// <summary>
        /// The session's object for a configured repository (created on first use). With
        /// <paramref name="mustBeLoggedIn"/>, a repository that is not logged in raises LF_E_NOTLOGGEDIN.
        /// </summary>
        public Repository GetRepositoryByNameEx(string repositoryName, bool mustBeLoggedIn = true)
        {
            if (string.IsNullOrEmpty(repositoryName))
            {
                repositoryName = GetDefaultRepositoryName();
            }
            Repository repository;
            lock (m_repositories)
            {
                if (!m_repositories.TryGetValue(repositoryName ?? "", out repository))
                {
                    IRepositoryConfiguration configuration = GetRepositoryConfiguration(repositoryName);
                    if (configuration == null)
                    {
                        throw Error(LfErrorEnum.LF_E_NODATABASE, string.Format("The repository '{0}' is not configured.", repositoryName));
                    }
                    LFServer server = new LFApplicationClass().GetServerByName(configuration.ServerName);
                    LFDatabase database = server.GetDatabaseByName(configuration.RepositoryName);
                    repository = new Repository(configuration.RepositoryName, server, database, new LFConnectionClass());
                    m_repositories[repositoryName] = repository;
                }
            }
            if (mustBeLoggedIn && !IsLoggedIn(repository))
            {
                throw Error(LfErrorEnum.LF_E_NOTLOGGEDIN, string.Format("You are not logged in to the repository '{0}'.", repository.Name));
            }
            return repository;
        }

        public LFDatabase GetRepositoryByName(string repositoryName, bool mustBeLoggedIn = true)
        {
            return GetRepositoryByNameEx(repositoryName, mustBeLoggedIn).DB;
        }

        /// <summary>The databases of every configured repository (logged in or not).</summary>
        public ICollection<LFDatabase> GetRepositories()
        {
            return GetRepositoriesEx().Select(r => r.DB).ToList();
        }

        public ICollection<Repository> GetRepositoriesEx()
        {
            return Configuration.GetConfiguration().GetRepositories().Select(c => GetRepositoryByNameEx(c.RepositoryName, false)).ToList();
        }

        public Repository GetLoggedInRepositoryEx()
        {
            if (m_loggedInRepository != null)
            {
                Repository last = GetRepositoryByNameEx(m_loggedInRepository, false);
                if (IsLoggedIn(last))
                {
                    return last;
                }
            }
            lock (m_repositories)
            {
                return m_repositories.Values.FirstOrDefault(IsLoggedIn);
            }
        }

        /// <summary>The repository the user logged in to last (null when none is logged in).</summary>
        public LFDatabase GetLoggedInRepository()
        {
            Repository repository = GetLoggedInRepositoryEx();
            return repository == null ? null : repository.DB;
        }

        public LFDatabase GetLoggedInRepository(HttpSessionState session)
        {
            return GetConnectionManager(session).GetLoggedInRepository();
        }

        public string GetLoggedInRepositoryName()
        {
            Repository repository = GetLoggedInRepositoryEx();
            return repository == null ? null : repository.Name;
        }

        /// <summary>The logged-in repository, else the default one.</summary>
        public LFDatabase GetDefaultRepository()
        {
            return GetLoggedInRepository() ?? GetRepositoryByName(GetDefaultRepositoryName(), false);
        }

        /// <summary>The logon profile of the last profile logon ("" when none).</summary>
        public string GetProfileName()
        {
            return m_profileName;
        }

        /// <summary>The settings of the user logged in to the database.</summary>
        public UserSettings.UserSettings GetUserSettings(LFDatabase database)
        {
            LFConnection connection = database.CurrentConnection;
            if (connection == null || connection.IsTerminated)
            {
                throw Error(LfErrorEnum.LF_E_NOTLOGGEDIN, string.Format("You are not logged in to the repository '{0}'.", database.Name));
            }
            string key = database.Name + "|" + connection.SID;
            lock (m_userSettings)
            {
                UserSettings.UserSettings settings;
                if (!m_userSettings.TryGetValue(key, out settings))
                {
                    settings = UserSettings.UserSettings.GetUserSettings(database);
                    m_userSettings[key] = settings;
                }
                return settings;
            }
        }

        /// <summary>The settings of the user logged in to the repository.</summary>
        public UserSettings.UserSettings GetUserSettings(Repository repository)
        {
            return GetUserSettings(repository.DB);
        }

        public UserSettings.UserSettings GetUserSettings()
        {
            LFDatabase database = GetLoggedInRepository();
            if (database == null)
            {
                throw Error(LfErrorEnum.LF_E_NOTLOGGEDIN, "You are not logged in.");
            }
            return GetUserSettings(database);
        }

        #endregion

        #region Logged-in state

        public static bool IsLoggedIn(LFDatabase database)
        {
            return database != null && database.CurrentConnection != null && !database.CurrentConnection.IsTerminated;
        }

        public static bool IsLoggedIn(Repository repository)
        {
            return repository != null && repository.Conn != null && !repository.Conn.IsTerminated && IsLoggedIn(repository.DB);
        }

        /// <summary>
        /// Whether the session is logged in to the repository; unless <paramref name="tryAutoLogon"/>
        /// is false, the repository's auto logon profile (or the auth code cookie) is tried first.
        /// </summary>
        public static bool IsLoggedIn(string repositoryName, HttpSessionState session, bool tryAutoLogon = true)
        {
            ConnectionManager manager = GetConnectionManager(session);
            try
            {
                if (IsLoggedIn(manager.GetRepositoryByNameEx(repositoryName, false)))
                {
                    return true;
                }
                HttpContext context = HttpContext.Current;
                if (!tryAutoLogon || context == null)
                {
                    return false;
                }
                return manager.TryAutomaticLogon(repositoryName, null, context.Request, context.Response);
            }
            catch (COMException)
            {
                return false;
            }
        }

        bool TryAutomaticLogon(string repositoryName, string profile, HttpRequest request, HttpResponse response)
        {
            if (request.Cookies["AuthCode-" + repositoryName.ToUpperInvariant()] != null)
            {
                try
                {
                    MakeConnectionFromAuthCode(repositoryName, request, response);
                    return true;
                }
                catch (COMException)
                {
                }
            }
            IRepositoryConfiguration configuration = GetRepositoryConfiguration(repositoryName);
            bool hasProfile = configuration != null && (string.IsNullOrEmpty(profile) ? configuration.AutoLogon != null : configuration.GetProfileByName(profile) != null);
            return hasProfile && AutoLogon(repositoryName, profile ?? string.Empty, configuration, false, request, response);
        }

        /// <summary>
        /// Makes sure the page's repository is logged in, logging on automatically where the
        /// configuration allows; otherwise redirects to the login page and returns false.
        /// </summary>
        public static bool CheckConnected(HttpSessionState session, HttpServerUtility server, HttpRequest request, HttpResponse response,
            string repositoryName, string redirectUrl, string profile = null)
        {
            ConnectionManager manager = GetConnectionManager(session);
            try
            {
                if (IsLoggedIn(manager.GetRepositoryByNameEx(repositoryName, false))
                    || manager.TryAutomaticLogon(repositoryName, profile, request, response))
                {
                    return true;
                }
            }
            catch (COMException)
            {
            }
            string url = redirectUrl + (redirectUrl.Contains("?") ? "&" : "?") + "db=" + server.UrlEncode(repositoryName ?? "");
            if (!string.IsNullOrEmpty(profile))
            {
                url += "&profile=" + server.UrlEncode(profile);
            }
            response.Redirect(url, false);
            return false;
        }

        #endregion

        #region Logging in and out

        /// <summary>
        /// Logs the repository in with a user name and password (an empty user name uses the
        /// Windows identity of the request). A wrong pair raises the repository's LOGIN_FAILED error.
        /// </summary>
        /// <returns>True: the repository is logged in afterwards (refused credentials throw).</returns>
        public static bool Login(Repository repository, string userName, string password, License_Type licenseType, HttpRequest request, HttpResponse response)
        {
            LoginEx(repository, userName, password, licenseType, LoginOptions.None, request, response, false);
            return IsLoggedIn(repository);
        }

        /// <summary>
        /// <see cref="Login"/> with options; returns false when the repository was already logged in
        /// by the same user and <see cref="LoginOptions.ForceLogin"/> was not given. With
        /// <paramref name="throwOnExpiredPassword"/>, an expired password fails the login.
        /// </summary>
        public static bool LoginEx(Repository repository, string userName, string password, License_Type licenseType, LoginOptions options,
            HttpRequest request, HttpResponse response, bool throwOnExpiredPassword)
        {
            if (string.IsNullOrEmpty(userName) && (options & LoginOptions.SkipWindowsAuthentication) == 0)
            {
                string windowsUser = WindowsUserName(request);
                if (windowsUser == null)
                {
                    throw Error(9010, "Windows authentication is not available; enter a user name and password.");
                }
                userName = windowsUser;
            }
            bool loggedIn = IsLoggedIn(repository);
            if (loggedIn && (options & LoginOptions.ForceLogin) == 0 && string.Equals(repository.Conn.UserName, userName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            if (loggedIn)
            {
                repository.Conn.Terminate();
            }
            LFConnection connection = new LFConnectionClass();
            connection.UserName = userName;
            connection.Password = password ?? string.Empty;
            connection.LicenseType = licenseType;
            connection.Secure = request != null && request.IsSecureConnection;
            LFDatabase database = repository.Server.GetDatabaseByName(repository.Name);
            connection.Create(database);
            repository.Conn = connection;
            repository.DB = database;
            if (throwOnExpiredPassword && connection.CheckPasswordExpiration())
            {
                connection.Terminate();
                throw Error(9075, "The password has expired.");
            }
            ConnectionManager manager = HttpContext.Current != null && HttpContext.Current.Session != null ? GetConnectionManager(HttpContext.Current.Session) : null;
            if (manager != null)
            {
                manager.OnLoggedIn(repository, request, response);
            }
            return true;
        }

        void OnLoggedIn(Repository repository, HttpRequest request, HttpResponse response)
        {
            lock (m_repositories)
            {
                m_repositories[repository.Name] = repository;
            }
            m_loggedInRepository = repository.Name;
            lock (m_userSettings)
            {
                foreach (string key in m_userSettings.Keys.Where(k => k.StartsWith(repository.Name + "|", StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    m_userSettings.Remove(key);
                }
            }
            if (request != null && response != null && GetSecurityMode(request, response) == "Private")
            {
                response.SetCookie(Persistent(HttpCookieFactory.GetCookie(request, LastUserCookie(repository.Name), repository.Conn.UserName)));
                if (Configuration.GetConfiguration().CookieAuthenticationMode != CookieAuthenticationMode.None)
                {
                    // remembered through the AuthCode cookie (see UpdateCurrentAuthCodeCookies)
                    byte[] token = (byte[])repository.Conn.GetDelegatedAccessToken(DateTime.Now.AddDays(14), 0, 0, false);
                    lock (m_authCodes)
                    {
                        m_authCodes[repository.Name] = Convert.ToBase64String(token);
                    }
                }
            }
        }

        static string WindowsUserName(HttpRequest request)
        {
            HttpContext context = HttpContext.Current;
            WindowsIdentity identity = context != null && context.User != null ? context.User.Identity as WindowsIdentity : null;
            return identity != null && identity.IsAuthenticated ? identity.Name : null;
        }

        /// <summary>Logs the repository in as the Windows user of the request; false when there is none.</summary>
        public bool WindowsAuthenticationLogon(string repositoryName, bool throwOnError, HttpRequest request, HttpResponse response)
        {
            if (WindowsUserName(request) == null)
            {
                return false;
            }
            try
            {
                LoginEx(GetRepositoryByNameEx(repositoryName, false), string.Empty, string.Empty, License_Type.WEB_USER, LoginOptions.SkipAutoLogin, request, response, false);
                return true;
            }
            catch (COMException e)
            {
                LastLoginError = ErrorHandler.Standardize(e).Message;
                if (throwOnError)
                {
                    throw;
                }
                return false;
            }
        }

        /// <summary>
        /// Logs on with a profile of the repository (the auto logon profile when the name is empty).
        /// A profile that prompts for the login only counts when the user has already logged in.
        /// </summary>
        public bool AutoLogon(string repositoryName, string profileName, HttpRequest request, HttpResponse response)
        {
            return AutoLogon(repositoryName, profileName, GetRepositoryConfiguration(repositoryName), true, request, response);
        }

        public bool AutoLogon(string repositoryName, string profileName, IRepositoryConfiguration configuration, bool throwOnError, HttpRequest request, HttpResponse response)
        {
            if (configuration == null)
            {
                return false;
            }
            IAutoLogon profile = string.IsNullOrEmpty(profileName) ? configuration.AutoLogon : configuration.GetProfileByName(profileName);
            if (profile == null)
            {
                return false;
            }
            Repository repository = GetRepositoryByNameEx(repositoryName, false);
            try
            {
                if (profile.PromptForLogin)
                {
                    IsAutoLoggedOn = false;
                }
                else if (Configuration.GetProfileType(profile) == AutoLogonType.Windows)
                {
                    if (!WindowsAuthenticationLogon(repositoryName, throwOnError, request, response))
                    {
                        return false;
                    }
                }
                else
                {
                    LoginEx(repository, profile.UserName, Configuration.GetProfilePassword(profile), License_Type.WEB_USER,
                        LoginOptions.SkipWindowsAuthentication | LoginOptions.ForceLogin, request, response, false);
                    IsAutoLoggedOn = true;
                }
            }
            catch (COMException e)
            {
                LastLoginError = ErrorHandler.Standardize(e).Message;
                if (throwOnError)
                {
                    throw;
                }
                return false;
            }
            if (!IsLoggedIn(repository))
            {
                return false;
            }
            m_profileName = profile.ProfileName;
            if (request != null && response != null)
            {
                response.SetCookie(HttpCookieFactory.GetCookie(request, "LoginProfile-" + repositoryName.ToUpperInvariant(), m_profileName));
            }
            return true;
        }

        /// <summary>Logs in a throwaway connection to check a server, repository and account.</summary>
        public static bool TestConnection(string serverName, string repositoryName, string userName, string password, bool useSSL)
        {
            LFDatabase database = new LFApplicationClass().GetServerByName(serverName).GetDatabaseByName(repositoryName);
            LFConnection connection = new LFConnectionClass();
            connection.UserName = userName;
            connection.Password = password;
            connection.Secure = useSSL;
            connection.Create(database);
            connection.Terminate();
            return true;
        }

        public void Disconnect(string repositoryName)
        {
            Repository repository;
            lock (m_repositories)
            {
                if (!m_repositories.TryGetValue(repositoryName ?? "", out repository))
                {
                    return;
                }
                m_repositories.Remove(repositoryName);
            }
            lock (m_authCodes)
            {
                m_authCodes.Remove(repository.Name);
            }
            if (IsLoggedIn(repository))
            {
                repository.Conn.Terminate();
            }
            if (string.Equals(m_loggedInRepository, repository.Name, StringComparison.OrdinalIgnoreCase))
            {
                m_loggedInRepository = null;
            }
            IsAutoLoggedOn = false;
        }

        public void DisconnectAll()
        {
            List<string> names;
            lock (m_repositories)
            {
                names = m_repositories.Keys.ToList();
            }
            foreach (string name in names)
            {
                Disconnect(name);
            }
            lock (s_shared)
            {
                if (m_sharingKey != null)
                {
                    s_shared.Remove(m_sharingKey);
                    m_sharingKey = null;
                }
            }
        }

        /// <summary>Sets the language of the repository's connection.</summary>
        public void UpdateLanguage(string repositoryName, string language)
        {
            Repository repository = GetRepositoryByNameEx(repositoryName, false);
            if (IsLoggedIn(repository) && !string.IsNullOrEmpty(language))
            {
                repository.Conn.Locale.Name = language;
                repository.Conn.Locale.Update();
            }
        }

        /// <summary>
        /// Records the browser's time zone (minutes from UTC and daylight saving shift) for the session, and as
        /// "DetectedTZ" the tz database name of a zone with that offset and shift: this machine's own when it has them.
        /// </summary>
        public void NotifyTimeZoneChange(int utcOffset, int dstOffset, string repositoryName, HttpSessionState session)
        {
            session["UTCOffset"] = utcOffset;
            session["DSTOffset"] = dstOffset;
            WebAccessSession.GetSessionObject(session).WebAccess_Browser_TimeOffset = TimeSpan.FromMinutes(utcOffset);
            Func<TimeZoneInfo, bool> fits = zone => zone.BaseUtcOffset == TimeSpan.FromMinutes(utcOffset) && zone.SupportsDaylightSavingTime == (dstOffset != 0);
            TimeZoneInfo detected = fits(TimeZoneInfo.Local) ? TimeZoneInfo.Local : TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(fits);
            session["DetectedTZ"] = detected == null ? null : detected.Id;
        }

        #endregion

        #region Auth codes

        /// <summary>
        /// Connects the repository with an auth code: a delegated token of a repository session,
        /// given as the "AuthCode" request value or kept in the repository's AuthCode cookie.
        /// </summary>
        public static void MakeConnectionFromAuthCode(string repositoryName, HttpRequest request, HttpResponse response)
        {
            string code = request["AuthCode"];
            HttpCookie cookie = request.Cookies["AuthCode-" + repositoryName.ToUpperInvariant()];
            if (string.IsNullOrEmpty(code) && cookie != null)
            {
                code = cookie.Value;
            }
            if (string.IsNullOrEmpty(code))
            {
                throw Error(LfErrorEnum.LF_E_NOTLOGGEDIN, "No authentication code was given.");
            }
            ConnectionManager manager = GetConnectionManager(HttpContext.Current.Session);
            Repository repository = manager.GetRepositoryByNameEx(repositoryName, false);
            LFConnection connection = new LFConnectionClass();
            byte[] token;
            try
            {
                token = Convert.FromBase64String(code);
            }
            catch (FormatException)
            {
                throw Error(LfErrorEnum.LF_E_NOTLOGGEDIN, "The authentication code is not valid.");
            }
            connection.CloneFromSerializedConnection(token);
            repository.Conn = connection;
            repository.DB = connection.Database;
            lock (manager.m_authCodes)
            {
                manager.m_authCodes[repository.Name] = code;
            }
            manager.OnLoggedIn(repository, request, response);
        }

        /// <summary>
        /// Keeps the AuthCode cookies of the session's repositories that were connected with an auth
        /// code, so the browser can reconnect while the repository session lasts; drops them on a
        /// public computer.
        /// </summary>
        public static void UpdateCurrentAuthCodeCookies(HttpSessionState session)
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return;
            }
            ConnectionManager manager = GetConnectionManager(session);
            bool remember = GetSecurityMode(context.Request, context.Response) == "Private";
            List<KeyValuePair<string, string>> codes;
            lock (manager.m_authCodes)
            {
                codes = manager.m_authCodes.ToList();
            }
            foreach (KeyValuePair<string, string> code in codes)
            {
                string name = "AuthCode-" + code.Key.ToUpperInvariant();
                bool connected = IsLoggedIn(manager.GetRepositoryByNameEx(code.Key, false));
                HttpCookie current = context.Request.Cookies[name];
                string wanted = remember && connected ? code.Value : null;
                if ((current == null ? null : current.Value) != wanted)
                {
                    context.Response.SetCookie(HttpCookieFactory.GetCookie(context.Request, name, wanted));
                }
            }
        }

        #endregion

        #region Connection sharing

        public void SetConnectionSharingAllowed(string repositoryName, bool allowed)
        {
            lock (m_sharingAllowed)
            {
                m_sharingAllowed[repositoryName] = allowed;
            }
        }

        /// <summary>
        /// Offers the session's repository connections to clients on the same computer (the
        /// Office plug-in, the scanning client); returns the key they present.
        /// </summary>
        public string MakeAvailableForSharing()
        {
            lock (s_shared)
            {
                if (m_sharingKey == null)
                {
                    m_sharingKey = Guid.NewGuid().ToString("N");
                    s_shared[m_sharingKey] = this;
                }
                return m_sharingKey;
            }
        }

        /// <summary>
        /// Connects the repository on the connection of the session that gave out the sharing key
        /// ("key|machine tag[|language]"). The key must come from the same computer, the owner must
        /// allow sharing, and the user, when given, must match.
        /// </summary>
        public bool ShareConnection(string repositoryName, string userName, string sharingKey, IRepositoryConfiguration configuration, bool throwOnError)
        {
            try
            {
                if (string.IsNullOrEmpty(sharingKey) || configuration == null || !configuration.AllowConnectionSharing)
                {
                    return false;
                }
                string[] parts = sharingKey.Split('|');
                HttpContext context = HttpContext.Current;
                if (parts.Length > 1 && context != null)
                {
                    HttpCookie machineTag = context.Request.Cookies[MachineTagCookie];
                    if (machineTag == null || machineTag.Value != parts[1])
                    {
                        return false;
                    }
                }
                ConnectionManager owner;
                lock (s_shared)
                {
                    if (!s_shared.TryGetValue(parts[0], out owner))
                    {
                        return false;
                    }
                }
                bool allowed;
                lock (owner.m_sharingAllowed)
                {
                    if (owner.m_sharingAllowed.TryGetValue(repositoryName, out allowed) && !allowed)
                    {
                        return false;
                    }
                }
                Repository source = owner.GetRepositoryByNameEx(repositoryName, false);
                if (!IsLoggedIn(source) || (!string.IsNullOrEmpty(userName) && !string.Equals(userName, source.Conn.UserName, StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
                Repository shared = source.Clone();
                lock (m_repositories)
                {
                    m_repositories[shared.Name] = shared;
                }
                m_loggedInRepository = shared.Name;
                return true;
            }
            catch (COMException)
            {
                if (throwOnError)
                {
                    throw;
                }
                return false;
            }
        }

        #endregion

        #region Cookies

        static HttpCookie Persistent(HttpCookie cookie)
        {
            cookie.Expires = DateTime.Now.AddYears(1);
            return cookie;
        }

        static string LastUserCookie(string repositoryName)
        {
            return "LastUser-" + repositoryName.ToUpperInvariant();
        }

        /// <summary>The user name last used for the repository on this (private) computer.</summary>
        public static string GetLastUsername(HttpRequest request, string repositoryName)
        {
            HttpCookie cookie = request.Cookies[LastUserCookie(repositoryName ?? "")];
            return cookie == null ? null : cookie.Value;
        }

        /// <summary>"Public" or "Private" (the default is "Public": nothing is remembered).</summary>
        public static string GetSecurityMode(HttpRequest request, HttpResponse response)
        {
            HttpCookie cookie = request.Cookies[SecurityModeCookie];
            return cookie != null && cookie.Value == "Private" ? "Private" : "Public";
        }

        public static void SetSecurityMode(HttpResponse response, HttpRequest request, SecurityMode mode)
        {
            response.SetCookie(Persistent(HttpCookieFactory.GetCookie(request, SecurityModeCookie, mode.ToString())));
            if (mode == SecurityMode.Public)
            {
                foreach (string name in request.Cookies.AllKeys.Where(k => k.StartsWith("LastUser-", StringComparison.Ordinal)))
                {
                    response.SetCookie(HttpCookieFactory.GetCookie(request, name, null));
                }
            }
        }

        /// <summary>The authentication profile ("Public" or "Private") the user chose, or null.</summary>
        public static string GetAuthenticationProfile(HttpRequest request, HttpResponse response)
        {
            HttpCookie cookie = request.Cookies[AuthenticationProfileCookie];
            return cookie == null ? null : cookie.Value;
        }

        public static void SetAuthenticationProfile(HttpResponse response, HttpRequest request, string profile)
        {
            response.SetCookie(Persistent(HttpCookieFactory.GetCookie(request, AuthenticationProfileCookie, profile)));
        }

        /// <summary>A random tag naming this browser's computer, kept in a cookie.</summary>
        public static string GetMachineTag(HttpRequest request, HttpResponse response)
        {
            HttpCookie cookie = request.Cookies[MachineTagCookie];
            if (cookie != null && !string.IsNullOrEmpty(cookie.Value))
            {
                return cookie.Value;
            }
            string tag = Guid.NewGuid().ToString("N");
            response.SetCookie(Persistent(HttpCookieFactory.GetCookie(request, MachineTagCookie, tag)));
            return tag;
        }

        /// <summary>A yes/no setting of the configuration (the Settings section when none is named).</summary>
        public static bool GetConfigurationItem(string name, string section, bool defaultValue)
        {
            Configuration configuration = (Configuration)Configuration.GetConfiguration();
            return Configuration.Flag(configuration.Section(string.IsNullOrEmpty(section) ? "Settings" : section), name, defaultValue);
        }

        #endregion

        internal static COMException Error(LfErrorEnum code, string message)
        {
            return Error((int)code, message);
        }

        internal static COMException Error(int code, string message)
        {
            int hresult = unchecked((int)0x80040000) | code;
            return code == (int)LfErrorEnum.LF_E_NOTLOGGEDIN || code == (int)LfErrorEnum.LF_E_NODATABASE ? new ConnectionException(message, hresult) : new COMException(message, hresult);
        }
    }

    /// <summary>The session is not logged in to the repository (or the repository is not configured).</summary>
    public class ConnectionException : COMException
    {
        public ConnectionException(string message, int hresult) : base(message, hresult) { }
    }
}
