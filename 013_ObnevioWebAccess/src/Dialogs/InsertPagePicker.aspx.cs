/*
 * OnLoad reads the repository name and document ID from the query string and adds a "do not show
 * again" checkbox. It starts in message mode, with the message shown and the picker hidden.
 * SetupPagePicker opens the document read-only. On success it swaps the two panels, labels the
 * radio buttons, records the page count and current page, and sets Mode to "PagePicker".
 * GetSettingsKey returns a fixed key name.
 */
using System;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Asks the user if he wants to insert a page at a certain location, then
	/// sends back the page location
	/// </summary>
	public class InsertPagePicker : DialogPage
	{
		/// <summary>
		/// Stays "Message" unless SetupPagePicker manages to open the document.
		/// </summary>
		public string Mode = "Message";

		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;
		protected System.Web.UI.WebControls.Label MessageLbl;
		protected System.Web.UI.HtmlControls.HtmlGenericControl PageLocationPicker;
		protected System.Web.UI.WebControls.Label PageLocationPickerMsg;
		protected System.Web.UI.WebControls.RadioButton BttnFirst;
		protected System.Web.UI.WebControls.RadioButton BttnLast;
		protected System.Web.UI.WebControls.RadioButton BttnChoose;
		protected System.Web.UI.WebControls.CheckBox cbDoNotDisplayAgain;
		
		public int NumPages;
		private string m_repoName;
		private int    m_docID;
		private int    m_currentPage;
		
		public string RepositoryName { get {return m_repoName;} }
		public int DocumentID { get {return m_docID;} }
		public int CurrentPage { get {return m_currentPage;} }

		protected override void OnLoad(EventArgs e)
		{
			MessageLbl.Text = StringTable.GetString("DEFAULT_MESSAGE");
			OKName = StringTable.GetString("OK");
			OKFunc = "OKClick";
			ShowButtons = true;
			ShowCancel=true;
			HelpFile = Configuration.GetHelpUrl("#Settings%20Prompts%20General.htm");
			// Get querystring
			m_repoName = Request.QueryString["r"];
			// int.Parse throws if "d" is missing or not a number.
			m_docID = int.Parse(Request.QueryString["d"]);
			cbDoNotDisplayAgain.Visible = true;
			cbDoNotDisplayAgain.Text = StringTable.GetString("DO_NOT_SHOW_DIALOG_AGAIN");
			
			WebAccessSession.GetSessionObject();

			// These defaults stand for the case where the document cannot be opened;
			// SetupPagePicker overrides them when it succeeds.
			NumPages = 0;
			MessageDiv.Style.Add("display","");
			PageLocationPicker.Style.Add("display","none");
			SetupPagePicker();

			base.OnLoad(e);
		}
		
		protected void SetupPagePicker()
		{
			WebAccessSession session = WebAccessSession.GetSessionObject();

			LFDatabase database = session.ConnectionManager.GetRepositoryByName(RepositoryName);

			ILFDocument document = (ILFDocument) session.OpenEntries.OpenEntry(RepositoryName,DocumentID,OpenOption.ReadOnly,ShortcutOption.Semantic);
			
			// A null result leaves the dialog in message mode with NumPages 0 and CurrentPage 0.
			if (document != null)
			{
				MessageDiv.Style.Add("display","none");
				PageLocationPicker.Style.Add("display","");
				PageLocationPickerMsg.Text = StringTable.GetString("INSERT_PAGES_PROMPT");
				BttnFirst.Text = StringTable.GetString("BEFORE_FIRST_PAGE");
				BttnLast.Text = StringTable.GetString("AFTER_LAST_PAGE");
				BttnChoose.Text = StringTable.GetString("AFTER_PAGE");
				LFDocument lfDocument = document as LFDocument;
				NumPages = lfDocument.Pages.Count;
				// With no "c" value the current page is the last page. For a 5-page document that
				// gives 5; "c=2" gives 2.
				m_currentPage = String.IsNullOrEmpty(Request.QueryString["c"]) ? NumPages : int.Parse(Request.QueryString["c"]);
				Mode = "PagePicker";
			}
		}

		public string GetSettingsKey()
		{
			return "ConfirmInsertBeforePage";
		}
    
   
	}
}
