namespace Obnevio.WebAccess.Dialogs
{
    public partial class UploadFiles
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
