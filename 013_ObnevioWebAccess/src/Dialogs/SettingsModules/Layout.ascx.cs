/*
 * Fills the document-frame tab settings panel. On the first request each tab checkbox is set from
 * a "[DocFrame]" user setting, and on every request the localized labels are set. The host must
 * assign UserSettings before this control's load runs, because OnLoad reads it without a null
 * check.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class Layout : System.Web.UI.UserControl
    {
        private Obnevio.WebAccess.Common.UserSettings.UserSettings m_userSettings;

        protected System.Web.UI.WebControls.CheckBox ShowFields;
        protected System.Web.UI.WebControls.CheckBox ShowTags;
        protected System.Web.UI.WebControls.CheckBox ShowLinks;
        protected System.Web.UI.WebControls.CheckBox ShowLinkedGroups;
        protected System.Web.UI.WebControls.CheckBox ShowVersions;
        protected System.Web.UI.WebControls.CheckBox ShowDigSigs;

        /// <summary>
        /// Holds the per-user settings that OnLoad reads. It stays null until the host assigns it.
        /// </summary>
        public Obnevio.WebAccess.Common.UserSettings.UserSettings UserSettings
        {
            get
            {
                return m_userSettings;
            }
            set
            {
                m_userSettings = value;
            }
        }

        public bool HasDigitalSignatureRight
        {
            get;
            set;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // Each box is checked unless StringUtil.IsNoFalseOrZero accepts the stored value,
                // which is the reverse of AutoSigning's IsYesTrueOrOne test. This is skipped on a
                // postback so the posted states stand.
                ShowFields.Checked = !StringUtil.IsNoFalseOrZero(m_userSettings["[DocFrame]ShowFieldsTab"]);
                ShowTags.Checked = !StringUtil.IsNoFalseOrZero(m_userSettings["[DocFrame]ShowTagsTab"]);
                ShowLinks.Checked = !StringUtil.IsNoFalseOrZero(m_userSettings["[DocFrame]ShowLinksTab"]);
                ShowLinkedGroups.Checked = !StringUtil.IsNoFalseOrZero(m_userSettings["[DocFrame]ShowVersionsTab"]);
                ShowVersions.Checked = !StringUtil.IsNoFalseOrZero(m_userSettings["[DocFrame]ShowVersionHistoryTab"]);
                ShowDigSigs.Checked = !StringUtil.IsNoFalseOrZero(m_userSettings["[DocFrame]ShowDigitalSignatureTab"]);
            }

            // Labels are set on every request, postbacks included.
            ShowFields.Text = StringTable.GetString("FIELDS");
            ShowTags.Text = StringTable.GetString("TAGS");
            ShowLinks.Text = StringTable.GetString("LINKS");
            ShowLinkedGroups.Text = StringTable.GetString("LINKED_GROUPS");
            ShowVersions.Text = StringTable.GetString("VERSIONS");
            ShowDigSigs.Text = StringTable.GetString("DIGITAL_SIGNATURES");
        }
    }
}
