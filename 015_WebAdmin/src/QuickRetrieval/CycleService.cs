using System;
using System.Linq;
using System.Web;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;

namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Cycle management; copy and paste go through the session clipboard under the Cycle type.
    /// </summary>
    public class CycleService : QuickRetrievalType
    {

        public CycleService() { }

        public CycleService(HttpContext c)
        {
            this.Context = c;
        }

        ICycle GetCycleHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName, Context.Session);
            return iRepoCon.Cycle();
        }

        /// <summary>
        /// Get list of Cycles in the repository
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public JqGrid<WebCycle> GetCycles(JqRequestData data, String serverName, String repoName)
        {
            // The whole cycle list is fetched; paging is done by the grid handler.
            ICycle cHandler = GetCycleHandler(serverName, repoName);

            WebCycle[] list = cHandler.GetCycles();
            return new JqGridHandler().Process<WebCycle>(data, list.ToList<WebCycle>());
        }

        /// <summary>
        /// Delete existing Cycles in the repository
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="ids[]"></param>
        /// <returns></returns>
        public void DeleteCycles(String serverName, String repoName, int[] ids)
        {
            ICycle cHandler = GetCycleHandler(serverName, repoName);

            cHandler.DeleteCycles(ids);

        }

        /// <summary>
        /// Copy select cycles into the clipboard
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public void CopyCycles(String serverName, String repoName, String[] ids)
        {
            ClipboardObject co = new ClipboardObject();
            co.ServerName = serverName;
            co.RepoName = repoName;
            co.IDs = ids;

            ClipboardCache.GetCurrent(Context.Session).SetObject(co, ClipboardObjectType.Cycle);

        }

        /// <summary>
        /// Paste cycles
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public void PasteCycles(String serverName, String repoName)
        {
            // An empty clipboard makes paste do nothing.
            ClipboardObject co = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Cycle);
            if (co != null)
            {
                // The source connection is taken from the session cache using the server and
                // repository saved at copy time.
                IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(co.ServerName, co.RepoName, Context.Session);
                ICycle cHandler = GetCycleHandler(serverName, repoName);
                cHandler.PasteCycles(co, iRepoCon);
            }

        }

        /// <summary>
        /// HasClipboardObjects
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public bool HasClipboardObjects(String serverName, String repoName)
        {
            // True only when the copied cycles came from a different server or repository. A copy
            // from this same repository returns false.
            ClipboardObject co = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Cycle);
            if (co != null)
            {
                // Server and repository names are compared exactly, so names differing only in
                // letter case count as different.
                if (co.ServerName != serverName)
                    return true;
                if (co.RepoName != repoName)
                    return true;
            }

            return false;

        }

        /// <summary>
        /// Get Cycle by Id
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public WebCycle GetCycleById(String serverName, String repoName, int id)
        {

            ICycle cHandler = GetCycleHandler(serverName, repoName);
            return cHandler.GetCycleById(id);
        }

        /// <summary>
        /// Edit Cycle
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="id"></param>
        /// <param name="webCycle"></param>
        /// <returns></returns>
        public void EditCycleById(String serverName, String repoName, int id, WebCycle webCycle)
        {
            ICycle cHandler = GetCycleHandler(serverName, repoName);
            cHandler.EditCycleById(id, webCycle);
        }

        /// <summary>
        /// Create Cycle
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="webCycle"></param>
        /// <returns></returns>
        public int CreateCycle(String serverName, String repoName, WebCycle webCycle)
        {
            ICycle cHandler = GetCycleHandler(serverName, repoName);
            return cHandler.CreateCycle(webCycle);
        }

    }
}
