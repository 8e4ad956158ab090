namespace Obnevio.WebAccess.Dialogs
{
	public partial class NotSupportedFiles
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
	}
}
