/*
 * Configures an import dialog: it labels one checkbox for ignoring all field data and sets the OK
 * handler, the help link and the buttons before base.OnLoad runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs
{
  public class TemplateMatcherPage : DialogPage
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.CheckBox ignoreAll;

    protected override void OnLoad(System.EventArgs e)
    {
      ignoreAll.Text = Obnevio.WebAccess.Resources.StringTable.GetString("IGNORE_ALL_FIELD_DATA_IN_THIS_BRIEFCASE");

      OKFunc = "OKClick";
      HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Create%20Documents%20by%20Importing.htm");
      ShowButtons = true;
      ShowCancel = true;

      base.OnLoad(e);
    }
  }
}
