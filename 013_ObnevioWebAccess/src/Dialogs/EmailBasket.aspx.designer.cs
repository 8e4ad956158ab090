namespace Obnevio.WebAccess.Dialogs
{
    public partial class EmailBasket
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainForm;
        protected global::Obnevio.WebAccess.Common.Controls.EmailBasketCtrl emailBasketCtrl;
        protected global::System.Web.UI.WebControls.RadioButton linksRadio;
        protected global::System.Web.UI.WebControls.RadioButton filesRadio;
        protected global::System.Web.UI.WebControls.RadioButton zipRadio;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow profileRow;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ProfileDropDown;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ImageFormatSelect;
        protected global::System.Web.UI.WebControls.CheckBox CBPassword;
        protected global::System.Web.UI.WebControls.TextBox TBPassword;
        protected global::System.Web.UI.WebControls.TextBox TBPassword2;
        protected global::System.Web.UI.WebControls.RadioButton DoUseOutlook;
        protected global::System.Web.UI.WebControls.RadioButton DoNotUseOutlook;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MailSettingsWarningMessageSection;
        protected global::System.Web.UI.WebControls.Label MailSettingsWarningMessage;
        protected global::System.Web.UI.WebControls.Label msgLbl;
        protected global::System.Web.UI.WebControls.Button SubmitButton;
        protected global::System.Web.UI.WebControls.Button SendButton;
        protected global::System.Web.UI.WebControls.HiddenField hfTo;
        protected global::System.Web.UI.WebControls.HiddenField hfSubject;
        protected global::System.Web.UI.WebControls.HiddenField hfMessage;
        protected global::System.Web.UI.WebControls.HiddenField hfWatermarkChoice;
        protected global::System.Web.UI.WebControls.HiddenField CurAuditReason;
        protected global::System.Web.UI.WebControls.HiddenField CurAuditComment;
        protected global::System.Web.UI.WebControls.HiddenField hfProfileName;
    }
}
