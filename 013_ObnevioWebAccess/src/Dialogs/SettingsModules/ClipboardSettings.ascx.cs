/*
 * Provides a settings panel with one checkbox for copying ACLs, labeled from the string table and
 * checked from the [SETTINGS]CopyACL user setting on the first request only. The host must assign
 * UserSettings before this control loads, because LoadValues reads it directly.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class ClipboardSettings : UserControl
    {
        private UserSettings m_userSettings;
        private LFDatabase m_db;

        protected CheckBox CopyACLs;

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            this.CopyACLs.Text = StringTable.GetString("COPY_ACLS");

            if (!Page.IsPostBack) LoadValues();
        }

        protected void LoadValues()
        {
            // Only an exact "Yes" checks the box; null or any other value leaves it clear.
            this.CopyACLs.Checked = string.Equals(this.m_userSettings["[SETTINGS]CopyACL"], "Yes");
        }

        public UserSettings UserSettings
        {
            get { return m_userSettings; }
            set { m_userSettings = value; }
        }

        public LFDatabase Database
        {
            get { return m_db; }
            set { m_db = value; }
        }
    }
}
