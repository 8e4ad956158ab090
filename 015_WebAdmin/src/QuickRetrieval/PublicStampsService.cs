/*
 * Wraps public-stamp operations for one repository. Each operation gets the IPublicStamp handler
 * from the session's cached connection for that server and repository, and no impersonation
 * context is taken. Copy stores the server, repository and IDs in the session clipboard under
 * PublicStamp. Paste then opens connections to both the recorded source and the target.
 */
using System.Web;

using WebAdminShared;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using WebAdmin;

namespace WebAdmin.QuickRetrieval
{
    public class PublicStampsService : QuickRetrievalType
    {
        public PublicStampsService()
        {
        }

        public PublicStampsService(HttpContext c)
        {
            Context = c;
        }

        IPublicStamp GetPublicStamp(string serverName, string repoName)
        {
            IRepositoryConnection connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
            return connection.PublicStamp();
        }

        public bool GetPriStamps(string serverName, string repoName)
        {
            return GetPublicStamp(serverName, repoName).GetPriStamps();
        }

        public PublicStampInfo GetStamps(string serverName, string repoName)
        {
            return GetPublicStamp(serverName, repoName).GetAllStamps();
        }

        public void DeleteStamp(string serverName, string repoName, string[] ids)
        {
            GetPublicStamp(serverName, repoName).DeleteStamp(ids);
        }

        public void EditStamp(string serverName, string repoName, WebPublicStamp stamp)
        {
            GetPublicStamp(serverName, repoName).EditStamp(stamp);
        }

        public void CreateStamp(string serverName, string repoName, WebPublicStamp stamp)
        {
            // The session must hold a WebPublicStamp under "CurrentStamp", and its Data replaces
            // whatever Data the caller sent. If the entry is missing, the cast yields null and
            // reading Data throws a NullReferenceException.
            stamp.Data = ((WebPublicStamp)(Context.Session["CurrentStamp"])).Data;
            GetPublicStamp(serverName, repoName).CreateStamp(stamp);
        }
        public void CopyStamps(string server, string repoName, string[] ids)
        {
            ClipboardObject o = new ClipboardObject();

            o.ServerName = server;
            o.RepoName = repoName;
            o.IDs = ids;

            ClipboardCache cache = ClipboardCache.GetCurrent(Context.Session);
            cache.SetObject(o, ClipboardObjectType.PublicStamp);
        }

        public void PasteAccounts(string server, string repoName)
        {
            ClipboardCache cache = ClipboardCache.GetCurrent(Context.Session);
            ClipboardObject o = cache.GetObject(ClipboardObjectType.PublicStamp);

            // Nothing happens when no stamps are on the clipboard. The source connection comes
            // from the clipboard's server and repository, so stamps can be pasted into a different
            // repository or server.
            if (o != null)
            {
                IRepositoryConnection source = ConnectionCache.GetCurrent(Context.Session).GetConnection(o.ServerName, o.RepoName, Context.Session);

                GetPublicStamp(server, repoName).PasteStamps(o, source);
            }
        }
    }
}
