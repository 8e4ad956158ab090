namespace Obnevio.WebAccess.Dialogs
{
    public partial class ConfirmStartBusinessProcess
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlLink Link1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.CheckBox DoNotDisplayAgain;
    }
}
