/*
 * Keeps one repository connection per server and repository pair for each web session. The cache
 * object itself is stored in session state. Pages get connections through GetCurrent and
 * GetConnection. A missing or stale entry is rebuilt by Connect, which tries auto-login from the
 * stored profile or else throws NoCredentialsException so that the caller can ask for credentials.
 * Login and Disconnect replace or drop entries. Work on a pair runs under the lock object that
 * LockObject returns for that pair, and writes to the dictionary also lock the dictionary itself.
 * Session_End disposes the whole cache.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using Obnevio.RepositoryAccess;
using RepAccessInterface;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;

namespace WebAdmin
{
    public class ConnectionCache
    {
        #region keys
        /// <summary>
        /// Dictionary key for a server and repository pair, compared without regard to case, so
        /// "SRV1"/"Docs" and "srv1"/"docs" select the same connection.
        /// </summary>
        private class Key : IComparable<Key>
        {
            public readonly string Server;
            public readonly string Repository;

            internal Key(string server, string repos)
            {
                this.Server = server;
                this.Repository = repos;
            }

            #region IComparable<Key> Members

            /// <summary>
            /// Orders by server name first, and compares repository names only when the server
            /// names tie; the result is 0 only when both parts match ignoring case.
            /// </summary>
            public int CompareTo(Key other)
            {
                int i = String.Compare(this.Server, other.Server, StringComparison.CurrentCultureIgnoreCase);
                if (i == 0)
                {
                    i = String.Compare(this.Repository, other.Repository, StringComparison.CurrentCultureIgnoreCase);
                }
                return i;
            }

            #endregion IComparable<Key> Members

            /// <summary>
            /// A null argument or one of another type is never equal; otherwise equality is a
            /// CompareTo result of 0.
            /// </summary>
            public override bool Equals(object obj)
            {
                Key key = obj as Key;
                if (key == null)
                {
                    return false;
                }

                return this.CompareTo(key) == 0;
            }

            /// <summary>
            /// Lowercases both parts before hashing, so keys that differ only in case land in the
            /// same bucket; both names must be non-null here.
            /// </summary>
            public override int GetHashCode()
            {
                return Server.ToLowerInvariant().GetHashCode()
                    ^ Repository.ToLowerInvariant().GetHashCode();
            }

        }
        #endregion keys

        /// <summary>
        /// Name of the session slot that holds this session's cache; every static helper below
        /// reads or writes this same slot.
        /// </summary>
        private const string SessionKey = "ConnectionCache_{EBC7F9FE-51C5-4489-87FD-4A20C0FF5C30}";

        /// <summary>
        /// Maps each pair to its open connection; an entry is only added after a connect or login
        /// call has returned without throwing.
        /// </summary>
        Dictionary<Key, RepositoryConnection> m_dict = new Dictionary<Key, RepositoryConnection>();

        /// <summary>
        /// Private, so instances come only from Initialize, which also stores them in the session.
        /// </summary>
        private ConnectionCache()
        {
        }

        /// <summary>
        /// Returns the session's cache and creates one through Initialize on first use, so it can
        /// throw when that happens on a read-only session.
        /// </summary>
        internal static ConnectionCache GetCurrent(HttpSessionState Session)
        {
            ConnectionCache cache = Session[SessionKey] as ConnectionCache;
            if (cache == null)
            {
                cache = Initialize(Session);
            }
            return cache;
        }

        /// <summary>
        /// Safe to call repeatedly: an existing cache is returned unchanged, and a new one is
        /// created only when the slot is empty.
        /// </summary>
        internal static ConnectionCache Initialize(HttpSessionState Session)
        {
            ConnectionCache cache = Session[SessionKey] as ConnectionCache;
            if (cache == null)
            {
                // A read-only session cannot store a new cache, so the request must run with
                // writable session state.
                if (Session.IsReadOnly)
                {
                    throw new WebAdminRequiresRWException();
                }
                Session[SessionKey] = cache = new ConnectionCache();
            }
            return cache;
        }
        /// <summary>
        /// Returns the cached connection for the pair, or builds and connects a new one. The
        /// rebuilt connection is stored only when Connect succeeds, so a failed auto-login leaves
        /// the old entry in place.
        /// </summary>
        internal RepositoryConnection GetConnection(string server, string repoName, HttpSessionState SessionState)
        {
            RepositoryConnection conn = null;
            Exception exception = null;
            // The per-pair lock keeps two requests from connecting the same pair at once; the
            // inner lock on m_dict guards the dictionary itself.
            lock (LockObject.RetrieveLockObject(server, repoName))
            {
                try
                {
                    Key key = new Key(server, repoName);
                    bool found;
                    lock (m_dict)
                    {
                        found = m_dict.TryGetValue(key, out conn);
                    }
                    // An entry counts as stale when it has a Session whose Repository is null. An
                    // entry whose Session is null is returned as it is.
                    if (!found ||
                        conn.Session != null && conn.Session.Repository == null
                    )
                    {
                        conn = new RepositoryConnection();
                        // Connect either completes an auto-login or throws NoCredentialsException,
                        // so the line below runs only for a usable connection.
                        Connect(conn, server, repoName, SessionState);
                        lock (m_dict)
                        {
                            m_dict[key] = conn;
                        }
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                }
            }
            // A captured exception is rethrown after the lock block has been left; since this is
            // `throw exception`, its stack trace restarts in this method.
            if (exception != null)
            {
                throw exception;
            }
            return conn;
        }

        /// <summary>
        /// Same lookup and staleness test as GetConnection, but it never connects: a missing or
        /// stale entry always ends in NoCredentialsException.
        /// </summary>
        internal RepositoryConnection GetConnectionWithoutLogin(string server, string repoName)
        {
            RepositoryConnection conn = null;
            Exception exception = null;
            lock (LockObject.RetrieveLockObject(server, repoName))
            {
                try
                {
                    Key key = new Key(server, repoName);
                    if (!m_dict.TryGetValue(key, out conn) ||
                        conn.Session != null && conn.Session.Repository == null
                    )
                    {
                        throw new NoCredentialsException(server, repoName);
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                }
            }
            if (exception != null)
            {
                throw exception;
            }
            return conn;
        }

        public bool IsConnected(string server, string repoName)
        {
            bool result;
            RepositoryConnection conn;
            lock (LockObject.RetrieveLockObject(server, repoName))
            {
                Key key = new Key(server, repoName);
                result = m_dict.TryGetValue(key, out conn);
            }
            // True only for an entry whose Session and Session.Repository are both set; a missing
            // entry gives false.
            return result && conn.Session != null && conn.Session.Repository != null;
        }


        /// <summary>
        /// Replaces any cached connection for the pair with one opened using the given credentials,
        /// then applies the user's language and the profile's time zone to it.
        /// </summary>
        public void Login(string server, string repoName, string username, string password, AuthType authType, string userLang, HttpContext c)
        {
            // The SSL setting comes from the profile's registered server entry, so the server must
            // already be registered there.
            bool useSSL = new SessionCache(c.Session).GetProfileHelper().GetServer(server).UseSSL;
            lock (LockObject.RetrieveLockObject(server, repoName))
            {
                RepositoryConnection conn;
                Key key = new Key(server, repoName);
                if (m_dict.TryGetValue(key, out conn))
                {
                    // Passing false drops the old connection but keeps the stored Windows
                    // credentials used by auto-login.
                    Disconnect(server, repoName, false);
                }
                conn = new RepositoryConnection();
                // If this throws, nothing is stored, and because the old entry was already removed
                // the pair is left with no connection.
                conn.ConnectToRepository(repoName, server, username, password, authType, useSSL);
                lock (m_dict)
                {
                    m_dict[key] = conn;
                }
                ProfileHelper profileHelper = new SessionCache(c.Session).GetProfileHelper();
                conn.ChangeLocale(userLang);

                // For backwards compatibility, the old version of WebAdmin is storing a
                // concatenation of the TimeZone's ID + DisplayName, separated by a colon ':'.
                if (profileHelper.TimeZone != null && profileHelper.TimeZone.Length > 0)
                {
                    string timezoneId = profileHelper.TimeZone;
                    // Only the part after the first colon is passed on: a stored "A:B" gives "B",
                    // and a value with no colon is passed whole.
                    int colon = profileHelper.TimeZone.IndexOf(':');
                    if (colon >= 0)
                    {
                        timezoneId = profileHelper.TimeZone.Substring(colon + 1);
                    }

                    // Hijri dates are on only when the profile stores the string "1".
                    conn.ChangeTimeZone(timezoneId, (profileHelper.UseHijri == "1"));
                }
            }
        }

        /// <summary>
        /// Tries to attach a session to conn without prompting for credentials, and returns true
        /// when either path produced one.
        /// </summary>
        public bool AutoLogin(RepositoryConnection conn, Authentication auth, string server, string repoName, HttpSessionState SessionState)
        {
            bool ret = false;
            ProfileHelper profileHelper = new SessionCache(SessionState).GetProfileHelper();
            bool useSSL = profileHelper.GetServer(server).UseSSL;
            // For Windows-authenticated repositories, it first connects with empty user name and
            // password; any failure is ignored and the next path is tried.
            if (auth.AuthType == AuthType.Windows)
            {
                try
                {
                    conn.ConnectToRepository(repoName, server, "", "", AuthType.Windows, useSSL);
                    ret = true;
                }
                catch (Exception)
                {
                }
            }
            // Falls back to a session built from the stored Windows auth code; a null result
            // leaves ret false.
            if (!ret)
            {
                Session session = WindowsAuthentication.MakeConnectionFromAuthCode(server, repoName);
                if (session != null)
                {
                    conn.Session = session;
                    ret = true;
                }
            }
            // Locale, time zone and date format are applied in one try block, so a failure there
            // loses the later settings but still reports a successful login.
            if (ret)
            {
                try
                {
                    ProfileHelper profileHelper1 = new SessionCache(SessionState).GetProfileHelper();
                    conn.ChangeLocale(profileHelper1.Language);
                    if (profileHelper1.TimeZone != null && profileHelper1.TimeZone.Length > 0)
                    {
                        string timezoneId = profileHelper1.TimeZone;
                        int colon = profileHelper1.TimeZone.IndexOf(':');
                        if (colon >= 0)
                        {
                            timezoneId = profileHelper1.TimeZone.Substring(colon + 1);
                        }
                        conn.ChangeTimeZone(timezoneId, (profileHelper1.UseHijri == "1"));
                    }
                    // Date and time formats come from the current request's "d" and "t" values.
                    conn.ChangeDateFormat(HttpContext.Current.Request["d"],
                      HttpContext.Current.Request["t"]);
                }
                catch (Exception)
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Reports expiry for the cached connection's user. An entry must have a non-null Session,
        /// because its UserName is read.
        /// </summary>
        public WebExpired PasswordHasExpired(string server, string repoName)
        {
            RepositoryConnection conn;
            lock (LockObject.RetrieveLockObject(server, repoName))
            {
                Key key = new Key(server, repoName);
                if (m_dict.TryGetValue(key, out conn))
                {
                    WebExpired expired = new WebExpired();
                    expired.IsExpired = conn.PasswordHasExpired();
                    expired.UserName = conn.Session.UserName;
                    return expired;
                }
            }
            // The connection has been removed. Maybe this session is idle for a long time.
            // Returns false so that client side code will redirect to login.aspx.
            WebExpired expired2 = new WebExpired();
            expired2.IsExpired = false;
            expired2.UserName = null;
            return expired2;
        }

        /// <summary>
        /// Returns -1 when the pair has no cached connection; otherwise it returns the connection's
        /// own value.
        /// </summary>
        public int PasswordExpirationWarningDays(string server, string repoName)
        {
            RepositoryConnection conn;
            lock (LockObject.RetrieveLockObject(server, repoName))
            {
                Key key = new Key(server, repoName);
                if (m_dict.TryGetValue(key, out conn))
                {
                    return conn.PasswordExpirationWarningDays();
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns -1 when the pair has no cached connection; otherwise it returns the result code
        /// of the connection's password change.
        /// </summary>
        public int ChangePassword(string server, string repoName, string oldPassword, string newPassword)
        {
            RepositoryConnection conn;
            lock (LockObject.RetrieveLockObject(server, repoName))
            {
                Key key = new Key(server, repoName);
                if (m_dict.TryGetValue(key, out conn))
                {
                    return conn.ChangeaPassword(oldPassword, newPassword);
                }
            }
            return -1;
        }


        /// <summary>
        /// Used only by GetConnection. It either leaves conn logged in through AutoLogin or throws
        /// NoCredentialsException.
        /// </summary>
        private void Connect(RepositoryConnection conn, string server, string repoName, HttpSessionState SessionState)
        {
            ProfileHelper helper = new SessionCache(SessionState).GetProfileHelper();
            {
                // Create repository if the registry doesn't have it.
                RegisteredRepository repository = helper.GetRepository(server, repoName);
                // An unknown repository triggers a query of the server for all of its
                // repositories, and all of them are registered in the profile before the lookup is
                // repeated.
                if (repository == null)
                {
                    ServerHandler serverHandler = new ServerHandler(server);
                    string[] names = serverHandler.GetAllRepositories();
                    helper.RegisterServer(serverHandler, false);
                    helper.RegisterRepositories(server, names);
                }
            }
            // If the repository is still not registered, or auto-login is off or fails, control
            // falls through to the throw below with an empty message.
            RegisteredRepository repos = helper.GetRepository(server, repoName);
            string exp = "";
            if (repos != null)
            {
                try
                {
                    if (new SessionCache(SessionState).GetProfileHelper().AutoLoginChecked)
                    {
                        Authentication auth = new Authentication();
                        auth.AuthType = repos.AuthType;
                        auth.Repos = repos.RepositoryName;
                        auth.Server = repos.ServerName;
                        bool bAuto = AutoLogin(conn, auth, server, repoName, SessionState);
                        if (bAuto)
                            return;
                    }
                }
                catch (Exception ex)
                {
                    // The message of any auto-login exception is carried in the
                    // NoCredentialsException, so the login prompt can show why the automatic
                    // attempt failed.
                    exp = ex.Message;
                }
            }

            // If cached credentials are not available, throw exception requesting caller to
            // prompt for new credentials. 
            throw new NoCredentialsException(server, repoName, exp);
        }

        /// <summary>
        /// Closes and removes the pair's connection if there is one. With RemoveAutoLogin set, it
        /// also deletes the stored Windows credentials, even when no connection was cached.
        /// </summary>
        internal void Disconnect(string ServerName, string RepositoryName, bool RemoveAutoLogin)
        {
            lock (LockObject.RetrieveLockObject(ServerName, RepositoryName))
            {
                RepositoryConnection conn;
                Key key = new Key(ServerName, RepositoryName);
                if (m_dict.TryGetValue(key, out conn))
                {
                    conn.DisconnectRepository();
                    lock (m_dict)
                    {
                        m_dict.Remove(key);
                    }
                }
                if (RemoveAutoLogin)
                {
                    WindowsAuthentication.RemoveCredentials(ServerName, RepositoryName);
                }
            }
        }

        /// <summary>
        /// Called from Session_End. The cache is taken out of the session before its connections
        /// are closed.
        /// </summary>
        internal static void DisposeCurrent(HttpSessionState Session)
        {
            ConnectionCache cache = Session[SessionKey] as ConnectionCache;
            if (cache != null)
            {
                if (cache != null)
                {
                    Session.Remove(SessionKey);
                    cache.Dispose();
                }
            }
        }

        /// <summary>
        /// Does nothing when the session has no cache; otherwise it applies the locale to every
        /// cached connection.
        /// </summary>
        internal static void ChangeCurrentLocale(HttpSessionState Session, string locale)
        {
            ConnectionCache cache = Session[SessionKey] as ConnectionCache;
            if (cache != null)
            {
                cache.ChangeLocale(locale);
            }
        }

        /// <summary>
        /// Does nothing when the session has no cache; otherwise it applies the time zone and Hijri
        /// flag to every cached connection.
        /// </summary>
        internal static void ChangeCurrentTimeZone(HttpSessionState Session, string id, bool useHijri)
        {
            ConnectionCache cache = Session[SessionKey] as ConnectionCache;
            if (cache != null)
            {
                cache.ChangeTimeZone(id, useHijri);
            }
        }

        /// <summary>
        /// Disconnects every cached connection, ignoring per-connection failures so that one error
        /// does not leave the rest open.
        /// </summary>
        private void Dispose()
        {
            foreach (RepositoryConnection conn in m_dict.Values)
            {
                try
                {
                    conn.DisconnectRepository();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Each connection gets its own try block, so one failing connection does not stop the
        /// others from being updated.
        /// </summary>
        private void ChangeLocale(string locale)
        {
            foreach (RepositoryConnection conn in m_dict.Values)
            {
                try
                {
                    conn.ChangeLocale(locale);
                }
                catch (Exception)
                {
                }
            }
        }

        private void ChangeTimeZone(string id, bool useHijri)
        {
            foreach (RepositoryConnection conn in m_dict.Values)
            {
                try
                {
                    conn.ChangeTimeZone(id, useHijri);
                }
                catch (Exception)
                {
                }
            }
        }

    }
}
