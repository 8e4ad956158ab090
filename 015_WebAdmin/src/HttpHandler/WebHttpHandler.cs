/*
 * Base class for session-aware HTTP handlers that need repository facets. Each protected
 * Get...Handler method looks up the session's ConnectionCache, takes the connection for the given
 * server and repository, and returns one facet of it. The facets are trustees, users, groups,
 * Windows or LDAP accounts, fields, templates, tags, document links, public stamps, locations,
 * cycles, cutoffs, retention schedules or events. Implementing IRequiresSessionState makes ASP.NET
 * provide read/write session state to derived handlers, which these lookups depend on. A
 * serializer and an error object are also kept for derived handlers.
 */
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using WebAdminShared.Interfaces;
using System.Web.Script.Serialization;
namespace WebAdmin.HttpHandler
{
    public class WebHttpHandler : HttpHandlerBaseClass, IRequiresSessionState
    {

        /// <summary>
        //return the trustee handler for specific server and repository.
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        protected ITrustee GetTrusteeHandler(string serverName, string repoName, HttpSessionState session)
        {
            // Cache and connection are both reached through the session passed in, so callers hand
            // over the current request's session, as ExportHttpHandler does with context.Session.
            // Each call repeats the lookup, so two calls in one request do two lookups.
            var connectionCache = ConnectionCache.GetCurrent(session);
            // Whether a connection is created or reused is decided inside
            // ConnectionCache.GetConnection; this method keeps nothing itself.
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            //cache and fetched it.
            return repositoryConnection.Trustee();
            
        }

        /// <summary>
        /// User, group, Windows and LDAP getters all return ITrustee, differing only in which
        /// connection method supplies it.
        /// </summary>
        protected ITrustee GetUserHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.LFUser();
        }

        protected ITrustee GetGroupHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.LFGroup();
        }

        protected ITrustee GetWindowsHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.LFWindows();
        }

        protected ITrustee GetLDAPHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.LFLDAP();
        }


        /// <summary>
        /// The remaining getters follow the same two-step lookup and store nothing on the handler
        /// between calls.
        /// </summary>
        protected IField GetFieldHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);

            return repositoryConnection.Field();
        }

        protected ITemplate GetTemplateHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.Template();
        }

        protected ITag GetTagHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.Tag();
        }

        protected IDocLink GetDocLinkHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.DocLink();
        }

        protected IPublicStamp GetPublicStampHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.PublicStamp();
        }

        protected ILocation GetLocationHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.Location();
        }

        protected ICycle GetCycleHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.Cycle();
        }

        protected ICutoff GetCutoffHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.Cutoff();
        }

        protected IRetSchedule GetRetScheduleHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.RetSchedule();
        }

        protected IEvent GetEventHandler(string serverName, string repoName, HttpSessionState session)
        {
            var connectionCache = ConnectionCache.GetCurrent(session);
            IRepositoryConnection repositoryConnection = connectionCache.GetConnection(serverName, repoName, session);
            return repositoryConnection.Event();
        }

        /// <summary>
        /// JavaScriptSerializer writes public fields, so _error serializes as an object with one
        /// Error member, for example {"Error":null} until Error is set.
        /// </summary>
        protected JavaScriptSerializer _json = new JavaScriptSerializer();
        protected Response _error = new Response();
        /// <summary>
        /// Minimal error payload type. Being protected internal, it is visible to derived handlers
        /// and to the rest of the assembly.
        /// </summary>
        protected internal class Response
        {
            public string Error;
        }
    }


    

  
}
