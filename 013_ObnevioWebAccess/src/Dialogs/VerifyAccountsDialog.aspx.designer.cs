namespace Obnevio.WebAccess.Dialogs
{
    public partial class VerifyAccountsDialog
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText UserName;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword Pwd;
    }
}
