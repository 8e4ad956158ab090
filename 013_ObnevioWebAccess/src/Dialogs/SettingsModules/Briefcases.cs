/*
 * User control for briefcase export options, filled from the shared UserSettings. OnLoad sets
 * every label on each request and hides the digital-signature panel. It loads values only on the
 * first request, so postbacks keep what the user posted. Stored values are strings, and each
 * checkbox picks its own default for a missing key. Most are on unless the value is exactly "0",
 * while RM data and folder structure are on only for exactly "1".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class Briefcases : System.Web.UI.UserControl
    {
        private UserSettings m_userSettings;
        private bool m_hasDigSigFeature;

        protected CheckBox ImagesCheck;
        protected CheckBox TextCheck;
        protected CheckBox EdocCheck;
        protected CheckBox AnnotationsCheck;
        protected CheckBox ShortcutsCheck;
        protected CheckBox RMCheck;
        protected CheckBox SignaturesCheck;
        protected CheckBox VersionsCheck;
        protected CheckBox PermanentRedactionsCheck;
        protected RadioButton ExcludeSubfoldersButton;
        protected RadioButton IncludeSubfoldersButton;
        protected CheckBox FolderStructureCheck;
        protected Panel panelDigSig;
        protected CheckBox SignBriefcaseOnExportCheck;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ImagesCheck.Text = StringTable.GetString("IMAGES");
            TextCheck.Text = StringTable.GetString("TEXT");
            EdocCheck.Text = StringTable.GetString("ELECTRIC_DOCUMENTS");
            AnnotationsCheck.Text = StringTable.GetString("ANNOTATIONS");
            ShortcutsCheck.Text = StringTable.GetString("SHORTCUTS");
            RMCheck.Text = StringTable.GetString("RM_DATA");
            SignaturesCheck.Text = StringTable.GetString("SIGNATURES");
            VersionsCheck.Text = StringTable.GetString("VERSION_HISTORIES");
            PermanentRedactionsCheck.Text = StringTable.GetString("MAKE_IMAGE_REDACTION_PERMANENT_IN_BRIEFCASE");
            ExcludeSubfoldersButton.Text = StringTable.GetString("CURRENT_FOLDER");
            IncludeSubfoldersButton.Text = StringTable.GetString("CURRENT_FOLDER_AND_SUBFOLDERS");
            FolderStructureCheck.Text = StringTable.GetString("INCLUDE_FOLDER_STRUCTURE");
            
            // Sign briefcase is now obsolete
            SignBriefcaseOnExportCheck.Text = StringTable.GetString("SIGN_BRIEFCASES_AFTER_EXPORTING");
            // The panel gets both display:none and visibility:hidden on every load, so the
            // sign-on-export checkbox is rendered but never shown.
            panelDigSig.Style[HtmlTextWriterStyle.Display] = "none";
            panelDigSig.Style[HtmlTextWriterStyle.Visibility] = "hidden";
            
            if (!Page.IsPostBack)
            {
                LoadValues();
            }
        }

        protected void LoadValues()
        {
            // Example: a missing key gives null, which does not equal "0", so images start
            // checked; text, electronic documents, annotations, shortcuts, signatures and
            // redactions follow the same rule.
            ImagesCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseImages"], "0");

            TextCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseText"], "0");

            EdocCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseElectDocs"], "0");

            AnnotationsCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseAnnotations"], "0");

            ShortcutsCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseShortcuts"], "0");

            // RM data is checked only for an exact "1", so a missing key leaves it off.
            RMCheck.Checked = string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseRMData"], "1");

            SignaturesCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseSignatures"], "0");

            // Versions are checked unless StringUtil.IsNoFalseOrZero returns true for the stored
            // value.
            VersionsCheck.Checked = StringUtil.IsNoFalseOrZero(m_userSettings["[SETTINGS]ExportBriefcaseVersionHist"]) != true;

            PermanentRedactionsCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseRedactImages"], "0");

            // Only an exact "0" selects the current folder alone; any other value, including a
            // missing key, selects subfolders. Both radio buttons are set explicitly, so exactly
            // one of them starts checked.
            if (string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseSubfolders"], "0"))
            {
                IncludeSubfoldersButton.Checked = false;
                ExcludeSubfoldersButton.Checked = true;
            }

            else
            {
                ExcludeSubfoldersButton.Checked = false;
                IncludeSubfoldersButton.Checked = true;
            }

            FolderStructureCheck.Checked = string.Equals(m_userSettings["[SETTINGS]ExportBriefcaseFolderStructure"], "1");

            // Checked when StringUtil.IsYesTrueOrOne returns true for the stored value, even
            // though its panel is hidden.
            SignBriefcaseOnExportCheck.Checked = StringUtil.IsYesTrueOrOne(m_userSettings["[SETTINGS]SignBriefcaseOnExport"]);
        }

        public UserSettings UserSettings
        {
            get { return m_userSettings; }
            set { m_userSettings = value; }
        }

        /// <summary>
        /// The settings page sets this from the server's "Digital Signature" feature.
        /// </summary>
        public bool HasDigSigFeature
        {
            get { return m_hasDigSigFeature; }
            set { m_hasDigSigFeature = value; }
        }
    }
}
