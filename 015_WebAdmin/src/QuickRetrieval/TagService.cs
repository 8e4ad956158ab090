/*
 * Wraps tag administration for one server and repository by resolving the session's cached
 * connection and its tag handler on each call. Listing and trustee lookups return jqGrid-shaped
 * results, and the tag list also tells the page whether the clipboard holds tags. Copy stores only
 * the server, repository and ids in the session clipboard. Paste reads them back, opens the source
 * connection from them and passes it to the target tag handler, so tags can be pasted into a
 * different repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using RepAccessInterface;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;

namespace WebAdmin.QuickRetrieval
{
	public class TagService:QuickRetrievalType
	{
		#region Constructors and Destructor
		public TagService()
			: base()
		{ }

		public TagService(HttpContext c)
		{
			Context = c;
		}

		#endregion

		#region Private Methods
		
		/// <summary>
		/// Every public method goes through here, so the connection used is whichever one the
		/// session's ConnectionCache returns for the pair at that moment.
		/// </summary>
		private ITag GetTag(String server, String repoName)
		{
			IRepositoryConnection repoConn = ConnectionCache.GetCurrent(Context.Session).GetConnection(server, repoName,Context.Session);
			return repoConn.Tag();
		}
		#endregion

		public JqGrid<WebTag>GetAllTags(JqRequestData data,String serverName, String repoName)
		{
			WebTag[] tags = GetTag(serverName, repoName).GetAllTags();
			JqGrid<WebTag> jqResult = new JqGridHandler().Process<WebTag>(data, tags.ToList());
			jqResult.userdata = new Dictionary<String, Object>();
			// This flag is true only while a Tag clipboard entry exists in this session, as set by
			// CopyTags.
			jqResult.userdata["enablePaste"] = (ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Tag) != null);
			return jqResult;
		}

		public WebTag GetTagById(string serverName, string repoName, int id)
		{
			return GetTag(serverName, repoName).GetTagById(id);
		}

		public void DeleteTags(string serverName, string repoName, string[] ids)
		{
			GetTag(serverName, repoName).DeleteTags(ids);
		}

		public void EditTag(string serverName, string repoName, WebTag tag)
		{
		    GetTag(serverName, repoName).EditTag(tag);
		}

		public void SetWatermark(string serverName, string repoName, WebWatermark webWM, int id)
		{
			GetTag(serverName, repoName).SetWatermark(webWM, id);
		}

		public void SetAccessRights(string serverName, string repoName, WebTagAccessRights[] rights, int tagId)
		{
			GetTag(serverName, repoName).SetAccessRights(rights, tagId);
		}

		public void CreateTag(string serverName, string repoName, WebTag tag)
		{
		    GetTag(serverName, repoName).CreateTag(tag);
		}

		public void CopyTags(string serverName, string repoName, string[] ids)
		{
			ClipboardObject tagsObj = new ClipboardObject();
			tagsObj.ServerName = serverName;
			tagsObj.RepoName = repoName;
			tagsObj.IDs = ids;
			ClipboardCache.GetCurrent(Context.Session).SetObject(tagsObj, ClipboardObjectType.Tag);
		}

		public void PasteTags(string serverName, string repoName)
		{
			ClipboardObject clipboard = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Tag);
			// If nothing has been copied, nothing happens and no error is raised.
			if (clipboard != null)
			{
				IRepositoryConnection repoConn = ConnectionCache.GetCurrent(Context.Session).GetConnection(clipboard.ServerName, clipboard.RepoName, Context.Session);
				GetTag(serverName, repoName).PasteTags(clipboard, repoConn);
			}
		}

		public WebTag CloneTag(string serverName, string repoName, int id)
		{
            
            ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
		    return GetTag(serverName, repoName).CloneTag(id);
		}

		/// <summary>
		/// Returns an array of flags from the handler; the meaning of each slot is decided there.
		/// </summary>
		public Boolean[] HasManagePrivilege(String serverName, String repoName)
		{
			return GetTag(serverName, repoName).HasManagePrivilege();
		}

		public string GetTagNameById(string serverName, string repoName, string id)
		{
			return GetTag(serverName, repoName).GetTagNameById(id);
		}
	    
	    public JqGrid<AccessControlTrusee> GetAssignedTrustees(JqRequestData data,string server, string repoName, string id)
	    {
	        AccessControlTrusee[] trustees = GetTag(server, repoName).GetAssignedTrustees(id);
            // The trustees array is converted to a list and handed whole to JqGridHandler along
            // with the request, which shapes the reply.
            return new JqGridHandler().Process<AccessControlTrusee>(data, trustees.ToArray().ToList());
        }

        public bool CanViewTagWatermark(string serverName, string repoName)
        {
            return this.GetTag(serverName, repoName).CanViewTagWatermark();
        }

	}
}
