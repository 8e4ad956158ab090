namespace Obnevio.WebAccess.Dialogs
{
    public partial class VersionAddPicker
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.ImageButton myUpButton;
        protected global::Obnevio.WebAccess.Common.Controls.EntryListingControl myELC;
    }
}
