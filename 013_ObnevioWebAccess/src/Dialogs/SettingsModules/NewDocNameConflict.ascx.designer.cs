namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
	public partial class NewDocNameConflict
	{
		protected System.Web.UI.WebControls.RadioButton NotVersionOptionPrompt;
		protected System.Web.UI.WebControls.RadioButton NotVersionOptionRename;
		protected System.Web.UI.WebControls.RadioButton NotVersionOptionNewVersion;
		protected System.Web.UI.WebControls.RadioButton NotVersionOptionOverwrite;
		protected System.Web.UI.WebControls.RadioButton VersionOptionPrompt;
		protected System.Web.UI.WebControls.RadioButton VersionOptionRename;
		protected System.Web.UI.WebControls.RadioButton VersionOptionNewVersion;
	}
}
