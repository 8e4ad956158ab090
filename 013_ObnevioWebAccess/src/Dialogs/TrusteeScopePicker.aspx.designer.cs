namespace Obnevio.WebAccess.Dialogs
{
    public partial class TrusteeScopePicker
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox TextBoxSearch;
        protected global::System.Web.UI.WebControls.Button BttnSearch;
        protected global::System.Web.UI.WebControls.CheckBox cbIncludeLFUsers;
        protected global::System.Web.UI.WebControls.CheckBox cbIncludeLFGroups;
        protected global::System.Web.UI.WebControls.CheckBox cbIncludeUsers;
        protected global::System.Web.UI.WebControls.CheckBox cbIncludeGroups;
        protected global::System.Web.UI.WebControls.DropDownList DDSearchDomain;
        protected global::Obnevio.WebAccess.Common.TrusteeListControl trusteePicker;
        protected global::Obnevio.WebAccess.Common.ScopePicker scopePicker;
    }
}
