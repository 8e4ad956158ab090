namespace Obnevio.WebAccess.Dialogs
{
    public partial class VersionChangesSummary
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DisplayHeader;
        protected global::System.Web.UI.HtmlControls.HtmlImage DocIcon;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DocName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl HeaderText;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ReportDiv;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl EdocDiv;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageDiv;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TextDiv;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl AnnDiv;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MetaDiv;
    }
}
