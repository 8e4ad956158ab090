namespace Obnevio.Connection
{
    using System;

    /// <summary>
    /// What a connection to a repository is opened with: where, as whom, and how.
    /// </summary>
    [Serializable]
    public class ConnectionInfo
    {
        public string Server { get; set; }

        public string Repository { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public bool WindowsAuthentication { get; set; }

        public string ApplicationName { get; set; }

        /// <summary>
        /// Open the connection for reading only.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Let other users of the same settings share the open connection.
        /// </summary>
        public bool Shared { get; set; }

        /// <summary>
        /// Check, while the connection is used, whether the workflow instance it serves was
        /// terminated.
        /// </summary>
        public bool CheckForTermination { get; set; }

        /// <summary>
        /// The id of the instance the connection serves (empty until set).
        /// </summary>
        public string InstanceId { get; private set; } = string.Empty;

        public void SetInstanceId(string instanceId)
        {
            this.InstanceId = instanceId ?? string.Empty;
        }

        public ConnectionProfile ToProfile()
        {
            ConnectionProfile profile = new ConnectionProfile(string.Empty, this.Server, this.Repository, this.User, this.Password);
            profile.WindowsAuthentication = this.WindowsAuthentication;
            profile.ApplicationName = this.ApplicationName;
            return profile;
        }
    }
}
