/*
 * Prepares the page for creating a new document in a folder, setting every value its markup and
 * scripts read before the page renders. OnLoad fills the volume list and picks a template. It also
 * chooses which metadata tabs to show and whether to display metadata at all. For the "FromPages"
 * import case it serializes the source entry's metadata into a script block. Last it works out a
 * default document name and fills the classification-level dropdown. Most choices come from query
 * values combined with the user's stored settings. base.OnLoad runs only after all of these fields
 * are filled.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Controls.Metadata;
using System.Collections.Generic;

namespace Obnevio.WebAccess.Dialogs
{
	public class NewDocumentDialog : DialogPage
	{
        #region Private Members

        private string m_parentEntryId;
        private string m_RepositoryName;
        /// <summary>
        /// Raw full path of the parent folder; it is only exposed through the encoding parentPath
        /// getter.
        /// </summary>
        private string m_parentPath;
        /// <summary>
        /// Stays null when an operation other than "FromPages" is requested, because no branch
        /// below assigns it in that case.
        /// </summary>
        private string m_defaultDocumentName;
        /// <summary>
        /// Zero serves as the fallback whenever no template setting exists or the named template
        /// cannot be loaded.
        /// </summary>
        private int m_defaultTemplateId;
        private bool m_showGeneralTab;
        private bool m_showFieldsTab;
        private bool m_showTagsTab;
        private bool m_fromPages;
        private int m_fromPagesSrcId;
        private string m_pageIds;
        private string m_command;
        /// <summary>
        /// Cached settings for the current repository, filled in OnLoad and read several times
        /// there.
        /// </summary>
        private UserSettings m_userSettings;
        #endregion

        #region HtmlControls
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlSelect VolumeSelect;
        protected HtmlGenericControl VersClassSection;
        protected DropDownList VersClassSelect;


        protected MetadataCoordinator newDocumentMetadataControl;
        protected FieldControl newDocumentFieldsControl;
        protected TagsControl newDocumentTagsControl;

        protected System.Web.UI.WebControls.CheckBox cbDoNotDisplayAgain; //shown when the metadata import dialog is opened
                
        protected Literal initialMetadata;
        #endregion

        #region Public Properties
        
        public string parentEntryId
        {
            set
            {
                m_parentEntryId = value;
            }
            get
            {
                return this.m_parentEntryId;
            }
        }
        public string RepositoryName
        {
            set
            {
                m_RepositoryName = value;
            }
            get
            {
                return this.m_RepositoryName;
            }
        }
        public string parentPath
        {
            set
            {
                m_parentPath = value;
            }
            get
            {
                // Returned attribute-encoded so it can be written straight into an HTML attribute;
                // the setter stores the raw path.
                return System.Web.HttpUtility.HtmlAttributeEncode(m_parentPath);
            }
        }
        public string defaultDocumentName
        {
            get
            {
                // Attribute-encoded for the same reason as parentPath; there is no setter, as
                // OnLoad writes the field directly.
                return System.Web.HttpUtility.HtmlAttributeEncode(m_defaultDocumentName);
            }
        }

        public int defaultTemplateId
        {
            get
            {
                return m_defaultTemplateId;
            }
        }

        /// <summary>
        /// Defaults to true; OnLoad overwrites it on every load.
        /// </summary>
        private bool m_showMetadata = true;
        public bool showMetadata
        {
            get
            {
                return m_showMetadata;
            }
        }

        public bool ShowGeneralTab
        {
            get
            {
                return this.m_showGeneralTab;
            }
        }

        public bool ShowFieldsTab
        {
            get
            {
                return this.m_showFieldsTab;
            }
        }

        public bool ShowTagsTab
        {
            get
            {
                return this.m_showTagsTab;
            }
        }
        /// <summary>
        /// For the scenario of import documents from Pages
        /// </summary>
        public bool FromPages
        {
            get
            {
                return this.m_fromPages;
            }
        }

        /// <summary>
        /// For the scenario of import documents from Pages. Src volume Id
        /// </summary>
        public int FromPagesSrcId
        {
            get
            {
                return this.m_fromPagesSrcId;
            }
        }

        /// <summary>
        /// For the scenario of import documents from Pages. List of page id's that we want to import.
        /// </summary>
        public string PageIds
        {
            get
            {
                return this.m_pageIds;
            }
        }

        /// <summary>
        /// For the scenario of import documents from Pages. The command we want to execute. (eg: copy, move...)
        /// </summary>
        public string Command
        {
            get
            {
                return this.m_command;
            }
        }
        
        #endregion

		protected override void OnLoad(EventArgs e)
		{
            OKName = Obnevio.WebAccess.Resources.StringTable.GetString("OK");
            OKFunc = "OKClick";
            HelpFile = Configuration.GetHelpUrl("#Creating%20Documents.htm");

            // Read before base.OnLoad, unlike the other dialogs. A non-numeric ParentPathID makes
            // Convert.ToInt32 throw when the folder is fetched.
            RepositoryName = Request.QueryString["RepositoryName"];
            parentEntryId = Request.QueryString["ParentPathID"];

            //This code is added for Import Dlg and Metadata Import only
            if (AllowSuppress())
            {
                cbDoNotDisplayAgain.Visible = true;
                cbDoNotDisplayAgain.Text = Obnevio.WebAccess.Resources.StringTable.GetString("DO_NOT_SHOW_DIALOG_AGAIN");

				// The suppressible variant replaces the help topic set above with the general
				// prompts settings page.
				HelpFile = Configuration.GetHelpUrl("#Settings%20Prompts%20General.htm");
            }
            
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(m_RepositoryName);
            LFFolder parentFolder = (LFFolder)db.GetEntryByID(Convert.ToInt32(parentEntryId));

            // write out list of volumes
            ILFCollection writableVolumes = db.GetWritableVolumes();
            // The first item always has value "-1" and stands for using the parent folder's
            // default volume; it stays selected unless a stored setting matches below.
            VolumeSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("USE_PARENT_FOLDER_DEFAULT_VOLUME"), "-1"));
            foreach (LFVolume vol in writableVolumes)
            {
                // Only writable volumes on which the user also holds the Import right are listed.
                if (((ILFEffectiveRights)((ILFVolume)vol).EffectiveRights).get_HasRight(Access_Right.Access_Right_Import_Volume))
                    this.VolumeSelect.Items.Add(new ListItem(((ILFVolume)vol).Name, ((ILFVolume)vol).ID.ToString()));
            }
            parentPath = parentFolder.FullPath;
            
            m_userSettings = session.ConnectionManager.GetUserSettings(db);
            string volSetting = m_userSettings["[SETTINGS]ImportVolume"];
            // The stored ImportVolume value is matched against option values. A volume that is no
            // longer listed, e.g. one without import rights, leaves the "-1" default selected.
            if (volSetting != null)
            {
                ListItem li = VolumeSelect.Items.FindByValue(volSetting);
                if (li != null)
                    li.Selected = true;
            }

            //Template setting
            string templateName = m_userSettings["[SETTINGS]ImportTemplateName"];
            if (!String.IsNullOrEmpty(templateName))
            {
                // This sentinel name is compared case-insensitively. Math.Max turns any negative
                // template id returned for the parent, such as a "no template" result, into 0.
                if (string.Equals(templateName, "<Use parent folder's template>", StringComparison.InvariantCultureIgnoreCase))
                {
                    m_defaultTemplateId = Math.Max(0, Obnevio.WebAccess.Common.MetadataUtility.GetTemplateIDByEntryID(db, parentFolder.ID));
                }
                else
                {
                    try
                    {
                        LFTemplate template = db.GetTemplateByName(templateName);
                        m_defaultTemplateId = template.ID;
                    }
                    catch (System.Exception)
                    {
                        m_defaultTemplateId = 0;
                    }
                }
            }            
            else
            {
                m_defaultTemplateId = 0;
            }

            //Script to hide tabs
            if (!String.IsNullOrEmpty(Request.QueryString["DefaultTab"]))
            {
                m_showMetadata = true;
                string defaultTab = Request.QueryString["DefaultTab"].ToLower();
                if (defaultTab.Equals("general"))
                {
                    this.m_showGeneralTab = true;
                }
                else if (defaultTab.Equals("fields"))
                {
                    this.m_showFieldsTab = true;
                }
                else if (defaultTab.Equals("tags"))
                {
                    this.m_showTagsTab = true;
                }
            }
            else
            {
                // Without DefaultTab, metadata is hidden only when MImportShowTemplate is exactly
                // "No"; a missing setting shows it.
                m_showMetadata = !string.Equals(m_userSettings["[SETTINGS]MImportShowTemplate"], "No");
            }
            
            // Request[...] searches the query string, form, cookies and server variables, so these
            // values may arrive by either GET or POST.
            string op = Request["Op"];
            string opSrcId = Request["OpSrcId"];
            this.m_fromPages = String.Equals(op, "FromPages");
            // TryParse leaves 0 in the field when the value is missing or not numeric.
            int.TryParse(Request["FromPagesSrcId"], out this.m_fromPagesSrcId);
            this.m_pageIds = Request["PageIds"];
            // HTML-encoded because the command is emitted into the page.
            this.m_command = System.Web.HttpUtility.HtmlEncode(Request["Command"]);
            
            //initialize metadata info
            int sourceId = -1;
            // TryParse writes 0 on failure, overwriting the -1 initializer, so the "> 0" test
            // below covers both missing and invalid input.
            int.TryParse(Request["FromPagesSrcId"], out sourceId);
            string initialMetadataJsonText = "null";
            if (sourceId > 0 && String.Equals(op, "FromPages"))
            {
                ILFHasTemplate[] hasTemplateArray = new ILFHasTemplate[1];
                ILFEntry initialEntry = (ILFEntry)db.GetEntryByID(sourceId);
                // A shortcut is followed one level so metadata comes from the entry it points to.
                if (initialEntry.EntryType == EntryType.EntryType_Shortcut)
                {
                    initialEntry = (ILFEntry)((ILFShortcut)initialEntry).EntryReferenced;
                }
                hasTemplateArray[0] = (ILFHasTemplate)initialEntry;
                // The wrapper takes an array, so the single source entry is placed in a
                // one-element array.
                Common.MetadataWrapper metadataWrapper = new Common.MetadataWrapper(hasTemplateArray);
                Common.PartialMetadataInfo metaDataInfo = metadataWrapper.SummarizeMetadata(true, true, false, false, false, false, false);
                JavaScriptSerializer javascript = new JavaScriptSerializer();
                initialMetadataJsonText = javascript.Serialize(metaDataInfo);
            }
            // Emits a global initialMetadataValue. When it is not the literal null, the Fields
            // object is mixed into its top level and Tags is copied to lowercase tags, so scripts
            // read fields and tags from one object.
            initialMetadata.Text = string.Format(@"<script>{0} = {1};
                if ({0}) {{
                    dojo.mixin({0}, {0}.Fields);
                    {0}.tags = {0}.Tags;
                }}
                </script>", "initialMetadataValue", initialMetadataJsonText);
            // default doc name
            if (!string.IsNullOrEmpty(op) && (!string.IsNullOrEmpty(opSrcId) || (!string.IsNullOrEmpty(Request["FromPagesSrcId"]) && !string.IsNullOrEmpty(PageIds))))
            {
                if (op.Equals("FromPages"))
                {
                    // For page imports auto-naming counts as on unless AutonameThumbs is exactly
                    // "No", the reverse of the blank-document test below, which requires "Yes".
                    string settingDefaultName = !String.Equals(m_userSettings["[SETTINGS]AutonameThumbs"], "No") ? m_userSettings["[SETTINGS]AutonameDefDocName"] : null;
                    if (!String.IsNullOrEmpty(settingDefaultName))
                    {
                        this.m_defaultDocumentName = settingDefaultName;
                    }
                    else
                    {
                        // OpSrcId takes precedence; FromPagesSrcId is the fallback, and int.Parse
                        // throws if neither is numeric.
                        string opId = opSrcId;
                        if (String.IsNullOrEmpty(opId))
                        {
                            opId = Request["FromPagesSrcId"];
                        }
                        this.m_defaultDocumentName = (db.GetEntryByID(int.Parse(opId)) as LFEntry).Name;
                    }
                }
            }
            else
            {
                // set default filename to "New Document"
                string settingDefaultName = string.Equals(m_userSettings["[SETTINGS]AutonameBlanks"], "Yes") ? m_userSettings["[SETTINGS]AutonameDefDocName"] : null;
                if (!string.IsNullOrEmpty(settingDefaultName))
                {
					this.m_defaultDocumentName = settingDefaultName;
                }
                else
                {
                    this.m_defaultDocumentName = Obnevio.WebAccess.Resources.StringTable.GetString("NEW_DOCUMENT");					
				}
				try
				{
					// If the folder cannot produce a suggestion, the exception is discarded and
					// the unsuggested default name is kept.
					m_defaultDocumentName = ((ILFFolder)parentFolder).GetNameSuggestion(m_defaultDocumentName);
				}
				catch(System.Exception)
				{
				}
            }

            PopulateClassificationLevel(parentFolder);

            // Called last so every property the page reads is set before the base load handling
            // runs.
            base.OnLoad(e);
        }
        /// <summary>
        /// Shows the version classification dropdown only when the parent folder has a level above
        /// 0, the repository defines levels, and the current connection holds the security-write
        /// privilege; otherwise the whole section is hidden.
        /// </summary>
        private void PopulateClassificationLevel(LFFolder parentFolder)
        {
            Obnevio.WebAccess.Common.ClassificationLevels levels = new Common.ClassificationLevels(parentFolder);
            if (levels.ParentLevel > 0
                && levels.DatabaseHasClassificationLevels
                && ((ILFConnection)((ILFDatabase)((ILFFolder)parentFolder).Database).CurrentConnection).get_HasPrivilege(Privilege.Privilege_Security_Write))
            {
                levels.PopulateControls(VersClassSelect, null);
            }
            else
            {
                VersClassSection.Visible = false;
            }
        }

        public bool AllowSuppress()
        {
            // valid if we're suppressing the metadataimport dialog and if we're allowing
            // dont show anymore checkboxes to be visible
            return !String.IsNullOrEmpty(Request.QueryString["AllowSuppress"]);
        }
        public string GetSettingsKey()
        {
            // Returns a fixed key independent of the request.
            return "ConfirmMoveCopy";
        }
	}
}
