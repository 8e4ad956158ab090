namespace WebAdmin
{
    public partial class TrusteeToolBar
    {
        protected global::WebAdmin.HelpToolbar HelpBtn;
    }
}
