/*
 * Handles repository server administration. It lists repository servers, SQL servers and
 * databases, tests a database connection, and creates, attaches, detaches or re-points
 * repositories. Each method except IsConnected wraps one ServerHandler call in a Windows
 * impersonation context rebuilt from the serialized connection. The context is disposed in a
 * finally block, so it is released even when the call throws. Creating, attaching and detaching
 * also update the repositories registered in the session profile. IsConnected just asks the
 * session's ConnectionCache and uses no impersonation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using LfAuthenticationLib;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using RepAccessInterface;

namespace WebAdmin.QuickRetrieval
{
    public class CreateRepoService : QuickRetrievalType
    {
        public CreateRepoService() { }

        public CreateRepoService(HttpContext c)
        {
            this.Context = c;
        }


        /// <summary>
        /// Get all repository servers
        /// </summary>
        /// <returns></returns>
        public String[] GetAllLFServers()
        {
            // When no impersonation context is returned, the call still goes ahead and the finally
            // block skips disposal.
            ImpersonationContext ctx = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
           
            String[] rtnStr;
            try
            {
                // The parameterless ServerHandler is used for calls that name no target server.
                // Methods that act on one repository pass its server name to the constructor.
                rtnStr = new ServerHandler().GetAllLFServers();
            }
            finally
            {
                // If the call throws, the context is still disposed here.
                if (ctx != null)
                    ctx.Dispose();
            }

            return rtnStr;
        }

        /// <summary>
        /// Get all SQL servers
        /// </summary>
        /// <returns></returns>
        public String[] GetAllSQLServers()
        {

            ImpersonationContext ctx = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);


           

            String[] rtnStr;
            try
            {
                rtnStr = new ServerHandler().GetAllSQLServers();
            }
            finally
            {
                if (ctx != null)
                    ctx.Dispose();
            }

            return rtnStr;
        }

        /// <summary>
        /// GetAllSQLDatabases
        /// </summary>
        /// <returns></returns>
        public String[] GetAllSQLDatabases(String server, String user, String password)
        {

            ImpersonationContext ctx = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
                       
            String[] rtnStr;
            try
            {
                // The SQL login and password are forwarded to ServerHandler as given.
                rtnStr = new ServerHandler().GetAllSQLDatabases(server, user, password);
            }
            finally
            {
                if (ctx != null)
                    ctx.Dispose();
            }
            return rtnStr;
        }



        /// <summary>
        /// CreateRepository
        /// </summary>
        /// <returns></returns>
        public String[] CreateRepository(WebRepository repository)
        {
            ImpersonationContext ctx = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
                      
            String[] list;
            try
            {
                // Registration happens inside the try, after creation returns. A failed creation
                // therefore leaves the profile untouched, and the registration itself still runs
                // under impersonation.
                list = new ServerHandler(repository.ServerName).CreateRepository(repository);


                //add it to cache
                new SessionCache(Context.Session).GetProfileHelper().RegisterRepositories(repository.ServerName, new String[] { repository.Name });
            }
            finally
            {
                if (ctx != null)
                    ctx.Dispose();
            }
            return list;
        }

        /// <summary>
        /// ConnectToDBServer
        /// </summary>
        /// <returns></returns>
        public String[] ConnectToDBServer(String dataSource, String userId, String password)
        {
            ImpersonationContext ctx = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
                       
            String[] rtnStr;
            try
            {
                rtnStr = new ServerHandler().ConnectToDBServer(dataSource,userId,password);
            }
            finally
            {
                if (ctx != null)
                    ctx.Dispose();
            }
            return rtnStr;
        }

        /// <summary>
        /// AttachRepository
        /// </summary>
        /// <returns></returns>
        public String[] AttachRepository(WebRepository repository)
        {
            ImpersonationContext ctx = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            String[] rtnStr;
            try
            {
                // Unlike CreateRepository, the profile registration for an attached repository
                // runs after the finally block. It is outside impersonation and is skipped if the
                // attach throws.
                rtnStr = new ServerHandler(repository.ServerName).AttachRepository(repository);
            }
            finally
            {
                if (ctx != null)
                    ctx.Dispose();
            }

            //add it to cache
            new SessionCache(Context.Session).GetProfileHelper().RegisterRepositories(repository.ServerName, new String[] { repository.Name });           

            return rtnStr;
        }

        /// <summary>
        /// DetachRepository
        /// </summary>
        /// <returns></returns>
        public void DetachRepository(String serverName, String repoName)
        {
            ImpersonationContext ctx = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
            try
            {
                // The cache updates below run only if the detach returns without throwing.
                new ServerHandler(serverName).DetachRepository(repoName);
            }
            finally
            {
                if (ctx != null)
                    ctx.Dispose();
            }


            //remove it from cache
            new SessionCache(Context.Session).GetProfileHelper().UnRegisterRepositories(serverName, new String[] { repoName });
            // The application cache key is the server name plus "_Status", so detaching from
            // server Main removes "Main_Status". The whole server's entry is dropped, even though
            // only one repository changed.
            String key = serverName + "_Status";
            Context.Cache.Remove(key);
        }

        /// <summary>
        /// ChangeDBMSConnection
        /// </summary>
        /// <returns></returns>
        public int ChangeDBMSConnection(WebRepository repository, bool forceUnMount, bool verify)
        {
            ImpersonationContext ctx = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);

            int status;
            try
            {
                // The int status from the handler is returned unchanged. forceUnMount and verify
                // are forwarded without being interpreted here.
                status = new ServerHandler().ChangeDBMSConnection(repository, forceUnMount, verify);
            }
            finally
            {
                if (ctx != null)
                    ctx.Dispose();
            }

            return status;
        }

        /// <summary>
        /// Is the specified repository connected?
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public bool IsConnected(String serverName, String repoName)
        {
            // Answers from the session's ConnectionCache alone, without impersonation or a
            // ServerHandler.
            return ConnectionCache.GetCurrent(Context.Session).IsConnected(serverName, repoName);

        }



    }
}
