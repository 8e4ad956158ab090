namespace Obnevio.WebAccess.Controls
{
    public partial class VersionDetailsEditor
    {
        protected global::System.Web.UI.HtmlControls.HtmlTableRow CommentRow;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl CommentPrompt;
        protected global::System.Web.UI.WebControls.TextBox CommentTextBox;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow CommentErrorRow;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell CommentErrorMsg;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow LabelRow;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LabelsPrompt;
        protected global::System.Web.UI.HtmlControls.HtmlInputText LabelsTextBox;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden IsLabelPlaceholder;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow LabelErrorRow;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell LabelErrorMsg;
    }
}
