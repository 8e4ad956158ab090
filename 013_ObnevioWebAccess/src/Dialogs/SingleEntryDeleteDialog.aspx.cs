using System;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Summary description for DeleteDialogWithAuditReason.
	/// </summary>
	public partial class DeleteDialogWithAuditReason : DialogPage
	{
		/// <summary>
		/// State codes exposed to the page script.
		/// </summary>
		public int FinishedState = 4;
		public int FailedState = 3;
		public string pageTitle;
		private string m_entryId;
		private string m_RepositoryName;
		private bool m_onlyElecFile;
		private bool m_recycleBinEnabled;
		private string m_comment;
		private string m_labels;

		/// <summary>
		/// string representing the document to delete
		/// </summary>
		public string entryId
		{
			get
			{
				return m_entryId;
			}
			set
			{
				m_entryId = value;
			}
		}

		/// <summary>
		/// string representing the name of the repository
		/// </summary>
		public string RepositoryName
		{
			get
			{
				return m_RepositoryName;
			}
			set
			{
				m_RepositoryName = value;
			}
		}

		/// <summary>
		/// bool that is true of you are only to delete the electronic files
		/// </summary>
		public bool OnlyElectronicFile
		{
			get
			{
				return m_onlyElecFile;
			}
			set
			{
				m_onlyElecFile = value;
			}
		}

		/// <summary>
		/// bool that is true if recycling is enabled
		/// </summary>
		public bool RecycleBinEnabled
		{
			get
			{
				return m_recycleBinEnabled;
			}
			set
			{
				m_recycleBinEnabled = value;
			}
		}

		public string Comment
		{
			get
			{
				// The getter returns an HTML-encoded value, while the setter stores it raw.
				return Server.HtmlEncode(m_comment);
			}
			set
			{
				m_comment = value;
			}
		}

		public string Labels
		{
			get
			{
				return Server.HtmlEncode(m_labels);
			}
			set
			{
				m_labels = value;
			}
		}

		//loads the resources for the page

		protected override void OnLoad(EventArgs e)
		{
			// Load page resources
		
			ShowButtons = true;
			ShowCancel = true;
			// OK is hidden. Cancel and close both run the page's preInitClick script.
			ShowOK = false;			
			CancelName = StringTable.GetString("CANCEL");
			CancelFunc = "preInitClick";
			CloseFunc = "preInitClick";

			//gathering all the passed on parameters from the Entry Menu
			RepositoryName = Request.QueryString["RepositoryName"];
			entryId = Request.QueryString["EntryId"];
			// Only the exact lowercase value "true" limits deletion to the electronic file.
			m_onlyElecFile = Request.QueryString["OnlyElec"] == "true";
			// A missing Comment or Labels value becomes an empty string, never null.
			m_comment = Request.QueryString["Comment"] == null ? "" : Request.QueryString["Comment"];
			m_labels = Request.QueryString["Labels"] == null ? "" : Request.QueryString["Labels"];
			LFSO91Lib.LFDatabase currentDatabase = WebAccessSession.GetSessionObject().ConnectionManager.GetRepositoryByName(RepositoryName);
			// Read from the repository's options on every load.
			RecycleBinEnabled = currentDatabase.DatabaseOptions.UseRecycleBin;

			base.OnLoad(e);
		}
	}
}
