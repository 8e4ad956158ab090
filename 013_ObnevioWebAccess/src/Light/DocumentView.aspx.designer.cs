namespace Obnevio.WebAccess.Light
{
    public partial class DocumentView
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected Header LightHeader;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LocationSpan;

        protected global::System.Web.UI.WebControls.Panel PagerPanel;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor PreviousLink;

        protected global::System.Web.UI.HtmlControls.HtmlInputText PageInput;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageNumSpan;

        protected global::System.Web.UI.WebControls.Button ChangePageButton;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor NextLink;

        protected global::System.Web.UI.WebControls.Panel ImagePanel;

        protected global::System.Web.UI.HtmlControls.HtmlImage PageImage;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor ImageViewerLink;

        protected global::System.Web.UI.WebControls.DropDownList ZoomList;

        protected global::System.Web.UI.WebControls.Button ChangeZoomButton;

        protected global::System.Web.UI.WebControls.CheckBox SaveRotationCheck;

        protected global::System.Web.UI.WebControls.DropDownList RotationList;

        protected global::System.Web.UI.WebControls.Button RotateButton;

        protected global::System.Web.UI.WebControls.Panel NoDataPanel;

        protected global::System.Web.UI.WebControls.Panel TextPanel;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor ViewImageLink;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor ViewTextLink;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor ViewMetadataLink;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor ViewThumbnailsLink;

        protected ActionsBar ActionsBar;

        protected Footer Footer;
    }
}
