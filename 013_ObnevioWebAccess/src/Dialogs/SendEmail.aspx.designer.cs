namespace Obnevio.WebAccess.Dialogs
{
    public partial class SendEmail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl OuterPanel;

        protected global::System.Web.UI.HtmlControls.HtmlInputText TextBoxSubject;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow AttachmentRow;

        protected global::System.Web.UI.WebControls.Panel AttachmentPanel;

        protected global::System.Web.UI.WebControls.Panel attachDiv;

        protected global::System.Web.UI.WebControls.Panel zipDiv;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TextAreaDiv;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea TextArea1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl MaxCharsWarning;
    }
}
