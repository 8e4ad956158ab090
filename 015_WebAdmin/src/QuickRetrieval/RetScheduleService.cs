/*
 * Exposes retention schedule operations for a web admin page by resolving the session's cached
 * connection for the given server and repository on every call, then forwarding to that
 * connection's schedule handler. Copy does not touch the repository: it only records the server,
 * repository and ids in the session clipboard. Paste later opens a connection to that recorded
 * source and hands it to the target handler. The grid listing also reports whether the clipboard
 * holds schedules, so the page can enable paste.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;

namespace WebAdmin.QuickRetrieval
{
	public class RetScheduleService:QuickRetrievalType
	{
		#region Constructors and Destructor
		public RetScheduleService()
			: base()
		{ }

		public RetScheduleService(HttpContext c)
		{
			Context = c;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Looks the connection up through the session's ConnectionCache each time, so every public
		/// method works against whatever connection that session currently holds for the pair.
		/// </summary>
		private IRetSchedule GetRetScheduleHandler(string serverNameName, string repoName)
		{
			IRepositoryConnection repoConn = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName,repoName,Context.Session);
			return repoConn.RetSchedule();
		}

		#endregion

		#region PublicMethods
		public string GetRetScheduleNameById(string serverName, string repoName, string id)
		{
			return GetRetScheduleHandler(serverName, repoName).GetRetScheduleNameById(id);
		}

		public WebRetSchedule GetRetScheduleById(string serverName, string repoName, int id)
		{
			return GetRetScheduleHandler(serverName, repoName).GetRetScheduleById(id);
		}

		public int EditRetScheduleById(string severName, string repoName, WebRetSchedule webRetSchedule, int id)
		{
			return GetRetScheduleHandler(severName, repoName).EditRetScheduleById(webRetSchedule,id);
		}

		public int CreateRetSchedule(string serverName, string repoName, WebRetSchedule webRetSchedule)
		{
			return GetRetScheduleHandler(serverName, repoName).CreateRetSchedule(webRetSchedule);
		}

		public JqGrid<WebRetSchedule> GetRetSchedules(JqRequestData data, string serverName, string repoName)
		{
			WebRetSchedule[] arrRetSch = GetRetScheduleHandler(serverName, repoName).GetRetSchedules();
			// Hands the whole fetched list plus the grid request to JqGridHandler, which builds
			// the grid reply from them.
			JqGrid<WebRetSchedule> jqResult = new JqGridHandler().Process<WebRetSchedule>(data, arrRetSch.ToList());
			jqResult.userdata = new Dictionary<String, Object>();
			// enablePaste is true only while the session clipboard holds a RetSchedule entry,
			// which CopyRetSchedules puts there.
			jqResult.userdata["enablePaste"] = (ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.RetSchedule) != null);
			return jqResult;
		}
		
		public void DeleteRetSchedules(string serverName, string repoName, int[] ids)
		{
			GetRetScheduleHandler(serverName, repoName).DeleteRetSchedules(ids);
		}
		
		public void CopyRetSchedules(string serverName, string repoName, string[] ids)
		{
			ClipboardObject retscheduleObj = new ClipboardObject();
			retscheduleObj.ServerName = serverName;
			retscheduleObj.RepoName = repoName;
			retscheduleObj.IDs = ids;
			ClipboardCache.GetCurrent(Context.Session).SetObject(retscheduleObj, ClipboardObjectType.RetSchedule);
		}

		public WebRetSchedule CloneRetSchedule(string serverName, string repoName, int id)
		{
			return GetRetScheduleHandler(serverName, repoName).CloneRetSchedule(id);
		}

		public void PasteRetSchedules(string serverName, string repoName)
		{
			ClipboardObject clipboard = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.RetSchedule);
			// With nothing copied the paste does nothing and raises no error; otherwise the source
			// connection comes from the clipboard's server and repository, while the target comes
			// from the arguments.
			if (clipboard!=null)
			{
				IRepositoryConnection repoConn = ConnectionCache.GetCurrent(Context.Session).GetConnection(clipboard.ServerName, clipboard.RepoName, Context.Session);				
				GetRetScheduleHandler(serverName, repoName).PasteRetSchedules(clipboard, repoConn);
			}
		}

		public bool HasPrivilege(string serverName, string repoName)
		{
			return GetRetScheduleHandler(serverName, repoName).HasPrivilege();
		}

		#endregion
	}
}
