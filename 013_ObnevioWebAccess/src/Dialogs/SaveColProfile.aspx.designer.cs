namespace Obnevio.WebAccess.Dialogs
{
	public partial class SaveColumnProfileDialog
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.RadioButton radioBttnSaveNew;
		protected System.Web.UI.WebControls.TextBox tbNewProfile;
		protected System.Web.UI.WebControls.RadioButton radioBttnReplaceExisting;
		protected System.Web.UI.WebControls.ListBox lbCurrentProfiles;
		protected System.Web.UI.WebControls.Button DeleteProfile;
		protected System.Web.UI.WebControls.Literal errorLiteral;
	}
}
