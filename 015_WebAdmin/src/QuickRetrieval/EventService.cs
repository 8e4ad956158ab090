using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;

namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Event rule management; copy and paste go through the session clipboard, so rules can move
    /// between repositories.
    /// </summary>
    public class EventService : QuickRetrievalType
    {

        public EventService() { }

        public EventService(HttpContext c)
        {
            this.Context = c;
        }

        IEvent GetEventHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName, Context.Session);
            return iRepoCon.Event();
        }


        /// <summary>
        /// Get list of Events in the repository
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public JqGrid<WebEvent> GetEvents(JqRequestData data, String serverName, String repoName)
        {
            IEvent eHandler = GetEventHandler(serverName, repoName);
            WebEvent[] list = eHandler.GetEvents();
            JqGrid<WebEvent> gridData = new JqGridHandler().Process<WebEvent>(data, list.ToList<WebEvent>());
            // userdata replaces whatever the grid handler set, then carries the paste flag.
            gridData.userdata = new Dictionary<string, object>();
            // Paste is enabled whenever any event rule copy is in the clipboard, including one
            // copied from this same repository.
            gridData.userdata["enablePaste"] = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Event) != null ? true : false;
            return gridData;
        }

        /// <summary>
        /// Delete existing Events in the repository
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="ids[]"></param>
        /// <returns></returns>
        public void DeleteEvents(String serverName, String repoName, int[] ids)
        {
            IEvent eHandler = GetEventHandler(serverName, repoName);

            eHandler.DeleteEvents(ids);

        }

        /// <summary>
        /// Copy select events into the clipboard
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public void CopyEvents(String serverName, String repoName, String[] ids)
        {
            ClipboardObject co = new ClipboardObject();
            co.ServerName = serverName;
            co.RepoName = repoName;
            co.IDs = ids;

            // Replaces any earlier event rule copy in this session.
            ClipboardCache.GetCurrent(Context.Session).SetObject(co, ClipboardObjectType.Event);

        }

        /// <summary>
        /// Paste events
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public void PasteEvents(String serverName, String repoName)
        {
            // Pasting with an empty clipboard does nothing.
            ClipboardObject co = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Event);
            if (co != null)
            {
                // The source connection comes from the session cache, so the source repository
                // must still be connected.
                IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(co.ServerName, co.RepoName, Context.Session);
                // The target is the repository named in the arguments; the source is the one
                // recorded when copying.
                IEvent eHandler = GetEventHandler(serverName, repoName);
                eHandler.PasteEvents(co, iRepoCon);
            }

        }

        /// <summary>
        /// Get Event by Id
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public WebEvent GetEventById(String serverName, String repoName, int id)
        {

            IEvent eHandler = GetEventHandler(serverName, repoName);
            return eHandler.GetEventById(id);
        }

        /// <summary>
        /// Edit Event
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="id"></param>
        /// <param name="webEvent"></param>
        /// <returns></returns>
        public void EditEventById(String serverName, String repoName, int id, WebEvent webEvent)
        {
            IEvent eHandler = GetEventHandler(serverName, repoName);
            eHandler.EditEventById(id, webEvent);
        }

        /// <summary>
        /// Create Event
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="webEvent"></param>
        /// <returns></returns>
        public int CreateEvent(String serverName, String repoName, WebEvent webEvent)
        {
            IEvent eHandler = GetEventHandler(serverName, repoName);
            return eHandler.CreateEvent(webEvent);
        }


    }
}
