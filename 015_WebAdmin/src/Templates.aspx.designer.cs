namespace WebAdmin
{
    public partial class Templates1
    {
        protected global::WebAdmin.Templates TemplateTab;
    }
}
