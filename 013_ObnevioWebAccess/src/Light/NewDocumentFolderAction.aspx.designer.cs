namespace Obnevio.WebAccess.Light
{
    public partial class NewDocumentFolderAction
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected Header MainHeader;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CreateNewFolderDocumentSection;
        protected global::System.Web.UI.HtmlControls.HtmlInputText NewName;
        protected global::System.Web.UI.WebControls.DropDownList SelectType;
        protected global::System.Web.UI.WebControls.Button ChangeName;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;
    }
}
