namespace Obnevio.WebAccess.Dialogs
{
	public partial class OperationProgress
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected ProgressBar progressBar;
	}
}
