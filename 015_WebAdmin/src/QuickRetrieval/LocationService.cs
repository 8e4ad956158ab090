/*
 * Forwards location operations for a named server and repository to the location handler of the
 * session's cached connection. Copy and paste go through the session clipboard under the Location
 * key. CopyLocations records the source server, repository and IDs, and PasteLocations opens that
 * source connection and hands it to the destination's handler. The grid listing also reports
 * whether anything is available to paste.
 */
using System.Collections.Generic;
using System.Linq;

using WebAdmin;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using RepAccessInterface;

namespace WebAdmin.QuickRetrieval
{
    public class LocationService : QuickRetrievalType
    {

        public LocationService()
        {
        }

        public LocationService(System.Web.HttpContext c)
        {
            this.Context = c;
        }

        /// <summary>
        /// Each call fetches the connection from the session cache rather than holding a handler in
        /// a field.
        /// </summary>
        private ILocation GetLocationHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection conn = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName, Context.Session);
            return conn.Location();
        }

        public JqGrid<WebLocation> GetLocations(JqRequestData data, string serverName, string repoName)
        {
            WebLocation[] locations = GetLocationHandler(serverName, repoName).GetLocations();
            JqGrid<WebLocation> grid = new JqGridHandler().Process<WebLocation>(data, locations.ToList());
            grid.userdata = new Dictionary<string, object>();
            // Paste is enabled in the grid only when this session has copied locations; copied
            // fields are kept under a separate key.
            grid.userdata["enablePaste"] = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Location) == null ? false : true;
            return grid;
        }

        public void DeleteLocations(string serverName, string repoName, int[] ids)
        {
            GetLocationHandler(serverName, repoName).DeleteLocations(ids);
        }

        public WebLocation GetLocationById(string serverName, string repoName, int id)
        {
            return GetLocationHandler(serverName, repoName).GetLocationById(id);
        }

        public int EditLocationById(string serverName, string repoName, int id, WebLocation webLocation)
        {
            // Passes through the integer that the handler returns after the edit.
            return GetLocationHandler(serverName, repoName).EditLocationById(id, webLocation);
        }

        public int CreateLocation(string serverName, string repoName, WebLocation webLocation)
        {
            return GetLocationHandler(serverName, repoName).CreateLocation(webLocation);
        }

        public void CopyLocations(string serverName, string repoName, string[] ids)
        {
            ClipboardObject obj = new ClipboardObject();
            obj.ServerName = serverName;
            obj.RepoName = repoName;
            obj.IDs = ids;
            // Replaces any earlier copied locations in this session.
            ClipboardCache.GetCurrent(Context.Session).SetObject(obj, ClipboardObjectType.Location);
        }

        public void PasteLocations(string serverName, string repoName)
        {
            ClipboardObject obj = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Location);
            // Paste does nothing unless locations were copied first.
            if (obj != null)
            {
                // Uses the server and repository saved at copy time as the source, not the
                // destination passed in.
                IRepositoryConnection conn = ConnectionCache.GetCurrent(Context.Session).GetConnection(obj.ServerName, obj.RepoName, Context.Session);

                GetLocationHandler(serverName, repoName).PasteLocations(obj, conn);
            }
        }
    }
}
