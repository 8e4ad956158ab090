/*
 * Backs the delete progress dialog for one or more entries. On load it hides OK, routes both
 * Cancel and Close to the same client function, and reads the repository name, the
 * semicolon-separated entry ids, the electronic-file-only flag, a comment and labels from the
 * query string. It then asks the repository's database options whether the recycle bin is in use.
 * base.OnLoad runs last, after all of these values are set.
 */
using System;
using System.Web;
using System.Text;
using System.Web.UI;


using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

using System.Web.UI.WebControls;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Summary description for DeleteDialog.
	/// </summary>
	public class DeleteDialog : DialogPage
	{
		#region Fields

		private string m_entryId;
		private string m_RepositoryName;
		private bool m_onlyElecFile;
		private bool m_recycleBinEnabled;
		private string m_comment;
		private string m_labels;

        public int FinishedState = 4;
        public int FailedState = 3;
		public string pageTitle;
        #endregion

		#region Controls

		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		protected System.Web.UI.WebControls.Label lblDeleteMessage;
		protected Obnevio.WebAccess.ProgressBar progressBar;

		#endregion
		#region DialogPage
		protected override void OnLoad(EventArgs e)
		{
			ShowButtons = true;
			ShowOK = false;
			ShowCancel = true;
			CancelName = Resources.StringTable.GetString("CANCEL");
			CancelFunc = "preInitClick";
			CloseFunc = "preInitClick";

			RepositoryName = Request.QueryString["RepositoryName"];

			entryId = Request.QueryString["EntryId"];

			// Each id is parsed only as a check and the result is discarded, so a value such as
			// "12;ab" throws and stops the load. An empty EntryId splits to a single empty string,
			// which fails to parse as well.
			string[] ids = entryId.Split(new char[]{';'});
			foreach (string id in ids)
			{
				int.Parse(id);
			}

			// Only the exact lowercase string "true" sets the flag, so "True" or a missing value
			// gives false.
			m_onlyElecFile = Request.QueryString["OnlyElec"] == "true" ? true : false;
			m_comment = string.IsNullOrEmpty(Request.QueryString["Comment"]) ? "" : Request.QueryString["Comment"];
			m_labels = string.IsNullOrEmpty(Request.QueryString["Labels"]) ? "" : Request.QueryString["Labels"];

			WebAccessSession sessionObj = WebAccessSession.GetSessionObject();

			LFSO91Lib.LFDatabase repObj = sessionObj.ConnectionManager.GetRepositoryByName(RepositoryName);
			LFSO91Lib.LFDatabaseOptions repOptions = repObj.DatabaseOptions;
			// The flag comes from the repository's database options, which are looked up through
			// the session's connection manager.
			RecycleBinEnabled = repOptions.UseRecycleBin;
			
			base.OnLoad(e);

		}
		#endregion
		#region PageProperties
		public string entryId
		{
			get{return m_entryId;}
			set{m_entryId = value;}
		}

		public string RepositoryName
		{
			get{return m_RepositoryName;}
			set{m_RepositoryName = value;}
		}

		public bool OnlyElectronicFile
		{
			get{return m_onlyElecFile;}
			set{m_onlyElecFile = value;}
		}

		public bool RecycleBinEnabled
		{
			get{return m_recycleBinEnabled;}
			set{m_recycleBinEnabled = value;}
		}

		public string Comment
		{
			// The value is stored raw and HTML-encoded on every read, so encoding is applied once,
			// when the page reads the value.
			get {return System.Web.HttpUtility.HtmlEncode(m_comment);}
			set{m_comment = value;}
		}

		public string Labels
		{
			// As with Comment, the value is HTML-encoded on read and not on write.
			get {return System.Web.HttpUtility.HtmlEncode(m_labels);}
			set{m_labels = value;}
		}
		#endregion

	}
}
