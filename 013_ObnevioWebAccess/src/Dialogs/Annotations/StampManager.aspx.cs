/*
 * Sets up the stamp manager dialog. It picks the text-direction sides and labels the OK button as
 * apply-stamp with a close button. It then calls the base load and passes the request's color and
 * repository name to the hidden input and the stamps grid.
 */
using System;
using System.Web;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.Annotations
{
  public partial class StampManager : DialogPage
  {
    protected string hDirection;
    /// <summary>
    /// Always the side opposite hDirection, for example "left" when right-to-left strings make
    /// hDirection "right".
    /// </summary>
    protected string opposite_hDirection;

    protected override void OnLoad(EventArgs e)
    {
      if (Obnevio.WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl")
      {
        hDirection = "right";
        opposite_hDirection = "left";
      }
      else
      {
        hDirection = "left";
        opposite_hDirection = "right";
      }

      this.OKName = Obnevio.WebAccess.Resources.StringTable.GetString("APPLY_STAMP");
      this.CancelName = Obnevio.WebAccess.Resources.StringTable.GetString("CLOSE");
      this.OKFunc = "onApplyStampClick";
      this.ShowButtons = true;
      this.ShowCancel = true;

      this.HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Image%20Annotations.htm");

      base.OnLoad(e);

      ColorInput.Value = Request["color"];

      AvailableStampsGrid.RepositoryName = Request["RepositoryName"];
    }

    public string RepositoryName
    {
      get
      {
        return this.Request["RepositoryName"];
      }
    }
  }
}
