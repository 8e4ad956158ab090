namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
	public partial class Resetting
	{
		protected System.Web.UI.HtmlControls.HtmlButton ResettingButton;
	}
}
