namespace WebAdmin
{
    public partial class Site
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl WebAdminBody;
        protected global::System.Web.UI.HtmlControls.HtmlForm WebadminForm;
        protected global::WebAdmin.LogoBanner Banner;
        protected global::WebAdmin.Controls.Commom.NavAddAccount AddAcount;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder body;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RAVersion;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl WAVersion;
        protected global::WebAdmin.Navigator Navigator1;
        protected global::System.Web.UI.WebControls.Label PageTitleLbl;
    }
}
