namespace Obnevio.WebAccess.Dialogs.OCR
{
    public partial class OcrSubmitConfirm
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl successMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl failMessage;
    }
}
