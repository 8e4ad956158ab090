namespace Obnevio.Connection.Lfso
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// A connection logged in to a repository. A connection opened with ConnectionInfo.Shared
    /// uses the session of the program's other shared connections with the same settings (see
    /// ConnectionManager); closing it leaves that session open.
    /// </summary>
    public class LFConnection : LFObject
    {
        private readonly LFRepository repository;
        private readonly bool shared;
        private bool closed;

        internal LFConnection(LFSO91Lib.LFConnection connection, ConnectionInfo information, bool shared)
            : base(connection)
        {
            this.ConnectionInformation = information;
            this.shared = shared;
            this.repository = new LFRepository(connection.Database) { Connection = this };
            this.ConnectionErrors = new List<LFConnectionError>();
            this.TerminateOnClose = true;
        }

        /// <summary>
        /// Opens a connection with the newest client library.
        /// </summary>
        public static LFConnection OpenConnection(ConnectionInfo information)
        {
            return OpenConnection(information, LfsoVersion.Default);
        }

        /// <summary>
        /// Opens a connection; a login the server refuses throws its LFSO error.
        /// </summary>
        public static LFConnection OpenConnection(ConnectionInfo information, LfsoVersion version)
        {
            return ConnectionManager.Open(information, version);
        }

        /// <summary>
        /// Logs in with the settings and out again: throws when they do not work.
        /// </summary>
        public static void Validate(ConnectionInfo information)
        {
            ConnectionInfo own = information.ToProfile().ToConnectionInfo();
            own.Shared = false;
            using (OpenConnection(own))
            {
            }
        }

        public ConnectionInfo ConnectionInformation { get; private set; }

        /// <summary>
        /// The messages the server gave while the connection was opened.
        /// </summary>
        public List<LFConnectionError> ConnectionErrors { get; private set; }

        /// <summary>
        /// End the session when the connection is closed (a shared one's session stays open).
        /// </summary>
        public bool TerminateOnClose { get; set; }

        public override LFRepository Repository
        {
            get { return this.repository; }
        }

        public string ServerName
        {
            get { return this.Connection.ServerName; }
        }

        public string ApplicationName
        {
            get { return this.Connection.ApplicationName; }
        }

        private LFSO91Lib.LFConnection Connection
        {
            get { return (LFSO91Lib.LFConnection)this.BackingObject; }
        }

        public void Close()
        {
            if (!this.closed)
            {
                this.closed = true;
                if (!this.shared && this.TerminateOnClose)
                {
                    this.Connection.Terminate();
                }
            }
        }

        public override void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Logs in to the repository with the settings.
        /// </summary>
        internal static LFSO91Lib.LFConnection LogIn(ConnectionInfo information, List<LFConnectionError> errors)
        {
            LFSO91Lib.LFApplication application = new LFSO91Lib.LFApplicationClass();
            LFSO91Lib.LFDatabase database = application.GetServerByName(information.Server).GetDatabaseByName(information.Repository);
            LFSO91Lib.LFConnection connection = new LFSO91Lib.LFConnectionClass();
            connection.UserName = information.WindowsAuthentication ? Environment.UserName : information.User;
            connection.Password = information.WindowsAuthentication ? string.Empty : information.Password;
            if (!string.IsNullOrEmpty(information.ApplicationName))
            {
                connection.ApplicationName = information.ApplicationName;
            }
            connection.Shared = information.Shared;
            if (ConnectionManager.CreateWithSSL.HasValue)
            {
                connection.Secure = ConnectionManager.CreateWithSSL.Value;
            }
            connection.LicenseType = information.ReadOnly ? LFSO91Lib.License_Type.ReadOnly : LFSO91Lib.License_Type.Full;
            connection.Create(database);

            if (connection.CheckPasswordExpiration())
            {
                errors.Add(new LFConnectionError(string.Format(CultureInfo.CurrentCulture, "The password of {0} has expired.", connection.UserName), true));
            }
            int days = connection.CheckPasswordWarning();
            if (days >= 0)
            {
                errors.Add(new LFConnectionError(string.Format(CultureInfo.CurrentCulture, "The password of {0} expires in {1} day(s).", connection.UserName, days), false));
            }
            return connection;
        }
    }
}
