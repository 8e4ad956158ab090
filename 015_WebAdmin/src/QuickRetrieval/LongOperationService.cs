/*
 * Lists long-running operations for a server and repository as a paged jqGrid, and cancels
 * operations by ID. Both calls go through the long-operation handler of the session's cached
 * connection.
 */
using System.Linq;

using WebAdmin;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;

namespace WebAdmin.QuickRetrieval
{
    public class LongOperationService : QuickRetrievalType
    {
        public LongOperationService()
        {
        }

        public LongOperationService(System.Web.HttpContext c)
        {
            this.Context = c;
        }

        private ILongOperation GetLongOperationHandler(string serverName, string repoName)
        {
            IRepositoryConnection conn = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
            return conn.LongOperation();
        }

        public JqGrid<WebLongOperation> GetLongOperations(JqRequestData data, string serverName, string repoName)
        {
            WebLongOperation[] webOp = GetLongOperationHandler(serverName, repoName).GetLongOperations();
            // The handler's full array is paged and sorted in memory.
            return new JqGridHandler().Process<WebLongOperation>(data, webOp.ToList());
        }

        public void Cancel(string servrName, string repoName, string[] ids)
        {
            // All of the given IDs go to the handler in a single cancel call.
            GetLongOperationHandler(servrName, repoName).Cancel(ids);
        }
    }
}
