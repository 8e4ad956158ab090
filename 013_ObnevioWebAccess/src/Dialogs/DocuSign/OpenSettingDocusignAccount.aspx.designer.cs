namespace Obnevio.WebAccess.Dialogs.DocuSign
{
    public partial class OpenSettingDocusignAccount
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
