namespace Obnevio.WebAccess.Dialogs.OfficePlugin
{
	public partial class Publish
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlAnchor DownloadButton;
		protected System.Web.UI.WebControls.Label lblDownloadLabel;
		protected System.Web.UI.WebControls.Literal UpgradePrompt;
		protected System.Web.UI.HtmlControls.HtmlAnchor linkOfficeExport;
	}
}
