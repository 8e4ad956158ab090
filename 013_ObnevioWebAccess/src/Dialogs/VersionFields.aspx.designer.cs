namespace Obnevio.WebAccess.Dialogs
{
    public partial class VersionFields
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Obnevio.WebAccess.Common.Controls.Metadata.FieldControl FieldsControl;
    }
}
