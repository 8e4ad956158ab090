/*
 * Forwards recycle-bin operations for a server and repository to the IRecycleBin handler of the
 * session's cached repository connection. The handler is fetched anew on each call, and no
 * impersonation is used. Listing returns a jqGrid result, while purge, restore, option and
 * privilege calls pass their arguments and results through unchanged.
 */
using System.Linq;
using System.Web;

using WebAdminShared;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdmin;

namespace WebAdmin.QuickRetrieval
{
    public class RecycleBinService : QuickRetrievalType
    {
        public RecycleBinService()
        {
        }

        public RecycleBinService(HttpContext c)
        {
            Context = c;
        }

        WebAdminShared.Interfaces.IRecycleBin GetRecycleBin(string server, string repoName)
        {
            IRepositoryConnection connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(server, repoName, Context.Session);
            return connection.RecycleBin();
        }

        public JqGrid<RecycleBinEntry> GetContentsJq(string server, string repoName, JqRequestData reqData)
        {
            // The same request data goes both to the server's GetContents and to
            // JqGridHandler.Process, which then builds the grid from the returned entries.
            RecycleBinEntry[] entries = GetRecycleBin(server, repoName).GetContents(reqData);
            return new JqGridHandler().Process(reqData, entries.ToList<RecycleBinEntry>());
        }

        public bool PurgeEntries(string server, string repoName, WebRecycleBin[] entryList)
        {
            // The boolean comes straight from the server call and is neither checked nor altered
            // here.
            return GetRecycleBin(server, repoName).PurgeEntries(entryList);
        }

        public void RestoreEntries(string server, string repoName, WebRecycleBin[] entryList)
        {
            GetRecycleBin(server, repoName).RestoreEntries(entryList);
        }

        public void RestorePages(string server, string repoName, WebRecycleBin[] entryList)
        {
            // RestorePages uses the same entry array type as RestoreEntries but calls a separate
            // server method.
            GetRecycleBin(server, repoName).RestorePages(entryList);
        }

        public WebRecycleBinOptions GetRecycleBinConfigInfo(string server, string repoName)
        {
            return GetRecycleBin(server, repoName).GetRecycleBinConfigInfo();
        }

        public void SetRecycleBinConfigInfo(string server, string repoName, WebRecycleBinOptions option)
        {
            GetRecycleBin(server, repoName).SetRecycleBinConfigInfo(option);
        }

        public WebRecycleBinPrivilege GetPriInfo(string server, string repoName)
        {
            return GetRecycleBin(server, repoName).GetPriInfo();
        }
    }
}
