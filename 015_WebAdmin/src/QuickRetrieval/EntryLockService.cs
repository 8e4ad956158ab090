/*
 * Lists entry locks in a jqGrid and releases selected locks. Each call goes through an IEntryLock
 * handler taken from the session's cached connection.
 */
using System;
using System.Linq;
using System.Web;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;


namespace WebAdmin.QuickRetrieval
{
    public class EntryLockService : QuickRetrievalType
    {
        public EntryLockService() { }

        public EntryLockService(HttpContext c)
        {
            this.Context = c;
        }

        IEntryLock GetEntryLockHandler(String server, String repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(server, repoName, Context.Session);
            return iRepoCon.EntryLock();
        }

        public JqGrid<WebEntryLock> GetEntryLocks(String serverName, String repoName, JqRequestData reqData)
        {
            IEntryLock entryLockHandler = GetEntryLockHandler(serverName, repoName);
            // reqData is passed by ref, so the handler may change the grid request. Process then
            // receives the updated request.
            WebEntryLock[] locks = entryLockHandler.GetEntryLocks(ref reqData);
            return new JqGridHandler().Process<WebEntryLock>(reqData, locks.ToList<WebEntryLock>());
        }


        public void ReleaseLocks(String serverName, String repoName, WebEntryLock[] entrys)
        {
            IEntryLock entryLockHandler = GetEntryLockHandler(serverName, repoName);
            // Whole WebEntryLock objects from the page are sent back to the handler, not just
            // their ids.
            entryLockHandler.ReleaseLocks(entrys);
        }
    }
}
