namespace Obnevio.WebAccess.Dialogs.OCR
{
    public partial class OcrJobStatus
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl NormalRenderDiv;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl StatusDiv;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl WebAdminLinkDiv;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor WebAdminLink;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl NoJobsRenderDiv;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl NoJobsIcon;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl NoJobsStatus;
    }
}
