namespace Obnevio.WebAccess.Dialogs
{
    public partial class ConfirmWithAuditReason
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblConfirmMsg;
        protected global::System.Web.UI.WebControls.DropDownList ReasonDD;
        protected global::System.Web.UI.WebControls.TextBox CommentTB;
    }
}
