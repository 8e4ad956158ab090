/*
 * Provides the Light action bar: a drop-down of entry actions filtered by the user's rights, a Go
 * button that validates the choice and sends the request on to that action's page, and a button
 * that bookmarks the selected entries in the user's settings. OnLoad fills the list once per page,
 * from the connection's read-only flag and feature rights, the KnowDirectory and SetEntry
 * settings, and the mail configuration. Selected entry IDs come from the posted SelectedEntries
 * values, and SetEntry stands in when none are posted. Each validation failure is thrown as an
 * exception, and the handler's catch passes it to OnHasError instead of navigating.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Light
{
    public partial class ActionsBar : UserControl
    {
        /// <summary>
        /// Errors from either button surface only through OnHasError. NotifyError does nothing when
        /// no handler is attached, so the error is then dropped.
        /// </summary>
        public delegate void OnErrorEventHandler(object sender, OnErrorEventArgs args);
        public event OnErrorEventHandler OnHasError;

        /// <summary>
        /// Cached in view state once known. With nothing stored, it takes the repository the
        /// session is logged into. If there is none, or that login has lapsed, it takes the default
        /// repository, and it stores whichever it chose.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }
                else
                {
                    // we need to search for the repositoryname
                    ConnectionManager connMgr = ConnectionManager.GetConnectionManager(this.Session);
                    string rname = connMgr.GetLoggedInRepositoryName();

                    if (string.IsNullOrEmpty(rname) || !ConnectionManager.IsLoggedIn(rname, this.Session))
                    {
                        rname = connMgr.GetDefaultRepositoryName();
                    }


                    this.ViewState["RepositoryName"] = rname;

                    return rname;
                }
            }
            set
            {
                // Null is ignored, so assigning a missing db query value keeps the stored or
                // looked-up name.
                if (value != null)
                {
                    this.ViewState["RepositoryName"] = value;
                }
            }
        }

        /// <summary>
        /// Defaults to true. When false, ActionButton_Click accepts only four actions and no longer
        /// requires a selected entry.
        /// </summary>
        public bool KnowDirectory
        {
            get
            {
                return (ViewState["KnowDirectory"] != null ? (bool)ViewState["KnowDirectory"] : true);
            }
            set
            {
                ViewState["KnowDirectory"] = value;
            }
        }

        /// <summary>
        /// ID of the single entry the bar acts on when nothing is posted; 0, the default, means
        /// none. A positive value also hides the import, new document/folder, electronic-file and
        /// metadata items.
        /// </summary>
        public int SetEntry
        {
            get
            {
                return (ViewState["SetEntry"] != null ? (int)ViewState["SetEntry"] : 0);
            }
            set
            {
                ViewState["SetEntry"] = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            RememberButton.Text = StringTable.GetString("BOOKMARK");

            // Items are added only on the first request; on postback the list relies on view state
            // to keep them, so adding again would duplicate them.
            if (!this.Page.IsPostBack)           
            {
                bool isSetEntry = (SetEntry > 0);
                // Placeholder whose value "0" parses to no action and is rejected when Go is
                // pressed.
                ActionsList.Items.Add(new ListItem(StringTable.GetString("MORE_ACTIONS") + "...", "0"));

                // Null when the query has no db; the setter then keeps the current name.
                this.RepositoryName = Request["db"];

                WebAccessSession wxSession = WebAccessSession.GetSessionObject();
                LFDatabase db = wxSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);

                LFConnection conn = db.CurrentConnection;

                // A read-only user is offered only Download (with the export right), email,
                // metadata and properties.
                bool isReadOnly = conn.Trustee.ReadOnlyAccess;

                if (!isReadOnly && conn.get_HasFeatureRight(Feature_Right.FR_DOC_IMPORT) && KnowDirectory && !isSetEntry)
                {
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("IMPORT_FILE"), ACTION_IDS.ImportAction.ToString()));
                }
                if (!isReadOnly)
                {
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("RENAME"), ACTION_IDS.RenameAction.ToString()));
                }
                if (!isReadOnly && conn.get_HasFeatureRight(Feature_Right.FR_DOC_RENAME))
                {
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("DELETE"), ACTION_IDS.DeleteAction.ToString()));
                }
                if (!isReadOnly)
                {
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("CHECK_IN_OR_OUT"), ACTION_IDS.CheckInCheckOut.ToString()));
                }
                if (!isReadOnly)
                {
                    // Always a single item; the move right only changes its label from Copy to
                    // Move/Copy.
                    ActionsList.Items.Add(new ListItem(conn.get_HasFeatureRight(Feature_Right.FR_DOC_MOVE) ? StringTable.GetString("MOVE_SLASH_COPY") : StringTable.GetString("COPY"), ACTION_IDS.MoveCopyAction.ToString()));
                }
                if (!isReadOnly && KnowDirectory && !isSetEntry)
                {
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("NEW_DOCUMENT_FOLDER"), ACTION_IDS.NewDocumentFolderAction.ToString()));
                }
                if (!isReadOnly)
                {
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("CREATE_SHORTCUT"), ACTION_IDS.CreateShortcutAction.ToString()));
                }
                if (conn.get_HasFeatureRight(Feature_Right.FR_DOC_EXPORT))
                {
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("DOWNLOAD"), ACTION_IDS.ExportAction.ToString()));
                }
                if (!isReadOnly && conn.get_HasFeatureRight(Feature_Right.FR_MIGRATION))
                {
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("MIGRATE"), ACTION_IDS.Migrate.ToString()));
                }
                // Add/replace also needs the import right, while delete-file is added on the
                // conditions of this block alone.
                if (!isReadOnly && conn.get_HasFeatureRight(Feature_Right.FR_DOC_RENAME) && !isSetEntry)
                {
                    if (conn.get_HasFeatureRight(Feature_Right.FR_DOC_IMPORT))
                    {
                        ActionsList.Items.Add(new ListItem(StringTable.GetString("ADD_REPLACE_ELECTRONIC_FILE"),
                        ACTION_IDS.AddReplaceEFile.ToString()));
                    }
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("DELETE_ELECTRONIC_FILE"), ACTION_IDS.DeleteEFile.ToString()));
                }


                LFDatabase clientDB = wxSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                // Email is offered only when the server reports the Mapi feature and a mail host
                // is configured.
                if (clientDB.Server.HasFeature("Mapi"))
                {
                    MailSettings mailSettings = Obnevio.WebAccess.Common.Configuration.GetConfiguration().MailSettings;
                    if (!string.IsNullOrEmpty(mailSettings.Host))
                    {
                        ActionsList.Items.Add(new ListItem(StringTable.GetString("SEND_EMAIL"), ACTION_IDS.EmailAction.ToString()));
                    }
                }

                if (!isSetEntry)
                {
                    ActionsList.Items.Add(new ListItem(StringTable.GetString("VIEW_METADATA"), ACTION_IDS.Metadata.ToString()));
                }
                ActionsList.Items.Add(new ListItem(StringTable.GetString("VIEW_PROPERTIES"), ACTION_IDS.Properties.ToString()));

                ActionButton.Text = StringTable.GetString("GO");
            }
        }


        protected void RememberButton_Click(object sender, EventArgs e)
        {
            try
            {
                string[] entryIds = Request.Form.GetValues("SelectedEntries");

                // With nothing posted, SetEntry is bookmarked; with neither, the error reaches
                // OnHasError through the outer catch.
                if (entryIds == null || (entryIds != null && entryIds.Length == 0))
                {
                    if (SetEntry > 0)
                    {
                        entryIds = new string[] { SetEntry.ToString() };
                    }
                    else
                    {
                        throw new Exception(StringTable.GetString("NO_ENTRY_SELECTED"));
                    }
                }
                WebAccessSession wxSession = WebAccessSession.GetSessionObject();
                LFDatabase db = wxSession.ConnectionManager.GetRepositoryByName(RepositoryName);

                UserSettings settings = wxSession.ConnectionManager.GetUserSettings(db);
                // Deferring updates lets the RememberEntry calls accumulate; they are saved once
                // by Update below, and only if at least one entry succeeded.
                settings.WaitToUpdate = true;

                int successCount = 0;

                foreach (string id in entryIds)
                {
                    // Each entry that fails to parse, load or be remembered is skipped without
                    // notice, so a batch where all fail ends with no save, no reload and no error.
                    try
                    {
                        ILFEntry entry = db.GetEntryByID(int.Parse(id));

                        // A shortcut is bookmarked as its target, keyed by repository name plus
                        // the target's full path. The last argument is true for anything that
                        // isn't a document.
                        if (entry.IsShortcut)
                        {
                            entry = ((LFShortcut)entry).EntryReferenced;
                        }

                        EntryHelper.RememberEntry(settings, RepositoryName + entry.FullPath, entry.EntryType != Entry_Type.FT_DOCUMENT);
                        successCount++;
                    }
                    catch (Exception)
                    {
                        // Do nothing
                    }
                }

                if (successCount > 0)
                {
                    settings.Update();
                    // Reloads the current page without its posted form. For example,
                    // "/Light/Browse.aspx?db=A&id=5" becomes "Browse.aspx?db=A&id=5".
                    string PAGE_NAME = Request.Url.PathAndQuery;
                    PAGE_NAME = PAGE_NAME.Substring(PAGE_NAME.LastIndexOf("/") + 1);
                    Server.Transfer(PAGE_NAME, false);
                }
            }
            catch (Exception ex)
            {
                this.NotifyError(ErrorHandler.Standardize(ex));
            }
        }

        protected void ActionButton_Click(object sender, EventArgs e)
        {
            int action = 0;
            // The options carry the action names; the placeholder "0" and a value that will not
            // parse leave action at 0.
            ACTION_IDS posted;
            if (Enum.TryParse(ActionsList.Value, out posted)) action = (int)posted;

            string url = null;
            bool redirect = false;

            // Current folder ID from the query, defaulting to "1". Metadata and Properties use it
            // when no entry is selected.
            string aid = (Request["id"] != null) ? Request["id"] : "1";

            try
            {
                string[] idStrings = new string[] { };

                // Posted selections take priority; SetEntry is used only when none were posted.
                if (Request.Form.GetValues("SelectedEntries") != null)
                {
                    idStrings = Request.Form.GetValues("SelectedEntries");
                }
                else if (SetEntry != 0)
                {
                    idStrings = new string[] { SetEntry.ToString() };
                }

                // Without a known directory only these four actions pass, and they may run with an
                // empty selection. Any other value, including 0, is rejected.
                if (!KnowDirectory)
                {
                    switch (action)
                    {
                        case (int)ActionsBar.ACTION_IDS.NewDocumentFolderAction:
                        case (int)ActionsBar.ACTION_IDS.ImportAction:
                        case (int)ActionsBar.ACTION_IDS.Metadata:
                        case (int)ActionsBar.ACTION_IDS.Properties:
                            break;
                        default:
                            throw new Exception(StringTable.GetString("NO_ACTION_SELECTED"));
                    }
                }
                else
                {
                    // Every other path needs an action and at least one entry, so cases that read
                    // idStrings[0] have one to read.
                    if (action <= 0)
                    {
                        throw new Exception(StringTable.GetString("NO_ACTION_SELECTED"));
                    }
                    if (idStrings == null || idStrings.Length == 0)
                    {
                        throw new Exception(StringTable.GetString("NO_ENTRY_SELECTED"));
                    }
                }

                WebAccessSession wxSession = WebAccessSession.GetSessionObject();
                switch ((ACTION_IDS)action)
                {
                    case ACTION_IDS.TestAction:
                        url = "TestAction.aspx";
                        break;

                    case ACTION_IDS.DeleteAction:
                        url = "DeleteAction.aspx";
                        break;

                    case ACTION_IDS.RenameAction:

                        // Rename works on exactly one entry and is refused while that entry is
                        // locked.
                        if (idStrings.Length > 1)
                        {
                            throw new Exception(StringTable.GetString("ONE_ENTRY_ALLOWED"));
                        }

                        LFDatabase db = wxSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);

                        LFSingleListingParams slp1 = new LFSingleListingParamsClass();
                        slp1.AddStandardColumn(Column_Type.CT_ISLOCKED);
                        LFSingleEntryListing listing1 = (LFSingleEntryListing)db.GetSingleEntryListingByID(int.Parse(idStrings[0]), slp1);

                        // Row 1 of the single-entry listing. Any non-empty lock value blocks the
                        // action.
                        string lockedBy1 = listing1.get_DatumByColTypeAsString(1, Column_Type.CT_ISLOCKED);

                        if (lockedBy1 != "")
                        {
                            throw new Exception(StringTable.GetString("ENTRY_LOCKED_NO_ACTION"));
                        }

                        url = "RenameAction.aspx";
                        break;

                    case ACTION_IDS.MoveCopyAction:
                        url = "MoveCopyAction.aspx";
                        break;

                    case ACTION_IDS.CheckInCheckOut:
                        // This means either check in or check out, both of which are one entry actions

                        if (idStrings.Length > 1)
                        {
                            throw new Exception(StringTable.GetString("ONE_ENTRY_ALLOWED"));
                        }

                        // Re-reads db from the query; a null value leaves the stored name, since
                        // the setter ignores null.
                        this.RepositoryName = Request["db"];
                        LFDatabase db2 = wxSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);

                        LFSingleListingParams slp2 = new LFSingleListingParamsClass();
                        slp2.AddStandardColumn(Column_Type.CT_ISLOCKED);
                        slp2.AddStandardColumn(Column_Type.CT_ELECTPATH);
                        LFSingleEntryListing listing2 = (LFSingleEntryListing)db2.GetSingleEntryListingByID(int.Parse(idStrings[0]), slp2);

                        string lockedBy2 = listing2.get_DatumByColTypeAsString(1, Column_Type.CT_ISLOCKED);
                        string efilePath = listing2.get_DatumByColTypeAsString(1, Column_Type.CT_ELECTPATH);

                        if (lockedBy2 != "")
                        {
                            throw new Exception(StringTable.GetString("ENTRY_LOCKED_NO_ACTION"));
                        }

                        // An entry with no electronic file path has nothing to check in or out.
                        if (efilePath == "")
                        {
                            throw new Exception(StringTable.GetString("NO_ELECT_FILE"));
                        }

                        url = "CheckInOutAction.aspx";

                        break;

                    case ACTION_IDS.NewDocumentFolderAction:

                        if (idStrings.Length > 1)
                        {
                            throw new Exception(StringTable.GetString("ONE_ENTRY_ALLOWED"));
                        }

                        // The target is the query id, else "1", replaced by the single selection
                        // if there is one. A shortcut is resolved so that the URL carries its
                        // target's ID.
                        string checkEntryId = this.Request["id"] != null ? this.Request["id"] : "1";
                        if (idStrings.Length == 1)
                        {
                            checkEntryId = idStrings[0];
                        }
                        LFDatabase db3 = wxSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                        LFEntry folder = (LFEntry)db3.GetEntryByID(int.Parse(checkEntryId));

                        if (folder.IsShortcut)
                        {
                            folder = ((LFShortcut)folder).EntryReferenced;
                        }

                        checkEntryId = folder.ID.ToString();

                        if (folder.EntryType == Entry_Type.FT_DOCUMENT)
                        {
                            throw new Exception(StringTable.GetString("CANNOT_PERFORM_ON_DOCUMENT"));
                        }

                        // A folder gets option=onlyfolder; any other entry type that isn't a
                        // document gets option=all.
                        bool onlyfolder = folder.EntryType == Entry_Type.FT_FOLDER ? true : false;

                        url = string.Format("NewDocumentFolderAction.aspx?option={0}&id={1}", onlyfolder ? "onlyfolder" : "all", checkEntryId);
                        break;

                    case ACTION_IDS.CreateShortcutAction:
                        url = "CreateShortcutAction.aspx";
                        break;
                    case ACTION_IDS.ExportAction:
                        if (idStrings.Length > 1)
                        {
                            throw new Exception(StringTable.GetString("ONE_ENTRY_ALLOWED"));
                        }

                        LFDatabase db4 = wxSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);

                        LFSingleListingParams slp4 = new LFSingleListingParamsClass();
                        slp4.AddStandardColumn(Column_Type.CT_DOCSIZE);
                        slp4.AddStandardColumn(Column_Type.CT_ELECTPATH);
                        LFSingleEntryListing listing4 = (LFSingleEntryListing)db4.GetSingleEntryListingByID(int.Parse(idStrings[0]), slp4);

                        string docSize = listing4.get_DatumByColTypeAsString(1, Column_Type.CT_DOCSIZE);
                        string docPath = listing4.get_DatumByColTypeAsString(1, Column_Type.CT_ELECTPATH);

                        // An empty or "0" size, or an empty electronic path, means there is
                        // nothing to download.
                        if (docSize == "" || docSize == "0" || docPath == "")
                        {
                            throw new Exception(StringTable.GetString("CANNOT_DOWNLOAD_ENTRY"));
                        }

                        url = "ExportAction.aspx";

                        break;

                    case ACTION_IDS.Migrate:
                        url = "MigrationAction.aspx";
                        break;

                    case ACTION_IDS.AddReplaceEFile:
                    case ACTION_IDS.DeleteEFile:
                        if (idStrings.Length > 1)
                        {
                            throw new Exception(StringTable.GetString("ONE_ENTRY_ALLOWED"));
                        }

                        LFDatabase db5 = wxSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                        LFEntry entry5 = (LFEntry)db5.GetEntryByID(int.Parse(idStrings[0]));
                        // A shortcut is resolved first, so a shortcut to a document is accepted.
                        if (entry5.EntryType == Entry_Type.FT_SHORTCUT)
                        {
                            entry5 = ((LFShortcut)entry5).EntryReferenced;
                        }

                        if (entry5.EntryType != Entry_Type.FT_DOCUMENT)
                        {
                            throw new Exception(StringTable.GetString("DOCUMENT_ALLOWED"));
                        }
                        LFDocument doc = (LFDocument)entry5;
                        LFElectFile efile = doc.ElectFile;

                        // Add/replace is allowed whether or not a file exists; delete needs a file
                        // with a non-empty MIME type.
                        if (action == (int)ACTION_IDS.AddReplaceEFile)
                        {
                            url = "ChangeEFile.aspx";
                        }
                        else if (action == (int)ACTION_IDS.DeleteEFile)
                        {
                            if (efile == null || String.IsNullOrEmpty(efile.MimeType))
                            {
                                throw new Exception(StringTable.GetString("NO_ELECT_FILE"));
                            }
                            url = "RemoveEFile.aspx";
                        }

                        break;

                    case ACTION_IDS.ImportAction:
                        if (idStrings.Length > 1)
                        {
                            throw new Exception(StringTable.GetString("ONE_ENTRY_ALLOWED"));
                        }

                        // Same target choice as for a new document/folder, but the resolved entry
                        // must be a folder. Its ID and the repository go into the URL.
                        string aentryId = this.Request["id"] != null ? this.Request["id"] : "1";

                        if (idStrings.Length == 1)
                        {
                            aentryId = idStrings[0];
                        }

                        LFDatabase db6 = wxSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                        LFEntry parentFolder = (LFEntry)db6.GetEntryByID(int.Parse(aentryId));

                        if (parentFolder.IsShortcut)
                        {
                            parentFolder = ((LFShortcut)parentFolder).EntryReferenced;
                        }

                        aentryId = parentFolder.ID.ToString();

                        if (parentFolder.EntryType != Entry_Type.FT_FOLDER)
                        {
                            throw new Exception(StringTable.GetString("ACTION_ONLY_PERFROMED_ON_FOLDER"));
                        }

                        url = string.Format("ImportAction.aspx?db={0}&id={1}", this.RepositoryName, aentryId);

                        break;

                    case ACTION_IDS.EmailAction:

                        bool onlyDocumentsSelected = true;
                        LFDatabase db7 = wxSession.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                        // One entry that isn't a document, after resolving shortcuts, ends the
                        // scan and rejects the whole selection.
                        foreach (string entryIdString in idStrings)
                        {
                            LFEntry entry = (LFEntry)db7.GetEntryByID(int.Parse(entryIdString));
                            if (entry.IsShortcut)
                            {
                                entry = ((LFShortcut)entry).EntryReferenced;
                            }

                            if (entry.EntryType != Entry_Type.FT_DOCUMENT)
                            {
                                onlyDocumentsSelected = false;
                                break;
                            }
                        }

                        if (!onlyDocumentsSelected)
                        {
                            throw new Exception(string.Format(StringTable.GetString("MUST_SELECT_ENTRY_TYPE_FORMATTER"), StringTable.GetString("DOCUMENT")));
                        }

                        url = "EmailAction.aspx";

                        break;
                    case ACTION_IDS.Metadata:
                        if (idStrings.Length > 1)
                        {
                            throw new Exception(StringTable.GetString("ONE_ENTRY_ALLOWED"));
                        }

                        // Metadata and Properties use Redirect, so the browser makes a new GET
                        // with db and id in the URL. The other actions use Transfer, which runs
                        // the target page in this request with the posted form, SelectedEntries
                        // included, still readable.
                        url = string.Format("MetadataView.aspx?db={0}&id={1}", this.RepositoryName, idStrings.Length == 0 ? aid : idStrings[0]);
                        redirect = true;
                        break;

                    case ACTION_IDS.Properties:
                        if (idStrings.Length > 1)
                        {
                            throw new Exception(StringTable.GetString("ONE_ENTRY_ALLOWED"));
                        }

                        url = string.Format("EntryProperties.aspx?db={0}&id={1}", this.RepositoryName, idStrings.Length == 0 ? aid : idStrings[0]);
                        redirect = true;
                        break;
                    default:
                        throw new Exception(StringTable.GetString("NO_ACTION_SELECTED"));
                }
            }
            catch (Exception ex)
            {
                // Every case sets url only after its checks pass, so after an error url is still
                // null and no navigation follows.
                this.NotifyError(ErrorHandler.Standardize(ex));
            }

            // Navigation sits outside the try so that the ThreadAbortException that Transfer and
            // Redirect raise to end the request is not reported through NotifyError.
            if (!String.IsNullOrEmpty(url))
            {
                if (redirect)
                {
                    Response.Redirect(url);
                }
                else
                {
                    Server.Transfer(url);
                }
            }
        }

        /// <summary>
        /// The names are what the list posts back, so renaming a member changes the action an
        /// existing list item triggers.
        /// </summary>
        private enum ACTION_IDS
        {
            /// <summary>
            /// Enum.TryParse also accepts these numbers, so a posted "3" selects DeleteAction just
            /// as the name "DeleteAction" does.
            /// </summary>
            TestAction = 1,
            RenameAction = 2,
            DeleteAction = 3,
            CheckInCheckOut = 4,
            MoveCopyAction = 5,
            NewDocumentFolderAction = 6,
            CreateShortcutAction = 7,
            ExportAction = 8,
            Migrate = 9,
            AddReplaceEFile = 10,
            DeleteEFile = 11,
            ImportAction = 12,
            EmailAction = 13,
            Metadata = 14,
            Properties = 15
        }

        private void NotifyError(Exception ex)
        {
            if (OnHasError != null)
            {
                OnHasError(this, new OnErrorEventArgs(ex));
            }
        }
    }
}
