namespace Obnevio.WebAccess.Dialogs.OCR
{
    public partial class OCRDocumentList
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DialogData;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl JobID;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl StatusMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DocumentListHeader;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DocumentListDiv;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DocumentNameList;
    }
}
