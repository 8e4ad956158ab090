namespace Obnevio.WebAccess.Dialogs
{
	public partial class ResettingDialog
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
	}
}
