using System;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Page display's progress for a long running operation (such as rebuilding journals).
	/// The bulk of the work is done via JavaScript.
	/// </summary>
	public partial class OperationProgress : Obnevio.WebAccess.DialogPage
	{
		private string m_token;
		public string Token { get { return m_token; } }
		protected override void OnLoad(EventArgs e)
		{
			// "title" is a string-table key, not display text.
			Title = GetString(Request["title"]);

			m_token = Request["token"];
			ShowButtons = true;
			ShowCancel = true;
			// Only the Cancel button shows, and it runs the page's CancelClick script.
			ShowOK = false;
			CancelFunc = "CancelClick";

			base.OnLoad(e);
		}	
	}
}
