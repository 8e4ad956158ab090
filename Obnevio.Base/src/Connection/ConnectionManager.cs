namespace Obnevio.Connection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Obnevio.Connection.Lfso;

    /// <summary>
    /// Keeps the repository sessions that shared connections use: one for each server,
    /// repository, user (and password) and access, named by an instance id (given to the connection's
    /// ConnectionInfo) so it can be closed when it goes bad.
    /// </summary>
    public static class ConnectionManager
    {
        private static readonly object gate = new object();
        private static readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Whether connections are opened secure (SSL): the server's setting once known, null
        /// leaving it to each connection.
        /// </summary>
        public static bool? CreateWithSSL { get; set; }

        /// <summary>
        /// Ends the shared session with this instance id; the next shared connection with its
        /// settings logs in again.
        /// </summary>
        public static void CloseConnection(string instanceId)
        {
            lock (gate)
            {
                foreach (KeyValuePair<string, Session> entry in sessions.Where(s => s.Value.InstanceId == instanceId).ToList())
                {
                    sessions.Remove(entry.Key);
                    entry.Value.Connection.Terminate();
                }
            }
        }

        internal static LFConnection Open(ConnectionInfo information, LfsoVersion version)
        {
            List<LFConnectionError> errors = new List<LFConnectionError>();
            if (!information.Shared)
            {
                LFSO91Lib.LFConnection own = LFConnection.LogIn(information, errors);
                information.SetInstanceId(Guid.NewGuid().ToString("B"));
                return Wrap(own, information, false, errors);
            }

            string key = string.Join("|", information.Server, information.Repository,
                information.WindowsAuthentication ? "\\" + Environment.UserName : information.User + "|" + information.Password, information.ReadOnly);
            lock (gate)
            {
                Session session;
                if (sessions.TryGetValue(key, out session) && information.CheckForTermination && session.Connection.IsTerminated)
                {
                    sessions.Remove(key);
                    session = null;
                }
                if (session == null)
                {
                    session = new Session(LFConnection.LogIn(information, errors), Guid.NewGuid().ToString("B"));
                    sessions[key] = session;
                }
                information.SetInstanceId(session.InstanceId);
                return Wrap(session.Connection, information, true, errors);
            }
        }

        private static LFConnection Wrap(LFSO91Lib.LFConnection connection, ConnectionInfo information, bool shared, List<LFConnectionError> errors)
        {
            LFConnection result = new LFConnection(connection, information, shared);
            result.ConnectionErrors.AddRange(errors);
            return result;
        }

        private sealed class Session
        {
            public Session(LFSO91Lib.LFConnection connection, string instanceId)
            {
                this.Connection = connection;
                this.InstanceId = instanceId;
            }

            public LFSO91Lib.LFConnection Connection { get; private set; }

            public string InstanceId { get; private set; }
        }
    }
}
