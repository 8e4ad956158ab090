namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
	public partial class WatermarksSettings
	{
		protected global::System.Web.UI.WebControls.DropDownList OptionalWatermarksList;

		protected global::System.Web.UI.HtmlControls.HtmlButton BttnNew;

		protected global::System.Web.UI.HtmlControls.HtmlButton BttnDelete;

		protected global::System.Web.UI.HtmlControls.HtmlButton BttnAdd;

		protected global::System.Web.UI.HtmlControls.HtmlButton BttnCancelAdd;

		protected global::System.Web.UI.HtmlControls.HtmlInputText WatermarkTextInput;

		protected global::System.Web.UI.WebControls.DropDownList HorizontalDD;

		protected global::System.Web.UI.WebControls.DropDownList VerticalDD;

		protected global::System.Web.UI.HtmlControls.HtmlInputText RotationInput;

		protected global::System.Web.UI.HtmlControls.HtmlInputText PercentInput;

		protected global::System.Web.UI.WebControls.CheckBox ApplyOnExportCB;

		protected global::System.Web.UI.WebControls.Literal InitialValues;
	}
}
