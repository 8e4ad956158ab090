/*
 * Sets up an OCR text-extraction dialog with OK and Cancel buttons, their handler names, a
 * localized Cancel label and a help link, then runs the base page load.
 */
using System;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.OCR {
  public class ExtractText : DialogPage {
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton AllImages;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton AllImageWithoutText;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton UsePageRange;
    protected System.Web.UI.HtmlControls.HtmlInputText PageRange;

    protected override void OnLoad(EventArgs e) {
      this.ShowButtons = true;
      this.ShowCancel = true;
      this.ShowOK =true;
      this.HelpFile = Configuration.GetHelpUrl("#Extraction_and_Indexing/Creating_Text_from_Images_(OCR).htm");
      this.CancelName = StringTable.GetString("CANCEL");
      this.CancelFunc = "CancelClick";
      this.OKFunc = "OKClick";
      this.ButtonWidth = "5em";
      base.OnLoad(e);
    }
  }
}
