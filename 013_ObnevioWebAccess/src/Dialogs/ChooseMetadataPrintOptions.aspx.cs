/*
 * Sets up a dialog of six checkboxes that choose which parts of an entry's metadata get printed,
 * reading each choice from the user settings of the repository named by the "r" query value. The
 * session's connection manager looks up those settings on every request, but the boxes are filled
 * only on the first request. The dialog's OK and Cancel buttons are configured before the base
 * page's load runs.
 */
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs
{
    public class ChooseMetadataPrintOptions : DialogPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlInputCheckBox entryProperties;
        protected HtmlInputCheckBox documentProperties;
        protected HtmlInputCheckBox security;
        protected HtmlInputCheckBox tags;
        protected HtmlInputCheckBox links;
        protected HtmlInputCheckBox fields;

        protected override void OnLoad(System.EventArgs e)
        {
            string repositoryName = Request.QueryString["r"];
            WebAccessSession session = WebAccessSession.GetSessionObject(Session);
            ConnectionManager connMgr = session.ConnectionManager;
            LFSO91Lib.LFDatabase db = connMgr.GetRepositoryByName(repositoryName);
            UserSettings userSettings = session.ConnectionManager.GetUserSettings(db);
            // Boxes are set only on the initial GET, since on postback ASP.NET restores the posted
            // checkbox state. A stored value other than exactly "No", including null, leaves a box
            // checked.
            if (!IsPostBack)
            {
                // Setup the page.
                this.entryProperties.Checked = (userSettings["[SETTINGS]PrintEntrySettings"] == "No") ? false : true;
                this.documentProperties.Checked = (userSettings["[SETTINGS]PrintDocumentSettings"] == "No") ? false : true;
                this.security.Checked = (userSettings["[SETTINGS]PrintSecurity"] == "No") ? false : true;
                this.tags.Checked = (userSettings["[SETTINGS]PrintTags"] == "No") ? false : true;
                this.links.Checked = (userSettings["[SETTINGS]PrintLinks"] == "No") ? false : true;
                this.fields.Checked = (userSettings["[SETTINGS]PrintFields"] == "No") ? false : true;
            }

            OKName = StringTable.GetString("OK");
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;

            base.OnLoad(e);
        }
    } // ChooseMetadataPrintOptions
} // Obnevio.WebAccess.Dialogs
