namespace Obnevio.WebAccess.Dialogs
{
    public partial class VersionComment
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox VersionCommentTB;
    }
}
