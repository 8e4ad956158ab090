namespace Obnevio.WebAccess.Dialogs
{
    public partial class SelectWatermark
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Literal SingleEntry;

        protected global::System.Web.UI.WebControls.DropDownList DocumentDropDown;

        protected global::Obnevio.WebAccess.Common.Controls.WatermarksControl2 WatermarksCtrl;

        protected global::System.Web.UI.WebControls.CheckBox ApplyToAllCB;
    }
}
