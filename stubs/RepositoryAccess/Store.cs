// Stands in for the repository server's client library (Obnevio.RepositoryAccess): the in-memory
// repository server behind it. It lives for the life of the process and starts from a seed file:
//   - environment variable OBNEVIO_REPOSITORY_SEED, else
//   - appSettings key "Obnevio.RepositoryAccess.Seed" (in the host's App.config / Web.config), else
//   - RepositoryServer.seed.xml beside Obnevio.RepositoryAccess.dll.
// A relative path is taken from the application base directory. A server name the seed doesn't
// hold can't be reached.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml.Linq;
using Obnevio.RepositoryAccess.Admin;

namespace Obnevio.RepositoryAccess
{
    /// <summary>The in-memory servers, loaded once from the seed.</summary>
    internal static class Store
    {
        internal static readonly object Gate = new object();
        static List<ServerState> servers;

        internal static List<ServerState> Servers
        {
            get
            {
                lock (Gate)
                {
                    if (servers == null)
                        servers = XDocument.Load(SeedPath()).Root.Elements("Server").Select(e => new ServerState(e)).ToList();
                    return servers;
                }
            }
        }

        static string SeedPath()
        {
            string path = Environment.GetEnvironmentVariable("OBNEVIO_REPOSITORY_SEED");
            if (string.IsNullOrEmpty(path))
                path = ConfigurationManager.AppSettings["Obnevio.RepositoryAccess.Seed"];
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "RepositoryServer.seed.xml");
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }

        /// <summary>
        /// Finds a server by name (and port, when one is given), as a connect would; a loopback
        /// address reaches the server named localhost.
        /// </summary>
        internal static ServerState Connect(string name, int port)
        {
            IPAddress address;
            if (IPAddress.TryParse(name, out address) && IPAddress.IsLoopback(address))
                name = "localhost";
            ServerState s = Servers.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)
                && (port == 0 || port == x.Port || port == x.SecurePort));
            if (s == null)
                throw new ObnevioRepositoryException(string.Format("Could not connect to the repository server {0}.", name), Errors.ServerUnavailable);
            return s;
        }

        internal static RepositoryState Repo(RepositoryRegistration reg)
        {
            ServerState s = Connect(reg.ServerName, reg.Port);
            RepositoryState r;
            lock (Gate)
                if (s.Repositories.TryGetValue(reg.Name ?? "", out r))
                    return r;
            throw new ObnevioRepositoryException(string.Format("The repository {0} does not exist on {1}.", reg.Name, reg.ServerName), Errors.RepositoryNotFound);
        }

        internal static RepositoryState FindRepo(Func<RepositoryState, bool> match)
        {
            lock (Gate)
                return Servers.SelectMany(s => s.Repositories.Values).FirstOrDefault(match);
        }

        // typed table access on a repository's object tables
        internal static T Get<T>(Session s, int id) where T : InfoBase
        {
            lock (Gate)
            {
                InfoBase o = s.Repo.Table(typeof(T)).FirstOrDefault(x => x.Id == id);
                if (o == null)
                    throw new ObnevioRepositoryException(string.Format("The object {0} was not found.", id), Errors.NotFound);
                return (T)o.Copy(s);
            }
        }

        internal static T Get<T>(Session s, string name) where T : InfoBase
        {
            lock (Gate)
            {
                InfoBase o = s.Repo.Table(typeof(T)).FirstOrDefault(x => string.Equals(x.Key, name, StringComparison.OrdinalIgnoreCase));
                if (o == null)
                    throw new ObnevioRepositoryException(string.Format("The object \"{0}\" was not found.", name), Errors.NotFound);
                return (T)o.Copy(s);
            }
        }

        internal static List<T> All<T>(Session s) where T : InfoBase
        {
            lock (Gate)
                return s.Repo.Table(typeof(T)).Select(x => (T)x.Copy(s)).ToList();
        }

        /// <summary>
        /// Creates a new object in the session's repository from info. With freeName, a taken name
        /// gets the first free " (n)" suffix from 2 up (clones and pastes yield a new object);
        /// without, a taken name is refused.
        /// </summary>
        internal static T Create<T>(T info, bool freeName, Session s) where T : InfoBase
        {
            T copy = (T)info.Copy(s);
            copy.Id = 0;
            lock (Gate)
            {
                if (freeName && copy.Key != null)
                {
                    List<InfoBase> table = s.Repo.Table(copy.Table);
                    T named = copy;
                    for (int i = 2; table.Any(x => string.Equals(x.Key, named.Key, StringComparison.OrdinalIgnoreCase)); i++)
                    {
                        named = (T)copy.Copy(s);
                        named.AddSuffix(string.Format(" ({0})", i));
                    }
                    copy = named;
                }
                copy.Save();
            }
            return copy;
        }

        internal static void Delete<T>(Session s, int id) where T : InfoBase
        {
            T o = Get<T>(s, id);
            o.Delete();
            o.Save();
        }

        internal static ObnevioRepositoryException Denied()
        {
            return new ObnevioRepositoryException("Access denied.", Errors.AccessDenied);
        }
    }

    /// <summary>Error codes the stand-in server raises.</summary>
    internal static class Errors
    {
        internal const int InvalidEntryId = 9001, ObjectExists = 9009, InUse = 9013, NotFound = 9016, RepositoryNotFound = 9024,
            AccessDenied = 9027, NotServerAdministrator = 0x235d, TagInUse = 9120, LinkTypeInUse = 9213,
            FormLogicRuleExists = 9230, ServerUnavailable = 9250, SessionTerminated = 9251, NotLoggedIn = 9252;
    }

    /// <summary>One repository server of the seed.</summary>
    internal sealed class ServerState
    {
        internal readonly Dictionary<string, string> Props = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<string> Features;
        internal readonly Dictionary<string, RepositoryState> Repositories = new Dictionary<string, RepositoryState>(StringComparer.OrdinalIgnoreCase);
        internal readonly Dictionary<string, RepositoryState> Detached = new Dictionary<string, RepositoryState>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<string> Administrators;
        internal readonly List<SessionInfo> Sessions = new List<SessionInfo>();
        internal readonly List<NamedUser> NamedUsers = new List<NamedUser>();
        internal readonly List<NamedDevice> NamedDevices = new List<NamedDevice>();
        internal readonly List<ObnevioNamedUser> ObnevioNamedUsers = new List<ObnevioNamedUser>();
        internal readonly Dictionary<string, Audit.ServerTimeStampAuthority> TimeStampAuthorities = new Dictionary<string, Audit.ServerTimeStampAuthority>(StringComparer.OrdinalIgnoreCase);
        internal int NextSessionId = 1;

        internal ServerState(XElement e)
        {
            foreach (XAttribute a in e.Attributes())
                Props[a.Name.LocalName] = a.Value;
            Features = e.Elements("Feature").Select(f => f.Value).ToList();
            Administrators = e.Elements("ServerAdministrator").Select(f => (string)f.Attribute("account")).ToList();
            foreach (XElement r in e.Elements("Repository"))
            {
                RepositoryState repo = new RepositoryState(this, (string)r.Attribute("name"), (string)r.Attribute("path"));
                foreach (XElement a in r.Elements("Administrator"))
                    repo.AddAdministrator((string)a.Attribute("name"), (string)a.Attribute("password"));
                repo.Content.Seed(r);
                Repositories[repo.Name] = repo;
            }
        }

        internal string Name { get { return Str("Name"); } }
        internal int Port { get { return Int("Port"); } }
        internal int SecurePort { get { return Int("SecurePort"); } }
        internal string Str(string key) { string v; return Props.TryGetValue(key, out v) ? v : null; }
        internal int Int(string key) { int i; return int.TryParse(Str(key), out i) ? i : 0; }
    }

    /// <summary>One repository: its object tables and settings.</summary>
    internal sealed class RepositoryState
    {
        internal readonly ServerState Server;
        internal string Name, Path, DatabaseServer, DatabaseName, SqlUserId, OracleDriver;
        internal SqlDbmsType Dbms = SqlDbmsType.SqlServer2005;
        internal bool Locked;
        internal readonly string DomainSid;
        internal int NextRid = 1000;
        readonly Dictionary<Type, List<InfoBase>> tables = new Dictionary<Type, List<InfoBase>>();
        readonly Dictionary<Type, int> nextIds = new Dictionary<Type, int>();
        internal readonly Dictionary<string, TrusteeInfo> Trustees = new Dictionary<string, TrusteeInfo>();
        internal readonly Dictionary<string, string> StringOptions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal RepositoryOptions Options = new RepositoryOptions();
        internal readonly RepositoryContent Content = new RepositoryContent();

        internal RepositoryState(ServerState server, string name, string path)
        {
            Server = server;
            Name = name;
            Path = path;
            DatabaseName = name;
            DatabaseServer = server.Name;
            Random r = new Random(name.GetHashCode() ^ server.Name.GetHashCode());
            DomainSid = string.Format("S-1-5-21-{0}-{1}-{2}", r.Next(1, int.MaxValue), r.Next(1, int.MaxValue), r.Next(1, int.MaxValue));
            Content.Init(this);
        }

        internal List<InfoBase> Table(Type t)
        {
            List<InfoBase> list;
            if (!tables.TryGetValue(t, out list))
                tables[t] = list = new List<InfoBase>();
            return list;
        }

        internal int NextId(Type t)
        {
            int n;
            nextIds.TryGetValue(t, out n);
            nextIds[t] = ++n;
            return n;
        }

        internal void AddAdministrator(string name, string password)
        {
            UserInfo admin = new UserInfo { Name = name };
            admin.SetPassword(password);
            admin.Sid = new System.Security.Principal.SecurityIdentifier(DomainSid + "-500");
            admin.Id = NextId(typeof(AccountInfo));
            Table(typeof(AccountInfo)).Add(admin);
            Trustees[admin.Sid.Value] = new TrusteeInfo { Sid = admin.Sid, Privileges = Privileges.All, FeatureRights = FeatureRights.All, IsSecured = true };
        }
    }

    /// <summary>Base of the *Info objects a repository stores: read by GetInfo, changed, then Save.</summary>
    public abstract class InfoBase
    {
        bool deleting;

        /// <summary>The session the object is read through and saved to; null for a detached definition.</summary>
        public Session Session { get; set; }
        public int Id { get; internal set; }
        public bool IsComplete { get { return true; } }

        /// <summary>The unique name within its table, or null when names may repeat.</summary>
        internal virtual string Key { get { return null; } }
        internal virtual Type Table { get { return GetType(); } }
        internal virtual InfoBase Clone() { return (InfoBase)MemberwiseClone(); }
        /// <summary>Appends a suffix to the name that makes up the Key.</summary>
        internal virtual void AddSuffix(string suffix) { throw new NotSupportedException(); }
        internal virtual void OnDelete(RepositoryState repo) { }
        internal virtual void OnSave(RepositoryState repo) { }

        internal InfoBase Copy(Session s)
        {
            InfoBase c = Clone();
            c.Session = s;
            c.deleting = false;
            return c;
        }

        /// <summary>Marks the object for deletion; Save performs it.</summary>
        public void Delete() { deleting = true; }

        public void Refresh() { Refresh(true); }

        /// <summary>Reloads the stored state of the object.</summary>
        public void Refresh(bool full)
        {
            InfoBase stored;
            lock (Store.Gate)
                stored = RequireSession().Repo.Table(Table).FirstOrDefault(x => x.Id == Id);
            if (stored == null)
                throw new ObnevioRepositoryException(string.Format("The object {0} was not found.", Id), Errors.NotFound);
            InfoBase c = stored.Copy(Session);
            for (Type t = GetType(); t != typeof(object); t = t.BaseType)
                foreach (System.Reflection.FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(this, f.GetValue(c));
        }

        internal Session RequireSession()
        {
            if (Session == null)
                throw new ObnevioRepositoryException("The object is not attached to a session.", Errors.NotLoggedIn);
            return Session;
        }

        public virtual void Save()
        {
            RepositoryState repo = RequireSession().Repo;
            lock (Store.Gate)
            {
                List<InfoBase> table = repo.Table(Table);
                int at = table.FindIndex(x => x.Id == Id);
                if (deleting)
                {
                    if (at < 0)
                        throw new ObnevioRepositoryException(string.Format("The object {0} was not found.", Id), Errors.NotFound);
                    OnDelete(repo);
                    table.RemoveAt(at);
                    deleting = false;
                    return;
                }
                if (Key != null && table.Any(x => x.Id != Id && string.Equals(x.Key, Key, StringComparison.OrdinalIgnoreCase)))
                    throw new ObnevioRepositoryException(string.Format("An object named \"{0}\" already exists.", Key), Errors.ObjectExists);
                if (Id > 0 && at < 0)
                    throw new ObnevioRepositoryException(string.Format("The object {0} was not found.", Id), Errors.NotFound);
                OnSave(repo);
                if (at < 0)
                {
                    Id = repo.NextId(Table);
                    table.Add(Copy(null));
                }
                else
                    table[at] = Copy(null);
            }
        }
    }

    /// <summary>Base of the *Reader enumerations: a snapshot of what the server held.</summary>
    public class InfoReader<T> : IEnumerable<T>, IDisposable
    {
        readonly List<T> items;
        internal InfoReader(IEnumerable<T> items) { this.items = items.ToList(); }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        public void Dispose() { }
        public void Close() { }
    }

    /// <summary>The exception the client library raises for every server error.</summary>
    [Serializable]
    public class ObnevioRepositoryException : Exception
    {
        public ObnevioRepositoryException(string message) : base(message) { }
        public ObnevioRepositoryException(int errorCode) : this(string.Format("Repository error {0}.", errorCode), errorCode) { }
        public ObnevioRepositoryException(string message, int errorCode) : base(message) { ErrorCode = errorCode; }
        public int ErrorCode { get; private set; }
    }

    public enum ObnevioRepositoryExceptionErrorCode
    {
        lfRepositoryErrorInvalidEntryId = Errors.InvalidEntryId,
        lfRepositoryErrorFormLogicRuleExists = Errors.FormLogicRuleExists
    }
}
