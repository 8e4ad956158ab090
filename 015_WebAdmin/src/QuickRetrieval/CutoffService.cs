using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;


namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Cutoff rule management with session clipboard copy and paste, mirroring the event service.
    /// </summary>
    public class CutoffService : QuickRetrievalType
    {

        public CutoffService() { }

        public CutoffService(HttpContext c)
        {
            this.Context = c;
        }

        /// <summary>
        /// The server and repository must already be connected in this session's cache.
        /// </summary>
        ICutoff GetCutoffHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName, Context.Session);
            return iRepoCon.Cutoff();
        }


        /// <summary>
        /// Get list of Cutoffs in the repository
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public JqGrid<WebCutoff> GetCutoffs(JqRequestData data, String serverName, String repoName)   
        {
            ICutoff cutoffHandler = GetCutoffHandler(serverName, repoName);
            WebCutoff[] list = cutoffHandler.GetCutoffs();
            JqGrid<WebCutoff> gridData = new JqGridHandler().Process<WebCutoff>(data, list.ToList<WebCutoff>());
            // userdata is replaced, so anything the grid handler put there is dropped.
            gridData.userdata = new Dictionary<string, object>();
            // The paste flag is true for any cutoff copy in the clipboard, whatever repository it
            // came from.
            gridData.userdata["enablePaste"] = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Cutoff) != null ? true : false;

            return gridData;
        }

        /// <summary>
        /// Delete existing Cutoffs in the repository
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="ids[]"></param>
        /// <returns></returns>
        public void DeleteCutoffs(String serverName, String repoName, int[] ids)        
        {
            ICutoff cutoffHandler = GetCutoffHandler(serverName, repoName);

            cutoffHandler.DeleteCutoffs(ids);

        }
        /// <summary>
        /// Copy select cutoffs into the clipboard
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public void CopyCutoffs(String serverName, String repoName, String[] ids)       
        {
            ClipboardObject co = new ClipboardObject();
            co.ServerName = serverName;
            co.RepoName = repoName;
            co.IDs = ids;

            ClipboardCache.GetCurrent(Context.Session).SetObject(co, ClipboardObjectType.Cutoff);

        }

        /// <summary>
        /// Paste cutoffs
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public void PasteCutoffs(String serverName, String repoName)    
        {
            // Nothing happens when no cutoff rules have been copied.
            ClipboardObject co = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Cutoff);
            if (co != null)
            {
                // Reads from the copy's source repository, which must still have a cached
                // connection.
                IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(co.ServerName, co.RepoName, Context.Session);
                // Writes into the repository passed as arguments.
                ICutoff cutoffHandler = GetCutoffHandler(serverName, repoName);
                cutoffHandler.PasteCutoffs(co, iRepoCon);
            }

        }

        /// <summary>
        /// Get Cutoff by Id
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public WebCutoff GetCutoffById(String serverName, String repoName, int id)     
        {

            ICutoff cutoffHandler = GetCutoffHandler(serverName, repoName);
            return cutoffHandler.GetCutoffById(id);
        }

        /// <summary>
        /// Edit Cutoff
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="id"></param>
        /// <param name="webCutoff"></param>
        /// <returns></returns>
        public void EditCutoffById(String serverName, String repoName, int id, WebCutoff webCutoff)  
        {
            ICutoff cutoffHandler = GetCutoffHandler(serverName, repoName);
            cutoffHandler.EditCutoffById(id, webCutoff);
        }

        /// <summary>
        /// Create Cutoff
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="webCutoff"></param>
        /// <returns></returns>
        public int CreateCutoff(String serverName, String repoName, WebCutoff webCutoff)  
        {
            ICutoff cutoffHandler = GetCutoffHandler(serverName, repoName);
            return cutoffHandler.CreateCutoff(webCutoff);
        }

        /// <summary>
        /// Get Cutoff information
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public WebCutoff GetCutoffInformation(String serverName, String repoName)  
        {
            ICutoff cutoffHandler = GetCutoffHandler(serverName, repoName);
            return cutoffHandler.GetCutoffInformation();
        }
    }
}
