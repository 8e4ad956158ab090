namespace Obnevio.WebAccess.Dialogs
{
    public partial class TrusteePicker
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LblSearch;
        protected global::System.Web.UI.WebControls.TextBox TextBoxSearch;
        protected global::System.Web.UI.WebControls.Button BttnSearch;
        protected global::System.Web.UI.WebControls.CheckBox cbIncludeLFUsers;
        protected global::System.Web.UI.WebControls.CheckBox cbIncludeLFGroups;
        protected global::System.Web.UI.WebControls.CheckBox cbIncludeUsers;
        protected global::System.Web.UI.WebControls.CheckBox cbIncludeGroups;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LblSearchDomain;
        protected global::System.Web.UI.WebControls.DropDownList DDSearchDomain;
        protected global::Obnevio.WebAccess.Common.TrusteeListControl trusteePicker;
    }
}
