// Stands in for the repository server's client library (Obnevio.RepositoryAccess): servers,
// repository registrations, sessions, locales and long operations, over the in-memory server of
// Store.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading;
using Obnevio.RepositoryAccess.Admin;

namespace Obnevio.RepositoryAccess
{
    /// <summary>A repository server, reached by name (and port).</summary>
    public class Server
    {
        ServerState state;
        int? port, lfapiPort, notificationsPort;
        string defaultRepository;
        bool? gatherUsageData;

        public Server(string name) : this(name, 0) { }
        public Server(string name, int port)
        {
            Name = name;
            if (port != 0)
                this.port = port;
        }

        public string Name { get; private set; }
        public bool IsComplete { get { return state != null; } }

        /// <summary>Connects to the server; throws when it can't be reached.</summary>
        public void Refresh()
        {
            state = Store.Connect(Name, port ?? 0);
            port = lfapiPort = notificationsPort = null;
            defaultRepository = null;
            gatherUsageData = null;
        }

        internal ServerState State { get { if (state == null) Refresh(); return state; } }

        public static System.Collections.ICollection GetAllServers()
        {
            return Store.Servers.Select(s => new Server(s.Name, s.Port)).ToList();
        }

        public int Port { get { return port ?? State.Port; } set { port = value; } }
        public int SecurePort { get { return State.SecurePort; } }
        public int LfapiPort { get { return lfapiPort ?? State.Int("LfapiPort"); } set { lfapiPort = value; } }
        public int NotificationsPort { get { return notificationsPort ?? State.Int("NotificationsPort"); } set { notificationsPort = value; } }
        public string DefaultRepository { get { return defaultRepository ?? State.Str("DefaultRepository"); } set { defaultRepository = value; } }
        public bool GatherUsageData { get { return gatherUsageData ?? State.Str("GatherUsageData") == "true"; } set { gatherUsageData = value; } }

        /// <summary>Writes the changed server settings.</summary>
        public void Save()
        {
            RequireAdministrator();
            lock (Store.Gate)
            {
                if (port.HasValue) State.Props["Port"] = port.Value.ToString();
                if (lfapiPort.HasValue) State.Props["LfapiPort"] = lfapiPort.Value.ToString();
                if (notificationsPort.HasValue) State.Props["NotificationsPort"] = notificationsPort.Value.ToString();
                if (defaultRepository != null) State.Props["DefaultRepository"] = defaultRepository;
                if (gatherUsageData.HasValue) State.Props["GatherUsageData"] = gatherUsageData.Value ? "true" : "false";
            }
        }

        // identity and licence of the server, as the seed gives them
        public string Version { get { return State.Str("Version"); } }
        public int VersionNumber { get { return State.Int("VersionNumber"); } }
        public int ProductId { get { return State.Int("ProductId"); } }
        public string Company { get { return State.Str("Company"); } }
        public string Serial { get { return State.Str("Serial"); } }
        public string Support { get { return State.Str("Support"); } }
        public IList<string> Features { get { return State.Features.AsReadOnly(); } }
        public LicenseRegime LicenseRegime { get { return (LicenseRegime)Enum.Parse(typeof(LicenseRegime), State.Str("LicenseRegime") ?? "Traditional", true); } }
        public int MaximumRepositoriesAllowed { get { return State.Int("MaximumRepositoriesAllowed"); } }
        public int TotalFullFeaturedLicenses { get { return State.Int("TotalFullFeaturedLicenses"); } }
        public int TotalRetrievalLicenses { get { return State.Int("TotalRetrievalLicenses"); } }
        public int TotalNamedUserLicenses { get { return State.Int("TotalNamedUserLicenses"); } }
        public int TotalLfNamedUserLicenses { get { return State.Int("TotalLfNamedUserLicenses"); } }
        public int TotalRetrievalLfNamedUserLicenses { get { return State.Int("TotalRetrievalLfNamedUserLicenses"); } }
        public int TotalReadOnlyPublicPortalLicenses { get { return State.Int("TotalReadOnlyPublicPortalLicenses"); } }
        public int TotalPublicPortalProcessors { get { return State.Int("TotalPublicPortalProcessors"); } }

        // licences in use, counted from what the server holds
        public int FullFeaturedLicensesInUse { get { lock (Store.Gate) return State.Sessions.Count(s => !s.IsReadOnly); } }
        public int RetrievalLicensesInUse { get { lock (Store.Gate) return State.Sessions.Count(s => s.IsReadOnly); } }
        public int ReadOnlyPublicPortalLicensesInUse { get { return 0; } }
        public int NamedUserLicensesAssigned { get { lock (Store.Gate) return State.NamedUsers.Count + State.ObnevioNamedUsers.Count; } }

        /// <summary>True when the current Windows identity administers the server.</summary>
        public bool CheckHasAdministratorAccess()
        {
            WindowsIdentity me = WindowsIdentity.GetCurrent();
            lock (Store.Gate)
                if (State.Administrators.Any(a => string.Equals(a, me.Name, StringComparison.OrdinalIgnoreCase)))
                    return true;
            return new WindowsPrincipal(me).IsInRole(WindowsBuiltInRole.Administrator);
        }

        internal void RequireAdministrator()
        {
            if (!CheckHasAdministratorAccess())
                throw new ObnevioRepositoryException("Server administrator access is required.", Errors.NotServerAdministrator);
        }

        public ServerSessionInfoReader EnumSessions(SessionInfoFields fields)
        {
            RequireAdministrator();
            lock (Store.Gate)
                return new ServerSessionInfoReader(State.Sessions.ToList());
        }

        public void TerminateSession(int sessionId)
        {
            RequireAdministrator();
            SessionInfo.Terminate(State, sessionId);
        }

        public RepositoryRegistrationCollection GetRepositories()
        {
            lock (Store.Gate)
                return new RepositoryRegistrationCollection(State.Repositories.Values.Select(r => new RepositoryRegistration(Name, r.Name, Port, SecurePort)));
        }

        public void CreateRepository(RepositoryProperties properties)
        {
            RequireAdministrator();
            lock (Store.Gate)
            {
                if (State.Repositories.ContainsKey(properties.Name ?? ""))
                    throw new ObnevioRepositoryException(string.Format("The repository {0} already exists.", properties.Name), Errors.ObjectExists);
                if (MaximumRepositoriesAllowed > 0 && State.Repositories.Count >= MaximumRepositoriesAllowed)
                    throw new ObnevioRepositoryException("The server holds the most repositories its licence allows.", Errors.AccessDenied);
                RepositoryState repo = new RepositoryState(State, properties.Name, properties.RepositoryDirectory);
                properties.ApplyTo(repo);
                // the creating Windows account administers the new repository (when its SID can be read)
                SecurityIdentifier me = Session.CurrentSid();
                if (me != null)
                    repo.Trustees[me.Value] = new TrusteeInfo { Sid = me, Privileges = Privileges.All, FeatureRights = FeatureRights.All, IsSecured = true, LogOn = true, AccountName = WindowsIdentity.GetCurrent().Name };
                State.Repositories[repo.Name] = repo;
            }
        }

        public void AttachRepository(RepositoryProperties properties)
        {
            RequireAdministrator();
            lock (Store.Gate)
            {
                RepositoryState repo;
                if (!State.Detached.TryGetValue(properties.Name ?? "", out repo))
                    throw new ObnevioRepositoryException(string.Format("No detached repository named {0} was found.", properties.Name), Errors.RepositoryNotFound);
                if (State.Repositories.ContainsKey(repo.Name))
                    throw new ObnevioRepositoryException(string.Format("The repository {0} already exists.", repo.Name), Errors.ObjectExists);
                if (MaximumRepositoriesAllowed > 0 && State.Repositories.Count >= MaximumRepositoriesAllowed)
                    throw new ObnevioRepositoryException("The server holds the most repositories its licence allows.", Errors.AccessDenied);
                properties.ApplyTo(repo);
                State.Detached.Remove(repo.Name);
                State.Repositories[repo.Name] = repo;
            }
        }

        public void DetachRepository(string name, DetachRepositoryOptions options) { DetachRepository(name, options, false); }

        /// <summary>Takes a repository off the server; with endSessions its open sessions are ended first, else they refuse it.</summary>
        internal void DetachRepository(string name, DetachRepositoryOptions options, bool endSessions)
        {
            RequireAdministrator();
            lock (Store.Gate)
            {
                RepositoryState repo = GetRepository(name);
                if (State.Sessions.Any(s => s.Repo == repo))
                {
                    if (!endSessions)
                        throw new ObnevioRepositoryException(string.Format("The repository {0} is in use.", name), Errors.InUse);
                    foreach (SessionInfo s in State.Sessions.Where(s => s.Repo == repo).ToList())
                        SessionInfo.Terminate(State, s.SessionId);
                }
                State.Repositories.Remove(name);
                if (options != DetachRepositoryOptions.Delete)
                    State.Detached[name] = repo;
            }
        }

        /// <summary>Points the repository at another database, given as an ODBC connection string.</summary>
        public void ChangeDatabase(string repositoryName, string connectionString, ChangeDatabaseOption options)
        {
            RequireAdministrator();
            Dictionary<string, string> c = ConnectionStringValues(connectionString);
            string dbq;
            if (!c.TryGetValue("DBQ", out dbq) && !c.ContainsKey("Server"))
                throw new ObnevioRepositoryException("The connection string names no database server.", Errors.InvalidEntryId);
            lock (Store.Gate)
            {
                RepositoryState repo = GetRepository(repositoryName);
                string v;
                repo.SqlUserId = c.TryGetValue("UID", out v) ? v : null;
                if (dbq != null)
                {
                    repo.Dbms = SqlDbmsType.OracleSql;
                    repo.DatabaseServer = dbq;
                    repo.DatabaseName = null;
                    repo.OracleDriver = c.TryGetValue("DRIVER", out v) ? v : null;
                }
                else
                {
                    repo.Dbms = SqlDbmsType.SqlServer2005;
                    repo.DatabaseServer = c["Server"];
                    repo.DatabaseName = c.TryGetValue("Database", out v) ? v : null;
                    repo.OracleDriver = null;
                }
            }
        }

        /// <summary>The pairs of an ODBC connection string: KEY=value; or KEY={value}; ("}}" in braces stands for "}").</summary>
        internal static Dictionary<string, string> ConnectionStringValues(string s)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            s = s ?? "";
            int i = 0;
            while (i < s.Length)
            {
                int eq = s.IndexOf('=', i);
                if (eq < 0)
                    break;
                string key = s.Substring(i, eq - i).Trim();
                StringBuilder value = new StringBuilder();
                i = eq + 1;
                if (i < s.Length && s[i] == '{')
                {
                    for (i++; i < s.Length && !(s[i] == '}' && (i + 1 == s.Length || s[i + 1] != '}')); i++)
                    {
                        value.Append(s[i]);
                        if (s[i] == '}')
                            i++;
                    }
                    int semi = s.IndexOf(';', i);
                    i = semi < 0 ? s.Length : semi + 1;
                }
                else
                {
                    int semi = s.IndexOf(';', i);
                    if (semi < 0)
                        semi = s.Length;
                    value.Append(s.Substring(i, semi - i).Trim());
                    i = semi + 1;
                }
                if (key.Length > 0)
                    values[key] = value.ToString();
            }
            return values;
        }

        internal RepositoryState GetRepository(string name)
        {
            RepositoryState repo;
            if (!State.Repositories.TryGetValue(name ?? "", out repo))
                throw new ObnevioRepositoryException(string.Format("The repository {0} does not exist on {1}.", name, Name), Errors.RepositoryNotFound);
            return repo;
        }

        /// <summary>The named time-stamp authority of the server (created empty on first use).</summary>
        public Audit.ServerTimeStampAuthority GetTimeStampAuthority(string name)
        {
            lock (Store.Gate)
            {
                Audit.ServerTimeStampAuthority tsa;
                if (!State.TimeStampAuthorities.TryGetValue(name, out tsa))
                    State.TimeStampAuthorities[name] = tsa = new Audit.ServerTimeStampAuthority();
                return tsa.Copy(State, name);
            }
        }
    }

    /// <summary>Names one repository on one server.</summary>
    public class RepositoryRegistration
    {
        public RepositoryRegistration(string serverName, string name, int port, int securePort)
        {
            ServerName = serverName;
            Name = name;
            Port = port;
            SecurePort = securePort;
        }

        public string ServerName { get; set; }
        public string Name { get; set; }
        public int Port { get; set; }
        public int SecurePort { get; set; }
    }

    /// <summary>A connection to one repository.</summary>
    public class Session
    {
        SessionInfo info;
        RepositoryState repo;
        UserInfo user;

        public string ApplicationName { get; set; }
        public bool CanShareLicense { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsSecure { get; set; }
        public RepositoryRegistration Repository { get; private set; }
        public string UserName { get; private set; }
        public SecurityIdentifier UserIdentity { get; private set; }
        public DateTime LastLogIn { get; private set; }
        public DateTime LastLogOut { get; private set; }
        public int Id { get { return info == null ? 0 : info.SessionId; } }

        internal RepositoryState Repo
        {
            get
            {
                if (info == null)
                    throw new ObnevioRepositoryException("The session is not logged in.", Errors.NotLoggedIn);
                if (info.Terminated)
                    throw new ObnevioRepositoryException("The session was terminated.", Errors.SessionTerminated);
                info.LastActivityUtc = DateTime.UtcNow;
                return repo;
            }
        }

        internal SessionInfo Info { get { return info; } }

        /// <summary>Logs in with a repository account's name and password.</summary>
        public void LogIn(string userName, string password, RepositoryRegistration registration)
        {
            RepositoryState r = Store.Repo(registration);
            UserInfo u;
            lock (Store.Gate)
                u = r.Table(typeof(AccountInfo)).OfType<UserInfo>().FirstOrDefault(x => string.Equals(x.Name, userName, StringComparison.OrdinalIgnoreCase));
            if (u == null || !u.CheckPassword(password) || u.IsDisabled)
                throw new ObnevioRepositoryException("The user name or password is incorrect.", Errors.AccessDenied);
            user = u;
            Open(r, registration, u.Name, u.Sid, u.LastLogOn, u.LastLogOut);
            lock (Store.Gate)
                u.LastLogOn = DateTime.UtcNow;
        }

        /// <summary>Logs in as the current Windows identity, which needs log-on access to the repository.</summary>
        public void LogIn(RepositoryRegistration registration)
        {
            RepositoryState r = Store.Repo(registration);
            WindowsIdentity me = WindowsIdentity.GetCurrent();
            SecurityIdentifier sid = CurrentSid();
            if (sid == null)
                throw new ObnevioRepositoryException(string.Format("The Windows account {0} has no SID here.", me.Name), Errors.AccessDenied);
            TrusteeInfo t;
            lock (Store.Gate)
            {
                List<string> sids = Identities(sid);
                if (!sids.Any(s => r.Trustees.TryGetValue(s, out t) && t.LogOn == true) || sids.Any(s => r.Trustees.TryGetValue(s, out t) && t.LogOn == false))
                    throw new ObnevioRepositoryException(string.Format("{0} has no log-on access to the repository.", me.Name), Errors.AccessDenied);
                r.Trustees.TryGetValue(sid.Value, out t);
            }
            Open(r, registration, me.Name, sid, t == null ? DateTime.MinValue : t.LastLogOn, t == null ? DateTime.MinValue : t.LastLogOut);
            if (t != null)
                lock (Store.Gate)
                    t.LastLogOn = DateTime.UtcNow;
        }

        void Open(RepositoryState r, RepositoryRegistration registration, string name, SecurityIdentifier sid, DateTime lastIn, DateTime lastOut)
        {
            if (r.Locked && !Identities(sid, r).Any(s => r.Trustees.ContainsKey(s) && (r.Trustees[s].Privileges & Privileges.ConfigureSettings) != 0))
                throw new ObnevioRepositoryException("The repository is locked.", Errors.AccessDenied);
            repo = r;
            Repository = registration;
            UserName = name;
            UserIdentity = sid;
            LastLogIn = lastIn;
            LastLogOut = lastOut;
            lock (Store.Gate)
            {
                info = new SessionInfo(r, this);
                r.Server.Sessions.Add(info);
            }
        }

        public void LogOut()
        {
            RepositoryState r = Repo;
            lock (Store.Gate)
            {
                r.Server.Sessions.Remove(info);
                if (user != null)
                    user.LastLogOut = DateTime.UtcNow;
                TrusteeInfo t;
                if (r.Trustees.TryGetValue(UserIdentity.Value, out t))
                    t.LastLogOut = DateTime.UtcNow;
            }
            info = null;
            Repository = null;
        }

        /// <summary>The SID of the current Windows identity, or null where the platform gives none.</summary>
        internal static SecurityIdentifier CurrentSid()
        {
            try { return WindowsIdentity.GetCurrent().User; }
            catch (NotImplementedException) { return null; }
        }

        /// <summary>The SIDs the session acts as: the user, its groups and Everyone.</summary>
        internal List<string> Identities() { return Identities(UserIdentity, Repo); }

        internal static List<string> Identities(SecurityIdentifier sid, RepositoryState r = null)
        {
            List<string> ids = new List<string> { sid.Value, "S-1-1-0" };
            if (r != null)
                lock (Store.Gate)
                    ids.AddRange(r.Table(typeof(AccountInfo)).OfType<GroupInfo>().Where(g => g.MemberSids.Contains(sid.Value) || g.LinkedSids.Contains(sid.Value)).Select(g => g.Sid.Value));
            try
            {
                WindowsIdentity me = WindowsIdentity.GetCurrent();
                if (me.User == sid && me.Groups != null)
                    ids.AddRange(me.Groups.Select(g => g.Value));
            }
            catch (Exception) { }
            return ids.Distinct().ToList();
        }

        public Privileges Privileges
        {
            get
            {
                RepositoryState r = Repo;
                Privileges p = 0;
                lock (Store.Gate)
                    foreach (string s in Identities())
                    {
                        TrusteeInfo t;
                        if (r.Trustees.TryGetValue(s, out t))
                            p |= t.Privileges;
                    }
                return p;
            }
        }

        public bool HasAnyPrivileges(Privileges privileges) { return (Privileges & privileges) != 0; }
        public bool HasAllPrivileges(Privileges privileges) { return (Privileges & privileges) == privileges; }

        public bool PasswordHasExpired
        {
            get { return user != null && (user.MustChangePassword || PasswordDaysLeft() < 0); }
        }

        /// <summary>Days left before the password expires, within the repository's warning period; else -1.</summary>
        public int PasswordExpirationWarningDays
        {
            get
            {
                int left = PasswordDaysLeft();
                return left >= 0 && left <= Repo.Options.PasswordExpirationWarningDays ? left : -1;
            }
        }

        int PasswordDaysLeft()
        {
            int max = Repo.Options.MaximumPasswordAgeDays;
            if (user == null || max <= 0 || user.PasswordNeverExpires)
                return int.MaxValue;
            return max - (int)(DateTime.UtcNow - user.PasswordSet).TotalDays;
        }

        public void ChangePassword(string oldPassword, string newPassword)
        {
            RepositoryState r = Repo;
            lock (Store.Gate)
            {
                UserInfo stored = r.Table(typeof(AccountInfo)).OfType<UserInfo>().FirstOrDefault(u => user != null && u.Id == user.Id);
                if (stored == null || !stored.CanChangePassword || !stored.CheckPassword(oldPassword))
                    throw new ObnevioRepositoryException("The password could not be changed.", Errors.AccessDenied);
                if ((newPassword ?? "").Length < r.Options.MinimumPasswordLength)
                    throw new ObnevioRepositoryException("The new password is too short.", Errors.AccessDenied);
                stored.SetPassword(newPassword);
                stored.MustChangePassword = false;
                user = stored;
            }
        }

        public SessionLocale GetSessionLocale()
        {
            Repo.ToString();
            lock (Store.Gate)
            {
                if (info.Locale == null)
                    info.Locale = new SessionLocale();
                return info.Locale.Copy(this);
            }
        }

        public int GetDatabaseLCID()
        {
            Repo.ToString();
            return CultureInfo.GetCultureInfo(GetSessionLocale().LocaleName).LCID;
        }
    }

    /// <summary>A session as the server lists it.</summary>
    public class SessionInfo
    {
        static int next;
        internal readonly RepositoryState Repo;
        internal readonly List<LongOperation> Operations = new List<LongOperation>();
        internal SessionLocale Locale;
        internal bool Terminated;

        internal SessionInfo(RepositoryState repo, Session s)
        {
            Repo = repo;
            SessionId = Interlocked.Increment(ref next);
            UserName = s.UserName;
            ApplicationName = s.ApplicationName;
            IsReadOnly = s.IsReadOnly;
            RepositoryName = repo.Name;
            ClientHostName = Environment.MachineName;
            LastActivityUtc = DateTime.UtcNow;
        }

        public int SessionId { get; private set; }
        public string UserName { get; private set; }
        public string ApplicationName { get; private set; }
        public string ClientHostName { get; private set; }
        public string RepositoryName { get; private set; }
        public bool IsReadOnly { get; private set; }
        public DateTime LastActivityUtc { get; internal set; }
        public IEnumerable<LongOperation> Tasks { get { lock (Store.Gate) return Operations.ToList(); } }

        internal static void Terminate(ServerState server, int sessionId)
        {
            lock (Store.Gate)
            {
                SessionInfo s = server.Sessions.FirstOrDefault(x => x.SessionId == sessionId);
                if (s == null)
                    throw new ObjectNotFoundException(string.Format("The session {0} was not found.", sessionId));
                s.Terminated = true;
                server.Sessions.Remove(s);
            }
        }
    }

    [Flags]
    public enum SessionInfoFields { None = 0, Tasks = 1, Completed = 0xFF }

    public sealed class SessionInfoReader : InfoReader<SessionInfo> { internal SessionInfoReader(IEnumerable<SessionInfo> e) : base(e) { } }

    /// <summary>
    /// A task the server runs for a session. It stays running while it is polled: each Refresh
    /// takes it a quarter further, and the one that reaches 100 percent does the work (a failure
    /// leaves its error code). Cancel ends it with the work undone. It is kept until Close.
    /// </summary>
    public class LongOperation
    {
        const int Step = 25;
        internal RepositoryState Repo;
        internal object Result;
        readonly Func<LongOperation, object> work;
        readonly object poll = new object();
        bool cancelled;

        internal LongOperation(Session session, OperationType type, Func<LongOperation, object> work)
        {
            Repo = session.Repo;
            Session = session.Info;
            Type = type;
            Id = Guid.NewGuid();
            OperationBegan = DateTime.UtcNow;
            this.work = work;
            lock (Store.Gate)
                Session.Operations.Add(this);
        }

        public Guid Id { get; private set; }
        public OperationType Type { get; private set; }
        public SessionInfo Session { get; private set; }
        public DateTime OperationBegan { get; private set; }
        public int PercentComplete { get; private set; }
        public bool IsCompleted { get; private set; }
        public int ErrorCode { get; private set; }

        public static LongOperation Get(Guid id, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                LongOperation op = r.Server.Sessions.SelectMany(s => s.Operations).FirstOrDefault(o => o.Id == id && o.Repo == r);
                if (op == null)
                    throw new ObjectNotFoundException(string.Format("The operation {0} was not found.", id));
                return op;
            }
        }

        /// <summary>Polls the operation: it goes a step further, and does its work at the last step.</summary>
        public void Refresh()
        {
            lock (poll)
            {
                if (IsCompleted)
                    return;
                if (PercentComplete + Step < 100)
                {
                    PercentComplete += Step;
                    return;
                }
                try
                {
                    Result = work(this);
                }
                catch (ObnevioRepositoryException e)
                {
                    ErrorCode = e.ErrorCode == 0 ? Errors.InvalidEntryId : e.ErrorCode;
                }
                finally
                {
                    PercentComplete = 100;
                    IsCompleted = true;
                }
            }
        }

        /// <summary>Stops a running operation before it does its work.</summary>
        public void Cancel()
        {
            lock (poll)
                if (!IsCompleted)
                {
                    cancelled = true;
                    IsCompleted = true;
                }
        }

        /// <summary>Releases the operation; it can't be read afterwards.</summary>
        public void Close()
        {
            lock (Store.Gate)
                Session.Operations.Remove(this);
        }

        internal bool Cancelled { get { return cancelled; } }
    }

    public sealed class LongOperationReader : InfoReader<LongOperation> { internal LongOperationReader(IEnumerable<LongOperation> e) : base(e) { } }

    public enum OperationType
    {
        Unknown = -1, Search = 2, ExportVolume = 4, ImportVolume = 5, VolumeUpdate = 6, DTREE_DELETE = 10, DTREE_MOVE = 11,
        DocumentVerification = 18, DTREE_PROMOTE, DTREE_DEMOTE, LegacyExportVolume
    }

    /// <summary>Thrown when an object the call names does not exist.</summary>
    [Serializable]
    public class ObjectNotFoundException : ObnevioRepositoryException
    {
        public ObjectNotFoundException(string message) : base(message, Errors.NotFound) { }
    }

    public enum LocaleFormat { DateTime, Full, LongDateTimePattern, Mixed, MonthDayYearTimeServer, PrettyDate, ShortDateLongTime }

    /// <summary>Formats dates in a locale and time zone.</summary>
    public class OfflineLocale
    {
        public OfflineLocale(string localeName, string timeZoneId)
        {
            LocaleName = string.IsNullOrEmpty(localeName) ? "en-US" : localeName;
            TimeZoneId = timeZoneId;
            CalendarType = "gregorian";
        }

        public string LocaleName { get; set; }
        public string TimeZoneId { get; set; }
        public string CalendarType { get; set; }

        internal CultureInfo Culture
        {
            get
            {
                try { return CultureInfo.GetCultureInfo(LocaleName.Replace('_', '-')); }
                catch (CultureNotFoundException) { return CultureInfo.InvariantCulture; }
            }
        }

        /// <summary>Converts a UTC time to the locale's time zone.</summary>
        public DateTime ToLocalTime(DateTime utc)
        {
            TimeZoneInfo zone = TimeZoneInfo.Local;
            try { if (!string.IsNullOrEmpty(TimeZoneId)) zone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId); }
            catch (Exception) { }
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Unspecified), zone);
        }

        public string FormatCustom(DateTime utc, string pattern)
        {
            return ToLocalTime(utc).ToString(pattern, Culture);
        }
    }

    /// <summary>The locale settings of a session.</summary>
    public class SessionLocale : OfflineLocale
    {
        Session session;

        internal SessionLocale() : base("en-US", null)
        {
            DateTimeFormatInfo f = Culture.DateTimeFormat;
            ShortDatePattern = f.ShortDatePattern;
            LongTimePattern = f.LongTimePattern;
            ShortDateTimePattern = f.ShortDatePattern + " " + f.LongTimePattern;
            TokenSpelling = "en";
        }

        public string ShortDatePattern { get; set; }
        public string LongTimePattern { get; set; }
        public string ShortDateTimePattern { get; set; }
        public string TokenSpelling { get; set; }

        internal SessionLocale Copy(Session s)
        {
            SessionLocale c = (SessionLocale)MemberwiseClone();
            c.session = s;
            return c;
        }

        public void Save()
        {
            session.Repo.ToString();
            lock (Store.Gate)
                session.Info.Locale = Copy(null);
        }

        public void Refresh()
        {
            SessionLocale stored = session.GetSessionLocale();
            LocaleName = stored.LocaleName;
            TimeZoneId = stored.TimeZoneId;
            CalendarType = stored.CalendarType;
            ShortDatePattern = stored.ShortDatePattern;
            LongTimePattern = stored.LongTimePattern;
            ShortDateTimePattern = stored.ShortDateTimePattern;
            TokenSpelling = stored.TokenSpelling;
        }

        public string Format(DateTime utc, LocaleFormat format)
        {
            string pattern;
            switch (format)
            {
                case LocaleFormat.Full: pattern = Culture.DateTimeFormat.FullDateTimePattern; break;
                case LocaleFormat.LongDateTimePattern: pattern = Culture.DateTimeFormat.LongDatePattern + " " + LongTimePattern; break;
                case LocaleFormat.PrettyDate: pattern = Culture.DateTimeFormat.LongDatePattern; break;
                case LocaleFormat.MonthDayYearTimeServer: pattern = "MM/dd/yyyy " + LongTimePattern; break;
                case LocaleFormat.ShortDateLongTime: pattern = ShortDatePattern + " " + LongTimePattern; break;
                default: pattern = ShortDateTimePattern; break;
            }
            return utc == DateTime.MinValue ? "" : FormatCustom(utc, pattern);
        }

        public string Format(DateTime time, string pattern, int lcid, LocaleFormat format)
        {
            return time.ToString(string.IsNullOrEmpty(pattern) ? ShortDateTimePattern : pattern, CultureInfo.GetCultureInfo(lcid));
        }
    }
}

namespace Obnevio.RepositoryAccess.Admin
{
    public enum LicenseRegime { Traditional = 0, Retrieval = 1, FullFeatured = 2, Avante = 2, NamedUser = 3, UserBased = 4 }
    public enum SqlDbmsType { SqlServer2005 = 1, OracleSql = 3 }
    [Flags]
    public enum ChangeDatabaseOption { None = 0, UnmountBeforeChange = 1, VerifyRepositoryExists = 2 }
    public enum DetachRepositoryOptions { Detach = 0, KeepSystemDatabaseRegistration = 1, Delete = 2 }

    public sealed class ServerSessionInfoReader : InfoReader<SessionInfo> { internal ServerSessionInfoReader(IEnumerable<SessionInfo> e) : base(e) { } }

    public sealed class RepositoryRegistrationCollection : ReadOnlyCollection<RepositoryRegistration>
    {
        internal RepositoryRegistrationCollection(IEnumerable<RepositoryRegistration> e) : base(e.ToList()) { }
    }

    /// <summary>What a new or attached repository is made of.</summary>
    public class RepositoryProperties
    {
        public string Name { get; set; }
        public string RepositoryDirectory { get; set; }
        public SqlDbmsType Dbms { get; set; }
        public string DatabaseServer { get; set; }
        public string DatabaseName { get; set; }
        public bool IsCreateDatabase { get; set; }
        public string SqlUserId { get; set; }
        public string SqlPassword { get; set; }
        public string OracleDriver { get; set; }
        public string VolumeName { get; set; }
        public string VolumePath { get; set; }
        public string SearchDirectory { get; set; }
        public string SearchLanguage { get; set; }
        public string SearchUrl { get; set; }
        public int SearchPort { get; set; }
        public bool IsUpgradeCatalog { get; set; }

        internal void ApplyTo(RepositoryState repo)
        {
            if (!string.IsNullOrEmpty(RepositoryDirectory)) repo.Path = RepositoryDirectory;
            repo.Dbms = Dbms;
            repo.DatabaseServer = DatabaseServer;
            repo.DatabaseName = DatabaseName;
            repo.SqlUserId = SqlUserId;
            repo.OracleDriver = OracleDriver;
            if (!string.IsNullOrEmpty(VolumeName))
                repo.Content.AddVolume(VolumeName, VolumePath);
            if (!string.IsNullOrEmpty(SearchUrl) || SearchPort != 0)
                repo.Content.Catalog = new CatalogState { Server = SearchUrl, Port = SearchPort, Path = SearchDirectory, DefaultLanguage = SearchLanguage };
        }
    }

    /// <summary>Repository and file-system management on the server machine.</summary>
    public class ServerManagement
    {
        readonly Server server;
        public ServerManagement(Server server) { this.server = server; }
        public ServerManagement(string serverName) : this(new Server(serverName)) { }

        public void DetachRepository(string name, DetachRepositoryOptions options) { server.DetachRepository(name, options); }
        /// <summary>Deletes a repository; its open sessions (the caller's own among them) are ended.</summary>
        public void DeleteRepository(string name, DeleteRepositoryOptions options)
        {
            server.DetachRepository(name, options == DeleteRepositoryOptions.Detach ? DetachRepositoryOptions.Detach : DetachRepositoryOptions.Delete, true);
        }

        public ReadOnlyCollection<KeyValuePair<string, DriveType>> GetDriveLetters()
        {
            server.RequireAdministrator();
            return Repository.Drives();
        }

        public IEnumerable<string> GetDirectoryNames(string path)
        {
            server.RequireAdministrator();
            return Repository.Directories(path);
        }
    }

    public enum DeleteRepositoryOptions { Detach = 0, DeleteAll = 1 }

    /// <summary>The Windows accounts that administer the server.</summary>
    public class ServerAdminDatabase
    {
        readonly Server server;
        public ServerAdminDatabase(Server server) { this.server = server; }

        public void Refresh() { server.Refresh(); }

        public ServerAdminCollection GetServerAdminCollection()
        {
            lock (Store.Gate)
                return new ServerAdminCollection(server.State.Administrators.Select(a => new NTAccount(a)));
        }

        public void AddAdministratorAccount(NTAccount account)
        {
            server.RequireAdministrator();
            lock (Store.Gate)
                if (!server.State.Administrators.Contains(account.Value, StringComparer.OrdinalIgnoreCase))
                    server.State.Administrators.Add(account.Value);
        }

        public void RemoveAdministratorAccount(NTAccount account)
        {
            server.RequireAdministrator();
            lock (Store.Gate)
                server.State.Administrators.RemoveAll(a => string.Equals(a, account.Value, StringComparison.OrdinalIgnoreCase));
        }
    }

    public sealed class ServerAdminCollection : ReadOnlyCollection<NTAccount>
    {
        internal ServerAdminCollection(IEnumerable<NTAccount> e) : base(e.ToList()) { }
    }
}
