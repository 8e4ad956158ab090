/*
 * Checks the folder-browser display options from the user settings on the first request. These
 * cover icon colouring by template or by volume, document icons for electronic documents, latest
 * versions only, thumbnail view, and grouping by entry type. Labels are localized on every load.
 * UserSettings must be set before OnLoad.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    /// <summary>
    /// Summary description for EntryDisplay.
    /// </summary>
    public class EntryDisplay : System.Web.UI.UserControl
    {
        protected RadioButton ColorByTemplateButton;
        protected RadioButton ColorByVolumeButton;
        protected CheckBox UseDocIconsForEdocsButton;
        protected CheckBox LatestVersionsOnlyCheck;
        protected CheckBox EnableThumbnailViewCheck;
        protected CheckBox GroupByEntryTypeCheck;

        private UserSettings m_userSettings;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ColorByTemplateButton.Text=Obnevio.WebAccess.Resources.StringTable.GetString("TEMPLATE");
            ColorByVolumeButton.Text=Obnevio.WebAccess.Resources.StringTable.GetString("VOLUME");
            UseDocIconsForEdocsButton.Text=Obnevio.WebAccess.Resources.StringTable.GetString("USE_DOCUMENT_ICONS_FOR_ED");
            LatestVersionsOnlyCheck.Text = Obnevio.WebAccess.Resources.StringTable.GetString("SHOW_ONLY_THE_LATEST_DOCUMENT_IN_A_LINK_GROUP");
            EnableThumbnailViewCheck.Text = Obnevio.WebAccess.Resources.StringTable.GetString("ENABLE_THUMBNAIL_VIEW");
            GroupByEntryTypeCheck.Text = Obnevio.WebAccess.Resources.StringTable.GetString("GROUP_BY_FOLDERS_AND_DOCUMENTS");

            if (!this.Page.IsPostBack)
            {
                LoadValues();
            }
        }

        protected void LoadValues()
        {
            string iconType = m_userSettings["[SETTINGS]DocumentIconType"];
            // Only the value "2" selects colouring by volume. A missing or any other value selects
            // colouring by template.
            if (string.Equals(iconType, "2"))
            {
                ColorByTemplateButton.Checked = false;
                ColorByVolumeButton.Checked = true;
            }
            else
            {
                ColorByVolumeButton.Checked = false;
                ColorByTemplateButton.Checked = true;
            }

            string useDocIconsForEdocs = m_userSettings["[SETTINGS]UseDocumentIcons"];
            // Only the exact, case-sensitive "Yes" checks the box; a missing setting leaves it
            // unchecked.
            if (string.Equals(useDocIconsForEdocs, "Yes"))
            {
                UseDocIconsForEdocsButton.Checked = true;
            }
            else
            {
                UseDocIconsForEdocsButton.Checked = false;
            }

            string showLatestVersionOnly = m_userSettings["[SETTINGS]LatestVersionsOnly"];
            if (string.Equals(showLatestVersionOnly, "Yes"))
            {
                LatestVersionsOnlyCheck.Checked = true;
            }
            else
            {
                LatestVersionsOnlyCheck.Checked = false;
            }

            string folderListStyle = m_userSettings["[SETTINGS]FolderListStyle"];
            // Thumbnail view counts as enabled only when the stored folder list style is exactly
            // "4".
            if (string.Equals(folderListStyle, "4"))
            {
                EnableThumbnailViewCheck.Checked = true;
            }
            else
            {
                EnableThumbnailViewCheck.Checked = false;
            }

            // This value comes from a typed UserSettings property rather than a raw key lookup.
            GroupByEntryTypeCheck.Checked = m_userSettings.GroupListingsByEntryType;
        }

        public UserSettings UserSettings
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
    }
}
