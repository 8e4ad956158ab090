/*
 * Settings panel control that shows the folder conflict option as two radio buttons, merge or new
 * name. It fills them from the supplied UserSettings on first load and writes the choice back when
 * SaveValues is called. The UserSettings property must be set before OnLoad runs, since LoadValues
 * reads through it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class ImportBriefcase : System.Web.UI.UserControl
    {
        UserSettings m_userSettings;
        protected RadioButton FolderConflictOption_Merge;
        protected RadioButton FolderConflictOption_NewName;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            FolderConflictOption_Merge.Text = StringTable.GetString("MERGE");
            FolderConflictOption_NewName.Text = StringTable.GetString("NEW_NAME");

            // Loading only on the first request keeps the user's posted selection from being reset
            // on postback.
            if (!this.Page.IsPostBack)
            {
                LoadValues();
            }
        }

        protected void LoadValues()
        {

            // A value accepted by IsYesTrueOrOne selects NewName; any other value selects Merge.
            if (StringUtil.IsYesTrueOrOne(this.m_userSettings["[SETTINGS]FolderConflictOption"]))
            {
                FolderConflictOption_Merge.Checked = false;
                FolderConflictOption_NewName.Checked = true;
            }
            else
            {
                FolderConflictOption_Merge.Checked = true;
                FolderConflictOption_NewName.Checked = false;
            }
        }

        public void SaveValues()
        {
            // Only NewName's state is saved; Merge counts as its opposite.
            this.m_userSettings["[SETTINGS]FolderConflictOption"] = FolderConflictOption_NewName.Checked ? "Yes" : "No";
        }

        public Obnevio.WebAccess.Common.UserSettings.UserSettings UserSettings
        {
            set { this.m_userSettings = value; }
            get { return this.m_userSettings; }
        }
    }
}
