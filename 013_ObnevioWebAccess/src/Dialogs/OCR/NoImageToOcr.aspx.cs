/*
 * Loads a dialog page with the Cancel button hidden, then runs the base page load.
 */
using System;

namespace Obnevio.WebAccess.Dialogs.OCR {
  public class NoImageToOcr : DialogPage {
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected override void OnLoad(EventArgs e) {
      this.ShowCancel = false;
      base.OnLoad(e);
    }
  }
}
