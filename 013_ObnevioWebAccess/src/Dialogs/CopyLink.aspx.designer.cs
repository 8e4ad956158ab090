namespace Obnevio.WebAccess.Dialogs
{
    public partial class CopyLink
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
