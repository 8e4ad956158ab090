/*
 * Serves the doc link administration pages. It lists, reads, creates, edits and deletes doc links,
 * checks the manage privilege, and copies links between repositories through a per-session
 * clipboard. Each repository operation gets an IDocLink handler from the session's cached
 * connection and forwards to it. Copying records only the source server, repository and ids.
 * Pasting reopens the source connection and hands it, with the target handler, to PasteDocLinks.
 * The list method reports in the grid userdata whether a doc link copy is waiting, so the page can
 * enable its paste action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Diagnostics;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using RepAccessInterface;

namespace WebAdmin.QuickRetrieval
{
    public class DocLinkService : QuickRetrievalType
    {

        public DocLinkService() { }

        public DocLinkService(HttpContext c)
        {
            this.Context = c;
        }

        /// <summary>
        /// Asks the per-session ConnectionCache for the connection to this server and repository,
        /// then returns its doc link facade. Each public method repeats this lookup.
        /// </summary>
        IDocLink GetDocLinkHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName, Context.Session);
            return iRepoCon.DocLink();
        }

        /// <summary>
        /// Get list of DocLinks
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public JqGrid<WebDocLink> GetAllDocLinks(JqRequestData data, String serverName, String repoName)
        {
            IDocLink dHandler = GetDocLinkHandler(serverName, repoName);
            WebDocLink[] list = dHandler.GetAllDocLinks();

            // userdata is replaced with a new dictionary, so anything Process may have set there
            // is discarded. enablePaste is true whenever any doc link copy is on the clipboard,
            // even one taken from this same repository.
            JqGrid<WebDocLink> gridData = new JqGridHandler().Process<WebDocLink>(data, list.ToList<WebDocLink>());
            gridData.userdata = new Dictionary<string, object>();
            gridData.userdata["enablePaste"] = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.DocLink) != null ? true : false;
            return gridData;
            
        }

        /// <summary>
        /// Get DocLink by Id
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public WebDocLink GetDocLinkById(String serverName, String repoName, String id)
        {
            IDocLink dHandler = GetDocLinkHandler(serverName, repoName);
            return dHandler.GetDocLinkById(id);
        }

        /// <summary>
        /// Delete DocLinks
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="ids[]"></param>
        /// <returns></returns>
        public void DeleteDocLinks(String serverName, String repoName, String[] ids)
        {
            IDocLink dHandler = GetDocLinkHandler(serverName, repoName);
            dHandler.DeleteDocLinks(ids);
        }

        /// <summary>
        /// copy
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="ids[]"></param>
        /// <returns></returns>
        public void CopyDocLinks(String serverName, String repoName, String[] ids)
        {
            // The clipboard holds only the source server, repository and ids, not copies of the
            // links themselves.
            ClipboardObject co = new ClipboardObject();
            co.ServerName = serverName;
            co.RepoName = repoName;
            co.IDs = ids;

            // The entry is stored in the session clipboard under the DocLink object type, which is
            // the key that PasteDocLinks and GetAllDocLinks read back.
            ClipboardCache.GetCurrent(Context.Session).SetObject(co, ClipboardObjectType.DocLink);

        }

        /// <summary>
        /// Paste DocLinks
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public void PasteDocLinks(String serverName, String repoName)
        {
            // With no doc link on the clipboard, the paste does nothing and reports nothing. This
            // method never clears the clipboard, so the same copy can be pasted more than once.
            ClipboardObject co = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.DocLink);
            if (co != null)
            {
                // The source connection comes from the clipboard's server and repository. The
                // method's parameters name the destination.
                IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(co.ServerName, co.RepoName, Context.Session);
                IDocLink iDoc = GetDocLinkHandler(serverName, repoName);
                iDoc.PasteDocLinks(co, iRepoCon);
            }



        }

        /// <summary>
        /// Edit DocLink
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="link"></param>
        /// <returns></returns>
        public void EditDocLink(String serverName, String repoName, WebDocLink link)
        {
            // The whole WebDocLink is forwarded. Doc link ids are strings here, unlike the int ids
            // of the other list services.
            IDocLink dHandler = GetDocLinkHandler(serverName, repoName);
            dHandler.EditDocLink(link);
        }

        /// <summary>
        /// Create DocLink
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="link"></param>
        /// <returns></returns>
        public void CreateDocLink(String serverName, String repoName, WebDocLink link)
        {
            IDocLink dHandler = GetDocLinkHandler(serverName, repoName);
            dHandler.CreateDocLink(link);
        }

        /// <summary>
        /// HasManagePrivilege
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public Boolean HasManagePrivilege(String serverName, String repoName)
        {
            IDocLink dHandler = GetDocLinkHandler(serverName, repoName);
            return dHandler.HasManagePrivilege();
        }

       
    }
}
