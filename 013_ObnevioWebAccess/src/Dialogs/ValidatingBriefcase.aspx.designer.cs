namespace Obnevio.WebAccess.Dialogs
{
    public partial class ValidatingBriefcase
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label StatusMsg;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl StatusLine2;
        protected global::System.Web.UI.WebControls.Label StatusMsg2;
        protected global::System.Web.UI.WebControls.Literal literalRenderedGrid;
    }
}
