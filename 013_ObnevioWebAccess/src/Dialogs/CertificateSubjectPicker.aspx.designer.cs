namespace Obnevio.WebAccess.Dialogs
{
    public partial class CertificateSubjectPicker
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl LblSearch;
        protected global::System.Web.UI.WebControls.ListBox CertificateListBox;
    }
}
