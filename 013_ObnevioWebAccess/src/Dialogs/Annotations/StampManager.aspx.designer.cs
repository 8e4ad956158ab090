namespace Obnevio.WebAccess.Dialogs.Annotations
{
  public partial class StampManager
  {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::Obnevio.WebAccess.Common.Controls.AvailableStampsGrid AvailableStampsGrid;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden ColorInput;
    protected global::System.Web.UI.WebControls.Image Image1;
  }
}
