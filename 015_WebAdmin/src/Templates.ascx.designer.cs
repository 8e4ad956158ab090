namespace WebAdmin
{
    public partial class Templates
    {
        protected global::WebAdmin.Dialogs.TemplateDeleteDialog TemplateDeleteDlg;
        protected global::WebAdmin.SearchBox TemplateSearch;
        protected global::WebAdmin.HelpToolbar HelpToolbar1;
        protected global::WebAdmin.GridControl_jq TemplateGrid;
    }
}
