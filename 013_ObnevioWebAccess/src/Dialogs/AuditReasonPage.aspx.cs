/*
 * Fills a dropdown with the audit reasons offered for the event named by "a" in the repository
 * named by "r". Each reason's text becomes the label and its ID the value. GetDialogTitle picks
 * either the delete title or the general title.
 */
using System;
using System.Data;
using System.Web;
using Obnevio.WebAccess.Common;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Summary description for AuditReasonPage.
	/// </summary>
	public class AuditReasonPage : DialogPage
	{
		public const int TEXTAREA_LIMIT = 800;

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.DropDownList ReasonDD;
		protected System.Web.UI.WebControls.TextBox CommentTB;

		protected override void OnLoad(EventArgs e)
		{
			ShowButtons = true;
			ShowCancel = false;

			CloseFunc = "CloseFunc";
			OKFunc = "OKFunc";
			base.OnLoad (e);
			string repoName = Request["r"];
			string strEvent = Request["a"];

			ConnectionManager cm = ConnectionManager.GetConnectionManager(Page.Session);
			Repository repo = cm.GetRepositoryByNameEx(repoName);
			LFConnection conn = repo.Conn;

			// Enum.Parse throws when "a" is missing or not a valid Audit_Event value.
			ILFCollection collection = ((ILFConnection)conn).GetAvailableAuditReasons((Audit_Event)System.Enum.Parse(typeof(Audit_Event), strEvent));

			foreach (LFAuditReason reason in collection)
			{
				ReasonDD.Items.Add(new System.Web.UI.WebControls.ListItem(((ILFAuditReason)reason).ReasonText, ((ILFAuditReason)reason).ID.ToString(), true));
			}
		}

		public string GetDialogTitle()
		{
			// Any non-empty isDelete value, even "false", selects the delete title.
			if (!string.IsNullOrEmpty(Request["isDelete"]))
			{
				return StringTable.GetString("AUDIT_REASON_DELETE_PAGE_TITLE");
			}
			else
			{
				return StringTable.GetString("AUDIT_REASON_PAGE_TITLE");
			}
		}
	}
}
