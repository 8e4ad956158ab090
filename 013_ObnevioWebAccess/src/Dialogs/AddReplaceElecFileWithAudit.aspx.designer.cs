namespace Obnevio.WebAccess.Dialogs
{
    public partial class AddReplaceElecFileWithAudit
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Panel LFStatusDiv;
        protected global::System.Web.UI.WebControls.Label LblLFFilePath;
        protected global::System.Web.UI.WebControls.TextBox TBLFFilePathValue;
        protected global::System.Web.UI.WebControls.Label LblDeleteWarning;
        protected global::System.Web.UI.WebControls.DropDownList ReasonDD;
        protected global::System.Web.UI.WebControls.TextBox CommentTB;
    }
}
