namespace Obnevio.WebAccess.Dialogs.DocuSign
{
    public partial class DocuSignErrorMessage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label DocuSignErrorMessageLabel;
    }
}
