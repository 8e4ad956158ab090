using System;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;
using System.Web.UI.WebControls;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Page is the save document as dialog.
	/// </summary>
	public partial  class SaveAsNewDocument : Obnevio.WebAccess.DialogPage
	{
		private string m_docId;
		private string m_parentEntryId;
		private string m_RepositoryName;
		private string m_parentPath;
		private string m_defaultDocumentName;
		private UserSettings m_userSettings;

		/// <summary>
		/// The id of the document.
		/// </summary>
		public string docId
		{
			get { return m_docId; }
			set { m_docId = value; }
		}

		/// <summary>
		/// The id of the document's parent folder.
		/// </summary>
		public string parentEntryId
		{
			get { return m_parentEntryId; }
			set { m_parentEntryId = value; }
		}

		/// <summary>
		/// Name of the current repository.
		/// </summary>
		public string RepositoryName
		{
			get { return m_RepositoryName; }
			set { m_RepositoryName = value; }
		}

		/// <summary>
		/// The parent folder's path.
		/// </summary>
		public string parentPath
		{
			// The getter returns an attribute-encoded value for use in markup, while the setter
			// stores it raw.
			get { return System.Web.HttpUtility.HtmlAttributeEncode(m_parentPath); }
			set { m_parentPath = value; }
		}

		/// <summary>
		/// Suggested name for the document.
		/// </summary>
		public string defaultDocumentName
		{
			get { return System.Web.HttpUtility.HtmlAttributeEncode(m_defaultDocumentName); }
		}

		protected override void OnLoad(EventArgs e)
        {
			// Load page resources
			OKName = StringTable.GetString("OK");		
			OKFunc = "OKClick";
			HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Save%20Document%20As.htm");

			// Both values must be set before the lookup below, which reads m_RepositoryName.
			RepositoryName = Request.QueryString["r"];
			docId = Request.QueryString["i"];

			// Get parent folder's id, path
			WebAccessSession winSession = WebAccessSession.GetSessionObject();
			LFDatabase repository = winSession.ConnectionManager.GetRepositoryByName(m_RepositoryName);
			// Convert.ToInt32 returns 0 for a null "i", so a missing id looks up entry 0.
			ILFEntry doc = (ILFEntry)repository.GetEntryByID(Convert.ToInt32(docId));
			LFFolder folder = doc.ParentFolder;

			parentPath = folder.FullPath;
			parentEntryId = folder.ID.ToString();
			// The parent folder suggests the name, based on the current document's name.
			m_defaultDocumentName = folder.GetNameSuggestion(doc.Name);
			m_userSettings = winSession.ConnectionManager.GetUserSettings(repository);

			base.OnLoad(e);
		}
	}
}
