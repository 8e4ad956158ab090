using System;

namespace WebAdmin
{
    /// <summary>
    /// Stores information about the repository list for the WebAdmin
    /// </summary>
    public struct RepositoryListCookie
    {
        /// <summary>
        /// The name of the server containing the repositories
        /// </summary>
        public string Server;

        /// <summary>
        /// Array of repositories associated with the server
        /// </summary>
        public string[] RepositoryList;
    }

    /// <summary>
    /// Stores information about the server list
    /// </summary>
    public struct ServerListCookie
    {
        /// <summary>
        /// List of servers
        /// </summary>
        public string[] ServerList;
    }
}
