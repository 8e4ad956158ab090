/*
 * Prepares a dialog for choosing how documents with both electronic and image content are handled
 * in text extraction. OnLoad reads the repository name from the r query parameter and loads the
 * user settings for it. It refuses to continue unless distributed processing is enabled, then sets
 * up the OK and Cancel buttons and pre-selects one radio button from the saved choice.
 */
using System;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.OCR {
  public class MixedFileOcrPicker : DialogPage {
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton AllImages;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton AllImageWithoutText;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton UsePageRange;
    protected System.Web.UI.HtmlControls.HtmlInputText PageRange;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton FromEfile;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton FromImage;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton IgnoreBoth;
    protected string repoName;

    protected override void OnLoad(EventArgs e) {
      this.repoName = Request.QueryString["r"];
      var cm = WebAccessSession.GetSessionObject().ConnectionManager;
      var userSettings = cm.GetUserSettings(cm.GetRepositoryByName(this.repoName));
      var config = Configuration.GetConfiguration();
      // This check throws before any button or radio setup, so nothing below runs when distributed
      // processing is disabled.
      if (!config.DistributedProcessingSettings.Enabled) {
        throw new Exception("Distributed Computing Cluster has not been enabled on this instance of Web Access");
      }
      this.ShowButtons = true;
      this.ShowCancel = true;
      this.ShowOK = true;
      this.CancelName = StringTable.GetString("CANCEL");
      this.CancelFunc = "CancelClick";
      this.OKFunc = "OKClick";
      this.HelpFile = Configuration.GetHelpUrl("#Extraction_and_Indexing/Creating Text from Electronic Documents.htm");
      this.ButtonWidth = "5em";
      // A saved choice of "0" selects FromEfile and "1" selects FromImage; any other value, null
      // included, falls through to IgnoreBoth.
      if (userSettings.Ocr_MixedFileChoice == "0") {
        this.FromEfile.Checked = true;
      } else if (userSettings.Ocr_MixedFileChoice == "1") {
        this.FromImage.Checked = true;
      } else {
        this.IgnoreBoth.Checked = true;
      }
      base.OnLoad(e);
    }
  }
}
