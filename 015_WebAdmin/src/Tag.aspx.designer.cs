namespace WebAdmin
{
    public partial class Tag
    {
        protected global::WebAdmin.TagDetails TagDetailsCtrl;
    }
}
