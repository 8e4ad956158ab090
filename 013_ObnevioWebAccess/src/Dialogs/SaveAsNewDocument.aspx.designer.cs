namespace Obnevio.WebAccess.Dialogs
{
	public partial class SaveAsNewDocument
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
	}
}
