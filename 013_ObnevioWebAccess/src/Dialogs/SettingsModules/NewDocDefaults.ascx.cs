using System;
using System.Web.UI;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    /// <summary>
    /// Settings panel for defaults applied to new and imported documents. The host must assign
    /// UserSettings and HasImportRight before OnLoad runs, since LoadValues reads both.
    /// </summary>
    public class NewDocDefaults : System.Web.UI.UserControl
    {
        private UserSettings m_userSettings;

        protected System.Web.UI.HtmlControls.HtmlSelect DefaultTemplateSelect;
        protected System.Web.UI.HtmlControls.HtmlSelect DefaultVolumeSelect;
        protected System.Web.UI.WebControls.CheckBox ShowMetadataCheck;
        protected System.Web.UI.WebControls.CheckBox RetainEdocExtensionCheck;
        protected System.Web.UI.WebControls.CheckBox ExtractTextFromElect;
        protected System.Web.UI.WebControls.CheckBox ConvertPdfToLFPagesCheck;
        protected System.Web.UI.WebControls.CheckBox KeepPdfFileCheck;
        protected System.Web.UI.WebControls.CheckBox IncludePdfAnnotsCheck;
        protected System.Web.UI.WebControls.CheckBox GenerateAsMonochromeCheck;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ShowMetadataCheck.Text = StringTable.GetString("SHOW_METADATA_DIALOG_ALWAYS");
            ExtractTextFromElect.Text = StringTable.GetString("GENERATE_SEARCHABLE_TEXT");
            RetainEdocExtensionCheck.Text = StringTable.GetString("RETAIN_EDOC_EXTENSIONS");
            ConvertPdfToLFPagesCheck.Text = StringTable.GetString("GENERATE_OBNEVIO_PAGES");
            KeepPdfFileCheck.Text = StringTable.GetString("KEEP_PDF_FILES");
            IncludePdfAnnotsCheck.Text = StringTable.GetString("PRESERVE_PDF_ANNOTATIONS");
            GenerateAsMonochromeCheck.Text = StringTable.GetString("IMPORT_MONOCHROME_IMAGES");

            // The lists are built only on the first load; on a postback the HtmlSelect items are
            // restored from view state.
            if (!Page.IsPostBack)
                LoadInputs();
            // User-chosen values are applied only on the first load so a postback keeps what the
            // user just picked instead of resetting it to the stored setting.
            if (!Page.IsPostBack)
                LoadValues();
        }

        /// <summary>
        /// Populate the controls with values stored in the session object and the database
        /// </summary>
        protected void LoadInputs()
        {
            // Get the database so that we can get the template definitions
            string dbName = Request.QueryString["db"];
            // The repository is looked up by the "db" query string value, so this panel only works
            // on a page opened with that parameter.
            WebAccessSession ss = WebAccessSession.GetSessionObject();
            LFDatabase db = ss.ConnectionManager.GetRepositoryByName(dbName);

            // The first template entry is "No template assigned"
            ILFCollection templates = db.GetAllTemplates();
            // The empty value stands for "no template", which is what LoadValues selects when
            // ImportTemplateName is unset.
            DefaultTemplateSelect.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("NO_TEMPLATE_ASSIGNED"), ""));
            // This value is a fixed marker string, not a template name, so it must match what is
            // stored in ImportTemplateName for the parent-folder choice to reselect.
            DefaultTemplateSelect.Items.Add(new System.Web.UI.WebControls.ListItem("<" + StringTable.GetString("USE_PARENT_FOLDER_DEFAULT_TEMPLATE") + ">", "<Use parent folder's template>"));

            // Add the rest of the template definitions
            foreach (LFTemplate template in templates)
            {
                // Templates are keyed by name, so the stored setting refers to a template by name
                // and not by ID.
                DefaultTemplateSelect.Items.Add(new System.Web.UI.WebControls.ListItem(template.Name, template.Name));
            }

            // The first volume entry is "Use parent's volume"
            ILFCollection paths = db.GetWritableVolumes();
            // -1 means "use the parent's volume" and matches the fallback LoadValues applies when
            // ImportVolume is unset.
            DefaultVolumeSelect.Items.Add(new System.Web.UI.WebControls.ListItem("<" + StringTable.GetString("USE_PARENT_FOLDER_DEFAULT_VOLUME") + ">", (-1).ToString()));

            // Add the rest of the volume definitions that user has the view access and creating child document and subfolders right on. 
            // We only want the volume selections to show volumes where current user has right to create child items inside.
            foreach (LFVolume path in paths)
            {
                // Volumes without create rights are left out, so a stored volume the user can no
                // longer write to has no matching item to select.
                if (path.EffectiveRights.get_HasRight(Access_Right.LFCREATE))
                {
                    DefaultVolumeSelect.Items.Add(new System.Web.UI.WebControls.ListItem(path.Name, path.ID.ToString()));
                }
            }
        }

        /// <summary>
        /// Populate the controls with values stored in the user settings
        /// </summary>
        protected void LoadValues()
        {
            // Set the template value
            string templName = m_userSettings["[SETTINGS]ImportTemplateName"];
            // An unset template selects the "No template assigned" entry, whose value is the empty
            // string.
            if (templName == null)
                templName = "";
            DefaultTemplateSelect.Value = templName;

            // Set the volume value
            string volumeString = m_userSettings["[SETTINGS]ImportVolume"];
            // An unset volume falls back to -1, the "use parent's volume" entry.
            if (volumeString == null)
                volumeString = "-1";
            DefaultVolumeSelect.Value = volumeString;

            // Set the properties checkbox
            ShowMetadataCheck.Checked = !String.Equals(m_userSettings["[SETTINGS]MImportShowTemplate"], "No");

            // Set the generate searchable text checkbox
            ExtractTextFromElect.Checked = m_userSettings.ExtractEdocText;

            // Set the retain edoc extension checkbox
            RetainEdocExtensionCheck.Checked = !String.Equals(m_userSettings["[OPTIONS]RetainFileExtensions"], "No");

            // if user does not have either Import or Limited Import right, do not show options pertaining to imports
            if (!HasImportRight)
            {
                // The import options are hidden with CSS, not removed, so they still render and
                // post back their values.
                ExtractTextFromElect.Style[HtmlTextWriterStyle.Display] = "none";
                RetainEdocExtensionCheck.Style[HtmlTextWriterStyle.Display] = "none";
            }

            // Set PDF options checkboxes
            ConvertPdfToLFPagesCheck.Checked = m_userSettings.ImportPdfPages;
            KeepPdfFileCheck.Checked = m_userSettings.KeepPdfFileAfterImport;
            IncludePdfAnnotsCheck.Checked = m_userSettings.IncludePdfAnnotsWhenImportingFile;
            GenerateAsMonochromeCheck.Checked = m_userSettings.PdfImportMonochrome;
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
        /// Set by the hosting page; when false, the import-only checkboxes are hidden in
        /// LoadValues.
        /// </summary>
        public bool HasImportRight
        {
            get;
            set;
        }


    }
}
