namespace Obnevio.WebAccess.Dialogs
{
    public partial class BusinessProcess
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlLink styleCss;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Image EntryIcon1;
        protected global::System.Web.UI.WebControls.Label EntryPathLabel;
        protected global::System.Web.UI.HtmlControls.HtmlButton StartBPButton;
        protected global::System.Web.UI.WebControls.Image EntryIcon2;
        protected global::System.Web.UI.WebControls.Label EntryPathLabe2;
        protected global::Obnevio.WebAccess.Controls.BpHistory history;
    }
}
