/*
 * Builds status overviews for the servers registered in the session's profile and forwards start
 * and stop requests for the LFS and LFFTSrv services to ServerSettingService. GetServerStats fans
 * the registered servers out through the Parallel.Invoke helper to GetServerStat, which turns any
 * exception from one server into an Unknown entry carrying the error text. As a result, one
 * unreachable server does not fail the whole list. GetServerList checks each server for
 * system-manager rights under impersonation and then rewrites the session's ServerList item on
 * every call, even when no servers are registered.
 */
using System;
using System.Linq;
using System.Web;
using RepAccessInterface;
using System.Collections.Generic;
using WebAdmin.Util.Threading;
using WebAdmin.SourceCode;
using WebAdmin.Util;
using WebAdminShared.DataObjects;
using LfAuthenticationLib;
using WebAdminUtil;
using System.Security.Principal;

namespace WebAdmin.QuickRetrieval
{
	public class ServerStatService:QuickRetrievalType
	{
        #region Constructors and Destructor
		public ServerStatService()
			: base()
		{ }

		public ServerStatService(HttpContext c)
		{
			Context = c;
		}

		#endregion

		#region Public Methods
        public ServerStat[] GetServerStats()
        {
            // The profile comes from a new SessionCache over this request's session, so the server
            // list is whatever that session holds.
            ProfileHelper profileHelper = new SessionCache(Context.Session).GetProfileHelper();
            RegisteredServer[] list = profileHelper.ServerList;
            var statlist = WebAdmin.Util.Threading.Parallel.Invoke<ServerStat,RegisteredServer>(list,(a => GetServerStat(a))).ToList();


            // Reports an empty result as an error whose message asks for servers to be added,
            // rather than returning an empty array.
            if (statlist.Count == 0)
            {
                throw new WebAdminException(WebAdminResources.Properties.Resources.STR_APPEND_SEVERS_TO_XML_FILE);
            }

            return statlist.ToArray();
        }

        public ServerInfo[] GetServerList()
        {
            ProfileHelper profileHelper = new SessionCache(Context.Session).GetProfileHelper();
            RegisteredServer[] list = profileHelper.ServerList;
            List<ServerInfo> infos = new List<ServerInfo>();
            string[] serverNames = list.Select(s => s.ServerName).ToArray();
            // Takes impersonation only when at least one server is registered, and one context
            // covers the whole loop.
            if (serverNames.Length > 0)
            {
                //Impersonate the user
                ImpersonationContext  context=WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
               try
               {
               foreach (string serverName in serverNames)
               {
                   ServerInfo info = new ServerInfo{Name=serverName,IsSM=WebNetUtil.IsSM(serverName)};
                   infos.Add(info);
               }
               }
               finally
               {
               if (context!=null)
               {
                   context.Dispose();
               }
               }
            }
            //update the user's server list in the session if needed
            new SessionCache(Context.Session).SetItem("ServerList", profileHelper.GetServerListForCookie(), null);
            return infos.ToArray();
        }

        /// <summary>
        /// Catches every exception from creating the handler or reading stats and returns a
        /// placeholder instead: status Unknown, an empty RepositoryList, and the exception's
        /// Message as ErrorMessage.
        /// </summary>
        private ServerStat GetServerStat(RegisteredServer server)
        {
            try
            {
                ServerHandler handler = new ServerHandler(server.ServerName);
                return handler.GetServerStats();
            }
            catch (Exception e)
            {
                ServerStat stat = new ServerStat();
                stat.ServerName = server.ServerName;
                stat.Status = ServerStatus.Unknown;
                stat.RepositoryList = new string[0];
                stat.ErrorMessage = e.Message;
                return stat;
            }
        }

        /// <summary>
        /// Stops the LFS service on the named server through ServerSettingService, which also takes
        /// and releases the impersonation.
        /// </summary>
        public ServerStatus StopServer(string name)
        {
            return new ServerSettingService(Context).ChangeServiceStatus(name, "LFS", SERVICE_CALLBACK_METHODS.Stop);
        }

        public ServerStatus StartServer(string name)
        {
            return new ServerSettingService(Context).ChangeServiceStatus(name, "LFS", SERVICE_CALLBACK_METHODS.Start);
        }

        /// <summary>
        /// Builds the result only from the session profile, with no call to any server. Each
        /// registered server gets its repositories from the profile, an empty error message and
        /// status Running.
        /// </summary>
        public FtsStat[] GetFtsStats()
        {
            List<FtsStat> stats = new List<FtsStat>();
            ProfileHelper profileHelper = new SessionCache(Context.Session).GetProfileHelper();
            FtsStat stat;
            foreach (var server in profileHelper.ServerList)
            {
                stat = new FtsStat();
                stat.RepositoryList = profileHelper.GetRepositories(server.ServerName).Select(rep => new FtsRepository 
                    { ServerName = server.ServerName, RepositoryName = rep.RepositoryName }).ToArray();
                stat.ServerName = server.ServerName;
                stat.ErrorMessage = "";
                stat.Status = ServerStatus.Running;
                stats.Add(stat);
            }
            return stats.ToArray();
        }

        /// <summary>
        /// Works like StopServer but targets the LFFTSrv service.
        /// </summary>
        public ServerStatus StopSearchServer(string name)
        {
            return new ServerSettingService(Context).ChangeServiceStatus(name, "LFFTSrv", SERVICE_CALLBACK_METHODS.Stop);
        }

        public ServerStatus StartSearchServer(string name)
        {
            return new ServerSettingService(Context).ChangeServiceStatus(name, "LFFTSrv", SERVICE_CALLBACK_METHODS.Start);
        }

		public ServerFtsDetail[] GetFtsDetails(string lfServer)
		{
            ServerFtsDetail[] ftsDetails = new ServerFtsDetail[5];
            for (int i = 0; i < ftsDetails.Length; i++)
                ftsDetails[i] = new ServerFtsDetail
                    {
                        RepositoryName = "Repository" + i,
                        FtsServerName = "FtsServer" + i,
                        Status = (ServerStatus) (i % 3)
                    };
            return ftsDetails;
		    
		}
		#endregion
	}
}
