namespace Obnevio.WebAccess.Dialogs.OfficePlugin
{
	public partial class Running
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
	}
}
