namespace Obnevio.WebAccess.Dialogs
{
	public partial class DeleteDialogWithAuditReason
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lblDeleteMessage;
		protected ProgressBar progressBar;
	}
}
