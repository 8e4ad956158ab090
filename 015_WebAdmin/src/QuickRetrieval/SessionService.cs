/*
 * Lists and terminates connections at two levels. Whole-server connections go through a
 * ServerHandler while impersonating the user, and repository connections go through the session
 * handler of the cached repository connection. Grid results are shaped by JqGridHandler from the
 * full connection array. CheckSysManager answers whether the current user administers a server,
 * choosing between a network check and the session's admin-role cache by product type.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Web;
using LfAuthenticationLib;
using RepAccessInterface;
using WebAdmin.SourceCode;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdminUtil;

namespace WebAdmin.QuickRetrieval
{
    public class SessionService:QuickRetrievalType
    {
		#region Constructors and Destructor
		public SessionService()
			: base()
		{ }

		public SessionService(HttpContext c)
		{
			Context = c;
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Resolves the session's cached connection for the pair on every call; the class keeps no
		/// handler of its own.
		/// </summary>
		ISession GetSessionHandler(string serverName, string repoName)
		{
			IRepositoryConnection repoConn = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);

			return repoConn.RepositorySession();
		}
		#endregion

		public bool HasManageSesssionPrivilege(string serverName, string repoName)
		{
			return GetSessionHandler(serverName, repoName).HasManageSesssionPrivilege();
		}

        public JqGrid<WebConnection> GetServerConnections(JqRequestData reqData,string serverName)
        {
            //Impersonate the user
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            WebConnection[] conns;
            try
            {
                ServerHandler handler= new ServerHandler(serverName);
                conns = handler.GetCurrentConnections();
            }
            finally
            {
                if (context != null)
                {
                    context.Dispose();
                }
            }
            
            
            // Grid shaping happens after the impersonation context is disposed; only the fetch
            // runs inside it.
            return new JqGridHandler().Process<WebConnection>(reqData, conns.ToList());
        }

        public JqGrid<WebConnection> GetRepositoryConnections(JqRequestData reqData, string serverName, string repoName)
        {
            WebConnection[] conns = this.GetSessionHandler(serverName, repoName).GetCurrentConnections();
            return new JqGridHandler().Process<WebConnection>(reqData, conns.ToList());
        }

        public void TerminateServerConnection(String serverName, int[] sessionIds)
        {
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            try
            {
                ServerHandler handler=new ServerHandler(serverName);
                handler.TerminateConnection(sessionIds);
            }
            finally
            {
                if (context != null)
                {
                    context.Dispose();
                }
            }
        }

        public void TerminateRepositoryConnection(string serverName,string repoName, int[] sessionIds)
        {
			GetSessionHandler(serverName, repoName).TerminateConnection(sessionIds);
        }



		public Boolean CheckSysManager(String server,LFProductType type)
		{
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
			Boolean b;
			try
			{
				// For Webadmin the answer comes from WebNetUtil.IsSM. For any other product, the
				// admin-role cache is asked with the current Windows identity name, read while the
				// impersonation context is held.
				if (type == LFProductType.Webadmin)
				{
					b = WebNetUtil.IsSM(server);
				}
				else
				{
					b = (AdminRoleCache.GetCurrent(Context.Session).IsAdmin(type, server, WindowsIdentity.GetCurrent().Name));
				}
			}
			finally
			{
				if (context!=null)
				{
					context.Dispose();
				}
			}
            return b;
        }
        public void CreateSessionObject()
        {
            // Writes a fixed string value into the session state under a fixed key.
            Context.Session["something"] = "To Set Session";            
        }

    }
}
