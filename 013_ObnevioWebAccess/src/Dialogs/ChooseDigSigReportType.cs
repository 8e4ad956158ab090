/*
 * Builds a dialog for choosing the report output format. It loads the user's settings for the
 * repository named in the request and fills the HTML/CSV radio list and the comma/tab separator
 * list once. It then preselects both lists from the stored settings, enabling the separator list
 * only when CSV is the saved choice.
 */
using System;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class ChooseDigSigReportType : DialogPage
    {
        protected HtmlForm form1;
        protected RadioButtonList ListingMode;
        protected DropDownList DDList;

        protected override void OnLoad(EventArgs e)
        {
            OKName = StringTable.GetString("OK");
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;

            WebAccessSession wSession = WebAccessSession.GetSessionObject();
            LFDatabase database = wSession.ConnectionManager.GetRepositoryByName(Request["r"]);
            UserSettings settings = wSession.ConnectionManager.GetUserSettings(database);

            // The lists are filled only while empty, so items already present are not added a
            // second time.
            if (ListingMode.Items.Count == 0)
            {
                // output as HTML
                ListingMode.Items.Add(new ListItem(StringTable.GetString("OUTPUT_AS_HTML"), "h"));
                // output as CSV
                ListingMode.Items.Add(new ListItem(StringTable.GetString("OUTPUT_AS_CSV"), "c"));
            }
            // Any stored value other than "1", including a missing one, selects HTML (index 0) and
            // leaves the separator list disabled.
            bool outputCSV = settings["[Settings]CreateReportOptionsStyle"] == "1";
            ListingMode.SelectedIndex = outputCSV ? 1 : 0;
            DDList.Enabled = outputCSV;

            if (DDList.Items.Count == 0)
            {
                
                DDList.Items.Add(new ListItem(StringTable.GetString("COMMA"), "c"));
                DDList.Items.Add(new ListItem(StringTable.GetString("TAB"), "t"));
            }
            // Only "t" selects tab (index 1); anything else falls back to comma.
            DDList.SelectedIndex = settings["[Settings]CreateReportOptionsSepChar"] == "t" ? 1 : 0;
            base.OnLoad(e);
        }
    }
}
