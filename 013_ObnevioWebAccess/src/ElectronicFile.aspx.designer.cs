namespace Obnevio.WebAccess
{
    public partial class ElectronicFile
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField __RequestVerificationToken;
        protected global::System.Web.UI.WebControls.Panel AuditReason;
        protected global::System.Web.UI.WebControls.Label ReasonLbl;
        protected global::System.Web.UI.WebControls.DropDownList ReasonDD;
        protected global::System.Web.UI.WebControls.Label CommentLbl;
        protected global::System.Web.UI.WebControls.TextBox CommentTB;
        protected global::System.Web.UI.WebControls.Panel Status;
        protected global::System.Web.UI.WebControls.Label statusHeading;
        protected global::System.Web.UI.WebControls.Label statusMsg;
        protected global::System.Web.UI.WebControls.Image throbber;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DialogButtonPanel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton BttnOK;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LicensePrompt;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HashInput;
    }
}
