/*
 * Settings panel for generating pages from PDFs. It labels two checkboxes and, on the first load
 * only, fills them from the user settings for the repository named by the db query value: one for
 * keeping PDF annotations and one for monochrome pages.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class GeneratePages : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.CheckBox PreserveAnnotationsCheck;
        protected System.Web.UI.WebControls.CheckBox GeneratePagesAsMonochromeCheck;

        #region Protected Methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            WebAccessSession session = WebAccessSession.GetSessionObject();
            // The repository and its settings are looked up on every load, postbacks included,
            // although the values are used only on the first load.
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(Request.QueryString["db"]);

            UserSettings us = session.ConnectionManager.GetUserSettings(db);

            PreserveAnnotationsCheck.Text = StringTable.GetString("PRESERVE_PDF_ANNOTATIONS");
            GeneratePagesAsMonochromeCheck.Text = StringTable.GetString("GENERATE_PAGES_AS_MONOCHROME");

            // The stored values are shown on the first load only; a postback keeps the posted ones.
            if (!Page.IsPostBack)
            {
                PreserveAnnotationsCheck.Checked = us.IncludePdfAnnotsWhenGeneratingPages;
                GeneratePagesAsMonochromeCheck.Checked = us.GeneratePagesAsMonochrome;
            }

        }
        #endregion

    }
}
