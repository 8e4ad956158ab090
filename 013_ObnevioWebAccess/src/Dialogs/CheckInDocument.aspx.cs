/*
 * Builds the check-in dialog for one repository document. OnLoad reads the repository name and
 * entry id from the query string and resolves the entry through the session's connection manager,
 * following a shortcut to the document it points at. It then shows the repository-qualified path
 * and passes the document to AddCheckinTypes. AddCheckinTypes works out four permissions from the
 * rights on the document, its volume and its parent folder, and fills the CheckinType radio list
 * with values 0 to 3. It preselects the first allowed option in a fixed priority order, then lets
 * an edoccheckinoption query parameter pin one option and lock the list.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Obnevio.WebAccess.Common;
    using Obnevio.WebAccess.Resources;

    public class CheckInDocument : DialogPage
    {

        /// <summary>
        /// Repository name taken from the r query parameter in OnLoad.
        /// </summary>
        public string RepositoryName;
        public int DocID;

        // Controls
        protected HtmlForm form1;
        protected Panel LFStatusDiv;
        protected Label LblLFFilePath;
        protected TextBox TBLFFilePathValue;
        protected Panel CheckinTypeDiv;
        protected Label ChangePrompt;
        protected RadioButtonList CheckinType;
        protected Label ErrorLabel;

        protected override void OnLoad(EventArgs e)
        {
            // Setup the UI
            this.LblLFFilePath.Text = StringTable.GetString("CHECK_ON_DOCUMENT_PROMPT");
            this.ChangePrompt.Text = StringTable.GetString("WHAT_TO_DO_WITH_CHANGES_QUESTION");
            this.OKName = StringTable.GetString("CHECK_IN");
            this.OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;
            this.HelpFile = Configuration.GetHelpUrl("#Check%20In%20Check%20Out.htm");
            base.OnLoad(e);

            // Finish setting up the UI from the parameters
            this.RepositoryName = Request.QueryString["r"];
            // Int32.Parse throws when i is missing or not an integer, so the page cannot load
            // without a numeric id.
            this.DocID = Int32.Parse(Request.QueryString["i"]);

            Common.ConnectionManager man = WebAccess.Common.ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
            LFSO91Lib.LFDatabase repo = man.GetRepositoryByName(this.RepositoryName);
            LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)repo.GetEntryByID(this.DocID);
            LFSO91Lib.LFDocument doc = null;
            // A document entry is used directly, and a shortcut is followed only when it
            // references a document. Any other entry type, or a shortcut to a non-document, leaves
            // doc null.
            if (entry.EntryType == LFSO91Lib.EntryType.etDocument)
            {
                doc = (LFSO91Lib.LFDocument)entry;
            }
            else if (entry.EntryType == LFSO91Lib.EntryType.etShortcut)
            {
                LFSO91Lib.ILFShortcut shortcut = (LFSO91Lib.ILFShortcut)entry;
                if (shortcut.EntryReferencedType == LFSO91Lib.EntryType.etDocument)
                {
                    doc = (LFSO91Lib.LFDocument)shortcut.EntryReferenced;
                }
            }
            // No separator is inserted here; the repository name is joined directly to FullPath as
            // returned.
            TBLFFilePathValue.Text = this.RepositoryName + doc.FullPath;
            AddCheckinTypes(doc);
        }

        private bool m_canOverwrite;
        /// <summary>
        /// Set by AddCheckinTypes: true when the user holds check-out/check-in on the document and
        /// modify-entry-data on the volume. Every other save option also requires it.
        /// </summary>
        public bool CanOverwrite
        {
            get { return m_canOverwrite; }
            set { m_canOverwrite = value; }
        }

        /// <summary>
        /// Adds items valued 0 (new version), 1 (new document), 2 (overwrite) and 3 (new document
        /// in link group), each enabled only when its right check passes. It then picks the initial
        /// selection and applies the edoccheckinoption override.
        /// </summary>
        private void AddCheckinTypes(LFSO91Lib.ILFDocument doc)
        {
            LFSO91Lib.ILFEffectiveRights docRights = doc.EffectiveRights;
            LFSO91Lib.ILFEffectiveRights repoRights = doc.Volume.EffectiveRights;
            LFSO91Lib.ILFEffectiveRights parentFolderRights = doc.ParentFolder.EffectiveRights;
            bool isVersionControlled = doc.VersionControlInfo.IsVersionControlled;

            CanOverwrite = (docRights.HasRight(LFSO91Lib.Access_Right.ACCESS_CHECKOUT_CHECKIN)) &&
                           (repoRights.HasRight(LFSO91Lib.Access_Right.ACCESS_MODIFY_ENTRY_DATA));
            // A new version needs CanOverwrite plus the add-version feature right, and that
            // feature right is checked only for documents already under version control.
            bool canSaveAsNewVersion = CanOverwrite &&
                                       (!isVersionControlled || docRights.HasRight(LFSO91Lib.Feature_Right.FEATURE_VER_GROUP_ADD_VERSION));
            // A new document needs CanOverwrite and the create-document right on the parent
            // folder.
            bool canSaveAsNewDocument = CanOverwrite &&
                                        (parentFolderRights.HasRight(LFSO91Lib.Feature_Right.FEATURE_CREATE_DOCUMENT));
            // Only the electronic-document branch below can turn this on.
            bool canSaveAsNewLink = false;

            // Lowercased so the final switch matches in any case; a null or empty value is left as
            // is and matches no case there.
            string edocCheckinOption = Request.QueryString["edoccheckinoption"];
            if (!String.IsNullOrEmpty(edocCheckinOption))
            {
                edocCheckinOption = edocCheckinOption.ToLower();
            }

            // The new-version item is listed when version tracking is enabled in the database
            // options or the document is already version controlled. Otherwise canSaveAsNewVersion
            // is forced false, so it can never be preselected.
            if (!doc.Database.DatabaseOptions.VersionTrackingDisabled || isVersionControlled)
            {
                CheckinType.Items.Add(new ListItem(StringTable.GetString("SAVE_AS_NEW_VERSION"), "0", canSaveAsNewVersion));
            }
            else
            {
                canSaveAsNewVersion = false;
            }

            // Only non-version-controlled documents with electronic file content can offer the
            // link-group option, and only when their version group has members or the caller asked
            // for newlink.
            if (!isVersionControlled && doc.ElectFileSize > 0)
            {
                LFSO91Lib.LFVersionData vd = doc.VersionData;
                LFSO91Lib.ILFVersionGroup versionGroup = vd.VersionGroup;
                if ((versionGroup != null && versionGroup.Count > 0) || (edocCheckinOption != null && edocCheckinOption.Equals("newlink", StringComparison.InvariantCultureIgnoreCase)))
                {
                    canSaveAsNewLink = true;
                    // no dynamic popup menu option, so override everything else
                    canSaveAsNewVersion = false;
                    // Clearing removes the new-version item added above, so the list then holds 3,
                    // 1, 2 in that order. The link item is enabled whatever the user's rights.
                    CheckinType.Items.Clear();
                    CheckinType.Items.Add(new ListItem(StringTable.GetString("SAVE_AS_NEW_DOCUMENT_IN_LINK_GROUP"), "3", canSaveAsNewLink));
                }
            }

            // Items 1 and 2 are always appended; the third ListItem argument disables them when
            // the right is missing.
            CheckinType.Items.Add(new ListItem(StringTable.GetString("SAVE_AS_NEW_DOCUMENT"), "1", canSaveAsNewDocument));
            CheckinType.Items.Add(new ListItem(StringTable.GetString("OVERWRITE_EXISTING_DOCUMENT"), "2", this.CanOverwrite));
            // Starts the branches below from no selected item.
            CheckinType.ClearSelection();

            // Set the initial selected value
            // A select and a modify are needed to checkin the document
            if (canSaveAsNewVersion)
            {
                CheckinType.SelectedValue = "0";
                ErrorLabel.Visible = false;
            }
            else if (canSaveAsNewLink)
            {
                CheckinType.SelectedValue = "3";
                ErrorLabel.Visible = false;
            }
            else if (canSaveAsNewDocument)
            {
                CheckinType.SelectedValue = "1";
                ErrorLabel.Visible = false;
            }
            else if (this.CanOverwrite)
            {
                CheckinType.SelectedValue = "2";
                ErrorLabel.Visible = false;
            }
            else
            {
                // Display error message
                ErrorLabel.Text = StringTable.GetString("REQUESTED_OPERATION_FAILED_ACCESS_OR_FEATURE_RIGHTS_ERROR");
                ErrorLabel.Visible = true;
            }

            // For version-controlled documents the list is locked to 0, even when the error label
            // is visible, and the query-string override is skipped. Item 0 is always present here
            // because the version-control condition above lists it.
            if (isVersionControlled)
            {
                // Cannot overwrite
                CheckinType.Enabled = false;
                CheckinType.SelectedValue = "0";
            }
            else if (!ErrorLabel.Visible)
            {
                // no error

                // Dynamic popup menu option to override what we chose!
                switch (edocCheckinOption)
                {
                    case "checkin":
                        if (canSaveAsNewVersion)
                        {
                            CheckinType.SelectedValue = "0";
                            CheckinType.Enabled = false;
                        }
                        break;
                    case "newlink":
                        if (canSaveAsNewLink)
                        {
                            CheckinType.SelectedValue = "3";
                            CheckinType.Enabled = false;
                        }
                        break;
                    case "newdocument":
                        if (canSaveAsNewDocument)
                        {
                            CheckinType.SelectedValue = "1";
                            CheckinType.Enabled = false;
                        }
                        break;
                    case "overwrite":
                        if (CanOverwrite)
                        {
                            CheckinType.SelectedValue = "2";
                            CheckinType.Enabled = false;
                        }
                        break;
                }
            }
        }
    }
}
