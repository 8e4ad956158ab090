namespace Obnevio.WebAccess.Light
{
    public partial class ActionsBar
    {
        protected global::System.Web.UI.WebControls.Button RememberButton;

        protected global::System.Web.UI.HtmlControls.HtmlSelect ActionsList;

        protected global::System.Web.UI.WebControls.Button ActionButton;
    }
}
