namespace Obnevio.WebAccess.Dialogs
{
    public partial class Warning
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DESCRIPTION;
    }
}
