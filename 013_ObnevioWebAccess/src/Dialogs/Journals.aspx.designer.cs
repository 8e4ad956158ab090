namespace Obnevio.WebAccess.Dialogs
{
	public partial class Journals
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
	}
}
