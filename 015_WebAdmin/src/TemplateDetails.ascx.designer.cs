namespace WebAdmin
{
    public partial class TemplateDetails
    {
        protected global::WebAdmin.TemplateProperty PropertyTab;
        protected global::WebAdmin.DynamicFields DynamicFieldTab;
        protected global::WebAdmin.Security SecurityTab;
        protected global::WebAdmin.Dialogs.TemplateDeleteDialog TemplateDeleteDlg;
    }
}
