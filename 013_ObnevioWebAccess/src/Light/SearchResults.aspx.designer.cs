namespace Obnevio.WebAccess.Light
{
    public partial class SearchResults
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected Header LightHeader;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

        protected global::System.Web.UI.WebControls.Panel ResultsListingPanel;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor PreviousLink;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SummaryText;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor NextLink;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ActionSection;

        protected ActionsBar ActionsBar;

        protected Footer Footer;
    }
}
