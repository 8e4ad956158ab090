namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
	public partial class DocumentViewerGeneral
	{
		protected System.Web.UI.HtmlControls.HtmlSelect ZoomTo;
		protected System.Web.UI.HtmlControls.HtmlSelect ChangingPages;
		protected System.Web.UI.WebControls.CheckBox LinkNewAnnButton;
		protected System.Web.UI.WebControls.DropDownList DefaultAnnProtection;
	}
}
