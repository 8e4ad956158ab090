namespace Obnevio.WebAccess.Light
{
    public partial class ThumbnailView
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Obnevio.WebAccess.Light.Header LightHeader;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LocationSpan;
        protected global::System.Web.UI.HtmlControls.HtmlInputText PageNumInput;
        protected global::System.Web.UI.WebControls.Button JumpButton;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl SummaryText;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor PreviousLink;
        protected global::System.Web.UI.WebControls.Panel ThumbsPanel;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor NextLink;
        protected global::System.Web.UI.WebControls.Button RemoveButton;
        protected global::System.Web.UI.WebControls.Panel MovePagesSection;
        protected global::System.Web.UI.HtmlControls.HtmlInputText MovePageInput;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LastPageHint;
        protected global::System.Web.UI.WebControls.CheckBox CopyCheck;
        protected global::System.Web.UI.WebControls.Button MoveButton;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor ViewPagesLink;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor ViewMetadataLink;
        protected global::Obnevio.WebAccess.Light.Footer Footer;
    }
}
