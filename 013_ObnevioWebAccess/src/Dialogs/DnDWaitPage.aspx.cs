/*
 * Shows a waiting page with no buttons while an operation runs. The page title joins a localized
 * verb with a target taken from the query string, and the status label shows a localized
 * in-progress message.
 */
using System;
using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.UI;

#region Attributes
#endregion

namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Summary description for DnDWaitPage.
	/// </summary>
	public class DnDWaitPage : DialogPage
	{
		public string RepositoryName;
		public string CurrentVerb;
		public string CurrentTarget;

		#region Controls
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label statusMsg;
		protected System.Web.UI.HtmlControls.HtmlGenericControl throbber;
		#endregion

		#region DialogPage
		protected override void OnLoad(EventArgs e)
		{
			CloseFunc = "CloseClick";
            ShowButtons = false;
            ShowCancel = false;
			base.OnLoad(e);

			WebAccessSession sessionObj = WebAccessSession.GetSessionObject();

			RepositoryName = Request.QueryString["r"];
			CurrentVerb  = Request.QueryString["v"];
			CurrentTarget = Request.QueryString["t"];

			// The verb is upper-cased to form the string-table key, so v=copy looks up "COPY".
			string verb = Resources.StringTable.GetString(CurrentVerb.ToUpper());
			// The title is HTML-encoded after formatting, so the raw query-string target is never
			// written unencoded.
			this.Page.Title = HttpUtility.HtmlEncode(string.Format("{0} {1}", verb, CurrentTarget));

			statusMsg.Text = Resources.StringTable.GetString("OPERATION_IN_PROGRESS");
		}
		#endregion

	}
}
