namespace Obnevio.WebAccess.Dialogs
{
    public partial class DropInFile
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Panel uploadControl;
        protected global::Brettle.Web.NeatUpload.InputFile MyUploadCtrl;
        protected global::System.Web.UI.WebControls.Button submitLinkButton;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl inlineProgressBarDiv;
        protected global::Brettle.Web.NeatUpload.ProgressBar ProgressBar1;
        protected global::System.Web.UI.WebControls.HiddenField StatusField;
        protected global::System.Web.UI.WebControls.HiddenField UploadTokenField;
        protected global::System.Web.UI.WebControls.HiddenField FilenameField;
        protected global::System.Web.UI.WebControls.HiddenField ExtensionField;
        protected global::System.Web.UI.WebControls.HiddenField TypeField;
    }
}
