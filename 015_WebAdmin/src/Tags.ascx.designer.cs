namespace WebAdmin
{
    public partial class Tags
    {
        protected global::WebAdmin.SearchBox TagSearch;
        protected global::WebAdmin.HelpToolbar Help_btn;
        protected global::WebAdmin.GridControl_jq TagGrid;
    }
}
