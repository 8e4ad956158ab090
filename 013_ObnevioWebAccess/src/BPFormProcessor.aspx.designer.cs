namespace Obnevio.WebAccess
{
    public partial class BPFormProcessor
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
