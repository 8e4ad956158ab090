namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public partial class ImportPDF
    {
        protected global::System.Web.UI.WebControls.CheckBox ConvertPdfToLFPagesCheck;

        protected global::System.Web.UI.WebControls.CheckBox IncludePdfAnnotationsCheck;

        protected global::System.Web.UI.WebControls.CheckBox ConvertPdfAnnotationsCheck;
    }
}
