/*
 * Sets up the options that control how documents open: electronic documents, PDFs and pageless
 * entries each get a choice of opening method. The control also offers WebDAV and read-only
 * options, a default zoom, and an open-for-editing prompt. OnLoad localizes labels and fills the
 * zoom list on every request. On the first request it also hides the WebDAV options outside the
 * server's default repository and then calls LoadValues to check controls from the user settings.
 * Database and UserSettings must both be set before OnLoad.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    /// <summary>
    /// Summary description for DocumentViewOptions.
    /// </summary>
    public class DocumentViewOptions : System.Web.UI.UserControl
    {     
        protected RadioButton NativeOpenEdocButton;
        protected CheckBox OpenEdocUseWebDAVCheck;
        protected CheckBox OpenEdocReadOnlyCheck;
        protected RadioButton ExportOpenEdocButton;
        protected RadioButton LFViewerOpenEdocButton;
        protected RadioButton NativeOpenPDFButton;
        protected RadioButton OpenPDFUsingWebDAVButton;
        protected RadioButton LFViewerOpenPDFButton;
        protected RadioButton MetadataOpenPagelessButton;
        protected RadioButton LFViewerOpenPagelessButton;
        protected HtmlSelect ZoomSelect;
        protected CheckBox OpenDocImmediatelyCbx;
        
        private UserSettings m_userSettings;
        private LFDatabase m_db;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Used to build "margin-left", or "margin-right" in right-to-left languages, so the
            // sub-options indent from the reading side.
            string dir = Obnevio.WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

            NativeOpenEdocButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("THE_ASSOCIATED_APPLICATION");
            LFViewerOpenEdocButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("STANDARD_DOCUMENT_DISPLAY");
            ExportOpenEdocButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("EXPORT_ELECTRONIC_FILE_AND_DOWNLOAD");
            NativeOpenPDFButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("EXPORT_ELECTRONIC_FILE_AND_DOWNLOAD");
            LFViewerOpenPDFButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("STANDARD_DOCUMENT_DISPLAY");

            MetadataOpenPagelessButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("THE_METADATA_DIALOG");
            LFViewerOpenPagelessButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("STANDARD_DOCUMENT_DISPLAY");


            OpenDocImmediatelyCbx.Text = Obnevio.WebAccess.Resources.StringTable.GetString("OPEN_DOC_FOR_EDITING_PROMPT");

            // The script argument is false only for the native-application choice. LoadValues
            // likewise disables the WebDAV and read-only checkboxes whenever the viewer or export
            // choice is active.
            NativeOpenEdocButton.Attributes.Add("onclick", this.ClientID + "_HideOpenEdocOption(false)");
            LFViewerOpenEdocButton.Attributes.Add("onclick", this.ClientID + "_HideOpenEdocOption(true)");
            ExportOpenEdocButton.Attributes.Add("onclick", this.ClientID + "_HideOpenEdocOption(true)");

            OpenEdocUseWebDAVCheck.Text = Obnevio.WebAccess.Resources.StringTable.GetString("OPEN_USING_WEBDAV");
            OpenEdocReadOnlyCheck.Text = Obnevio.WebAccess.Resources.StringTable.GetString("OPEN_FILES_IN_READ_ONLY_STATE");

            OpenPDFUsingWebDAVButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("OPEN_USING_WEBDAV");

            OpenEdocUseWebDAVCheck.Style["margin-" + dir] = "18px";
            OpenEdocReadOnlyCheck.Style["margin-" + dir] = "18px";

            // Zoom list values: 0, 1 and 2 are the fit modes; the rest are percentages. Items are
            // added only when the list is empty, since postbacks restore them from view state.
            if (ZoomSelect.Items.Count == 0)
            {
                ZoomSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("FIT_WINDOW"), "0"));
                ZoomSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("FIT_WIDTH"), "1"));
                ZoomSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("FIT_HEIGHT"), "2"));
                ZoomSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ZOOM_TO_25_PERCENT"), "25"));
                ZoomSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ZOOM_TO_50_PERCENT"), "50"));
                ZoomSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ZOOM_TO_75_PERCENT"), "75"));
                ZoomSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ZOOM_TO_100_PERCENT"), "100"));
                ZoomSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ZOOM_TO_200_PERCENT"), "200"));
                ZoomSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ZOOM_TO_400_PERCENT"), "400"));
            }

            if (!this.Page.IsPostBack)
            {
                // The database name is compared with the server's default database regardless of
                // case; any other repository loses the WebDAV controls.
                if (!string.Equals(Database.Name, Database.Server.DefaultDatabase, StringComparison.InvariantCultureIgnoreCase))
                {
                    //WebDAV options are only available in the default repository
                    OpenEdocUseWebDAVCheck.Visible = false;
                    OpenPDFUsingWebDAVButton.Visible = false;
                    OpenPDFUsingWebDAVButton.Style["display"] = "none";
                }
                // LoadValues runs after the WebDAV controls may have been hidden, because it
                // checks their Visible flag before reading their settings.
                LoadValues();
            }
        }

        protected void LoadValues()
        {
            // Forced export takes precedence over OpenEdocAsDoc. When both are set, the export
            // button is checked.
            bool forceExport = StringUtil.IsYesTrueOrOne(m_userSettings["[WEBACCESS]ForceEDocOpenAsExport"]);
            bool doc = m_userSettings.OpenEdocAsDoc;
            if (forceExport)
            {
                NativeOpenEdocButton.Checked = false;
                ExportOpenEdocButton.Checked = true;
                LFViewerOpenEdocButton.Checked = false;
                // InputAttributes puts "disabled" on the inner input element itself, not on the
                // wrapper rendered around the checkbox.
                OpenEdocUseWebDAVCheck.InputAttributes.Add("disabled", "disabled");
                OpenEdocReadOnlyCheck.InputAttributes.Add("disabled", "disabled");

            }
            else if (doc)
            {
                NativeOpenEdocButton.Checked = false;
                ExportOpenEdocButton.Checked = false;
                LFViewerOpenEdocButton.Checked = true;
                OpenEdocUseWebDAVCheck.InputAttributes.Add("disabled", "disabled");
                OpenEdocReadOnlyCheck.InputAttributes.Add("disabled", "disabled");
            }
            else
            {
                LFViewerOpenEdocButton.Checked = false;
                ExportOpenEdocButton.Checked = false;
                NativeOpenEdocButton.Checked = true;
            }

            // Choosing the viewer for PDFs also disables the WebDAV option for PDFs.
            if (m_userSettings.OpenPDFAsDoc)
            {
                LFViewerOpenPDFButton.Checked = true;
                NativeOpenPDFButton.Checked = false;
                OpenPDFUsingWebDAVButton.InputAttributes.Add("disabled", "disabled");
            }
            else
            {
                LFViewerOpenPDFButton.Checked = false;
                NativeOpenPDFButton.Checked = true;
            }

            // Only the exact string "Yes" selects the metadata dialog; a missing setting selects
            // the standard display.
            if (string.Equals(m_userSettings["[SETTINGS]OpenPagelessWithMetadataDlg"], "Yes"))
            {
                LFViewerOpenPagelessButton.Checked = false;
                MetadataOpenPagelessButton.Checked = true;
            }
            else
            {
                MetadataOpenPagelessButton.Checked = false;
                LFViewerOpenPagelessButton.Checked = true;
            }
            
            string zoomSetting = m_userSettings["[SETTINGS]DefaultZoom"];
            // With no stored zoom, "1" is used, which matches the fit-width item in the list built
            // in OnLoad.
            if (zoomSetting == null)
                zoomSetting = "1"; // default to fit width

            ZoomSelect.Value = zoomSetting;

            // Only an explicit "No" unchecks the prompt. A missing or any other value leaves it
            // checked.
            if (string.Equals(m_userSettings["[SETTINGS]VersionTrackingEnableOpenDoc"], "No"))
            {
                OpenDocImmediatelyCbx.Checked = false;
            }
            else
            {
                OpenDocImmediatelyCbx.Checked = true;
            }

            // A hidden option keeps its default unchecked state instead of reading the stored
            // preference.
            if (OpenEdocUseWebDAVCheck.Visible)
            {
                OpenEdocUseWebDAVCheck.Checked = string.Equals(m_userSettings["[SETTINGS]OpenEdocsUsingWebDAV"], "Yes");
            }

            if (OpenEdocReadOnlyCheck.Visible)
            {
                OpenEdocReadOnlyCheck.Checked = string.Equals(m_userSettings["[SETTINGS]OpenEdocReadOnly"], "Yes");
            }

            if (OpenPDFUsingWebDAVButton.Visible)
            {
                OpenPDFUsingWebDAVButton.Checked = string.Equals(m_userSettings["[SETTINGS]OpenPDFUsingWebDAV"], "Yes");
            }

        }


        /// <summary>
        /// Reads false when nothing has been stored in ViewState under this key.
        /// </summary>
        protected bool IsDefaultRepository
        {
            get
            {
                return ViewState["IsDefaultRepository"] != null && (bool)ViewState["IsDefaultRepository"];
            }
            set
            {
                ViewState["IsDefaultRepository"] = value;
            }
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

        /// <summary>
        /// OnLoad reads Name and Server from this on the first request, so it must be set by then.
        /// </summary>
        public LFDatabase Database
        {
            get
            {
                return m_db;
            }
            set
            {
                m_db = value;
            }
        }
    }
}
