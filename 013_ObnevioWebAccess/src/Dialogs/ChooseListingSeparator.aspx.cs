/*
 * Sets up the dialog for choosing the list-export separator. It fills the drop-down with comma and
 * tab choices when the list is empty, and preselects one from the user's stored
 * ListExportDelimiter setting for the repository named in r. It takes the help topic and title
 * from the h and t request values when given, HTML-encoding both.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Obnevio.WebAccess.Common;
    using Obnevio.WebAccess.Resources;

    public class ChooseListingSeparator : DialogPage
    {
        protected HtmlForm form1;
        protected DropDownList DDList;

        protected override void OnLoad(EventArgs e)
        {
            string serverpath = this.Page.Request.ApplicationPath;

            this.OKName = StringTable.GetString("OK");
            this.OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;

            string repositoryName = Request["r"];

            // Items are added only when the list is empty, so items restored from view state on a
            // postback are not duplicated.
            if (DDList.Items.Count == 0)
            {
                DDList.Items.Add(new ListItem(StringTable.GetString("COMMA"), ","));
                // The value is the two characters backslash and t, not a tab character.
                DDList.Items.Add(new ListItem(StringTable.GetString("TAB"), "\\t"));
            }

            // Load the selected value
            Common.Util.WebAccessSession session = Common.Util.WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase repo = session.ConnectionManager.GetRepositoryByName(repositoryName);
            Common.UserSettings.UserSettings settings = session.ConnectionManager.GetUserSettings(repo);
            // A stored value of "9" selects index 1, the TAB item; any other stored value selects
            // COMMA.
            DDList.SelectedIndex = (settings["[Settings]ListExportDelimiter"] == "9") ? 1 : 0;
            if (Request["h"] == null)
            {
                this.HelpFile = Configuration.GetHelpUrl("#Exporting%20List%20Contents.htm");
            }
            else
            {
                // Spaces become %20 before HTML encoding, the same form as the default topic
                // anchor. For example, h = "My Topic.htm" yields the anchor "#My%20Topic.htm".
                string help = Request["h"].ToString();
                help = help.Replace(" ", "%20");
                help = HttpUtility.HtmlEncode(help);
                this.HelpFile = Configuration.GetHelpUrl("#" + help);
            }

            base.OnLoad(e);

            string dialogTitle;
            if (Request["t"] != null)
            {
                dialogTitle = Request["t"].ToString();
            }
            else
            {
                dialogTitle =StringTable.GetString("CHOOSE_LISTING_SEPARATOR_TITLE");             
            }

            // The title, whether taken from t or from the string table, is HTML-encoded before
            // becoming Page.Title.
            dialogTitle = HttpUtility.HtmlEncode(dialogTitle);
            this.Page.Title = dialogTitle;
        }
    }
}
