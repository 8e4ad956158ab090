namespace WebAdmin
{
    public partial class Template
    {
        protected global::WebAdmin.TemplateDetails TemplateDetailsCtrl;
    }
}
