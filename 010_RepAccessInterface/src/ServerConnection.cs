/*
 * Keeps a server name that is set only at construction, and builds a new named-user handler around
 * this connection each time NamedUser is read.
 */
using WebAdminShared.Interfaces;

namespace RepAccessInterface
{
    public class ServerConnection
    {
        private string m_serverName;

        public string ServerName
        {
            get { return m_serverName; }
        }

        public ServerConnection(string serverName)
        {
            m_serverName = serverName;
        }
        

        public INamedUser NamedUser
        {
            get { return new NamedUserHandler(this); }
        }
    }
}
