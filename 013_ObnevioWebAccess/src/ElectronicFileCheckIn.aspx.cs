/*
 * Serves a check-in page for a repository document that the current user has checked out. On load
 * it reads the repository name and document ID from the query string and sends users who are not
 * logged in to the login page with a return URL. Otherwise it loads the document from the
 * session's open entries and fills public fields that the page markup reads. CheckErrorConditions
 * stops setup on a missing repository or document, or on a checkout or lock held by someone else.
 * Documents with an electronic file get check-in options built from rights and version state, and
 * OKButton_Click releases the user's own lock, records a version and shows the success panel.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.InteropServices;
using LFSO91Lib;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Controls;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess
{
    /// <summary>
    /// Page state is kept in public fields that the markup reads and in server controls declared by
    /// the markup. ASP.NET creates a new page object for each request, so these fields start from
    /// their defaults on every request, postbacks included.
    /// </summary>
    public class ElectronicFileCheckIn : WebAccessPage
    {
        protected string JS_SUFFIX = ".js";
        /// <summary>
        /// Holds a raw root path until OnLoad overwrites it with a JSON-encoded string, so its
        /// format depends on whether loading the document succeeded.
        /// </summary>
        public string ParentFolderPath = "\\";     //default to root
        public string CurrentDocumentName = "";
        /// <summary>
        /// -1 means no volume. OnLoad fills this from the document's volume, and fills
        /// ParentVolumeID from the parent folder's default volume.
        /// </summary>
        public int CurrentVolumeID = -1;
        public int ParentVolumeID = -1;
        /// <summary>
        /// A string rather than a bool. It becomes "true" only for documents with an electronic
        /// file when the mode parameter is exactly "checkin-officeplugin".
        /// </summary>
        public string TryOfficePlugin = "false";

        public string CurrentRepoName;
        public int DocID;
        public bool EnableEdocMode;
        /// <summary>
        /// Set to 0 when the document has no template.
        /// </summary>
        public int CurrentTemplateId;
        public string LoginImageLocation;
        public string hDirection;
        /// <summary>
        /// Set only when the document has an electronic file, otherwise it stays null.
        /// </summary>
        public string extension;

        protected HtmlForm form1;
        protected HiddenField __RequestVerificationToken;
        protected Panel LFStatusDiv;
        protected Label LblLFFilePath;
        protected HtmlGenericControl IconAndName;
        protected HtmlGenericControl EDocCheckinPanel;
        protected Panel CheckinTypeDiv;
        protected Label ChangePrompt;
        protected RadioButtonList CheckinType;
        protected Label ErrorLabel;
        protected HtmlGenericControl LFDocCheckinPanel;
        protected Label LblHint;
        protected VersionDetailsEditor VersionDetailsEditor;
        protected CheckBox ChkApplyToAll;
        protected Button VersionButton;
        protected HtmlInputHidden BoolOverrideLabel;
        protected HtmlGenericControl NewNamePanel;
        protected Label NewNameLabel;
        protected TextBox NewNameTextBox;
        protected HtmlGenericControl LinkCommentPanel;
        protected Label LinkCommentLabelText;
        protected TextBox LinkCommentTextArea;
        protected Button LinkCommentOK;
        protected HtmlGenericControl ProgressBarDiv;
        protected Label ImportProgressLabel;
        protected HtmlGenericControl ErrorMessagePanel;
        protected Label ErrorMessage;
        protected HtmlGenericControl SuccessPanel;
        protected Label SuccessMessage;
        protected Button OKButton;
        protected HiddenField CheckInMode;

        #region Server Control
        /// <summary>Represents the currently fetched directory entry.
        /// </summary>
        public ILFEntry Entry { get; protected set; }

        /// <summary>Represents the web descendent of the control container for the icon and name.
        /// Name and icon are inserted inside this container if the container is not null.</summary>
        /// <seealso cref="AddEntryNameAndIcon"></seealso>
        protected HtmlGenericControl IconContainer
        {
            get;
            set;
        }
        #endregion Server Control

        protected override void OnLoad(EventArgs e)
        {
            // Initializing localized text on the aspx should really be done either within this Page_Load or right before the page is rendered using
            // a Page_PreRender. Some localized text could not be initialzed because it's value was not yet set. For example,
            // the value of NEW_DOCUMENT (a default name value) was not account for when initialzing the text box value.
            LocalizeControlText();
            
            base.OnLoad(e);

            // A missing or empty id becomes -1, which skips fetching Entry. A non-numeric id makes
            // Int32.Parse throw before the login check runs.
            CurrentRepoName = Request.QueryString["db"];
            string docIDstring = Request.QueryString["id"];
            if (!String.IsNullOrEmpty(docIDstring))
            {
                DocID = Int32.Parse(docIDstring);
            }
            else
            {
                DocID = -1;
            }


            // Response.Redirect with one argument ends the request, so none of the setup below
            // runs for a user who is not logged in.
            if (!ConnectionManager.IsLoggedIn(CurrentRepoName, System.Web.HttpContext.Current.Session))
            {
                // The destination is URL-encoded so that its own ? and & characters stay inside
                // the single DestURL parameter value.
                string destUrlWithQueryString = "ElectronicFile.aspx" + Request.Url.Query;
                string loginUrl = String.Format("{0}?{1}={2}", "Login.aspx", "DestURL", Server.UrlEncode(destUrlWithQueryString));
                Response.Redirect(loginUrl);
            }
            else
            {
                ConnectionManager connectionProfile = ConnectionManager.GetConnectionManager(System.Web.HttpContext.Current.Session);
                
                WebAccessSession dSes = WebAccessSession.GetSessionObject();
                
                // Copies the session's request verification token into the hidden field so that
                // the posted form carries it back.
                this.__RequestVerificationToken.Value = dSes.RequestVerificationToken;

                LFDatabase aDatabase = null;
                LFDocument aDocument = null;
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                LFDatabase sessionDatabase = dSes.ConnectionManager.GetRepositoryByName(CurrentRepoName);
                try
                {
                    // Entry is fetched only for a real id. It feeds the icon-and-name display at
                    // the end of OnLoad.
                    if(DocID != -1)
                        Entry = sessionDatabase.GetEntryByID(DocID) as ILFEntry;

                    aDatabase = connectionProfile.GetRepositoryByName(CurrentRepoName);
                    aDocument = GetDocument(WebAccessSession.GetSessionObject());
                    // JavaScriptSerializer yields quoted, escaped JSON strings. For example, the
                    // name a"b becomes "a\"b" with its surrounding quotes, so the markup can place
                    // these values straight into script.
                    ParentFolderPath = serializer.Serialize(aDocument.ParentFolder.FullPath);
                    CurrentDocumentName = serializer.Serialize(aDocument.Name);
                    CurrentTemplateId = aDocument.Template == null ? 0 : aDocument.Template.ID;
                    CurrentVolumeID = aDocument.Volume == null ? -1 : aDocument.Volume.ID;
                    ParentVolumeID = aDocument.ParentFolder.DefaultVolume == null ? -1 : aDocument.ParentFolder.DefaultVolume.ID;
                    if (aDocument.ElectFile != null)
                        extension = aDocument.ElectFile.Extension;
                }
                catch (Exception ex)
                {
                    // The failure is logged and not rethrown. aDatabase or aDocument may then stay
                    // null, and CheckErrorConditions reports that case instead of throwing.
                    Logger.LogException(ex);
                }

                // On any error, ErrorMessage already holds the text and the rest of setup is
                // skipped, so no panel visibility is changed here.
                if (CheckErrorConditions(aDatabase, aDocument))
                    return;
                // A document with an electronic file gets the e-document panel and the check-in
                // type list. Without one, only a version-controlled document gets the version
                // panel, and any other document has no panel switched on here.
                if (aDocument.ElectFileSize > 0)
                {
                    EDocCheckinPanel.Style[HtmlTextWriterStyle.Display] = "";
                    LFStatusDiv.Style[HtmlTextWriterStyle.Display] = "";
                    ErrorMessagePanel.Style[HtmlTextWriterStyle.Display] = "none";
                    OKButton.Style[HtmlTextWriterStyle.Display] = "";
                    SuccessPanel.Style[HtmlTextWriterStyle.Display] = "none";
                    AddCheckinTypes(aDocument);
                    EnableEdocMode = true;
                    CheckInMode.Value = "1";
                    NewNameLabel.Text = StringTable.GetString("CHECKIN_PAGE_NEW_NAME_PROMPT");

                    // The document name is HTML-encoded because Label text is rendered without
                    // encoding.
                    SuccessMessage.Text = string.Format(StringTable.GetString("CHECKIN_PAGE_SUCCESS_FORMATTER_1"), Server.HtmlEncode(aDocument.Name));
                    if (string.Equals(Request["mode"], "checkin-officeplugin"))
                        TryOfficePlugin = "true";
                }
                else if (aDocument.VersionControlInfo.IsVersionControlled)
                {
                    LFDocCheckinPanel.Style[HtmlTextWriterStyle.Display] = "";
                    ErrorMessagePanel.Style[HtmlTextWriterStyle.Display] = "none";
                    OKButton.Style[HtmlTextWriterStyle.Display] = "";
                    SuccessPanel.Style[HtmlTextWriterStyle.Display] = "none";
                    ChkApplyToAll.Text = StringTable.GetString("APPLY_TO_ALL");
                    LblHint.Text = StringTable.GetString("CHECKIN_PAGE_AS_NEW_VERSION");
                }
                // OKButton_Click acts only when this value is "2".
                CheckInMode.Value = "2";
                if (Entry != null)
                {
                    // The container must be assigned before AddEntryNameAndIcon runs, because that
                    // method does nothing while IconContainer is null.
                    IconContainer = IconAndName;
                    AddEntryNameAndIcon();
                }
            }
        }

        /// <summary>
        /// <para>
        /// Localize the control text for a given page in the current locale, and set all the 
        /// appropriate localized text.
        /// </para>
        /// </summary>
        private void LocalizeControlText()
        {
            LblLFFilePath.Text = StringTable.GetString("CHECK_ON_DOCUMENT_PROMPT");

            ChangePrompt.Text = StringTable.GetString("WHAT_TO_DO_WITH_CHANGES_QUESTION");
            OKButton.Text = StringTable.GetString("CHECKIN_DOCUMENT");
            VersionButton.Text = StringTable.GetString("OK");
            LinkCommentOK.Text = StringTable.GetString("OK");

            ImportProgressLabel.Text = StringTable.GetString("CHECK_IN_PAGE_IMPORT_STATUS");

            LinkCommentLabelText.Text = StringTable.GetString("COMMENTS_PROMPT");
            NewNameTextBox.Text = StringTable.GetString("NEW_DOCUMENT");

            // The _DIRECTION table entry picks right-to-left assets and alignment. Any value other
            // than "rtl" gives the left-to-right versions.
            if (StringTable.GetString("_DIRECTION") == "rtl")
            {
                LoginImageLocation = "Assets/images/LoginStrip_rtl.gif";
                hDirection = "right";
            }
            else
            {
                LoginImageLocation = "Assets/images/LoginStrip.gif";
                hDirection = "left";
            }
        }

        /// <summary>
        /// Returns true and fills ErrorMessage on the first failed precondition, in this order:
        /// repository missing, document missing, checked out by someone else, locked by someone
        /// else. Each check runs only if the previous ones passed, so doc is never dereferenced
        /// while null.
        /// </summary>
        private bool CheckErrorConditions(LFDatabase db, LFDocument doc)
        {
            bool error = false;
            ErrorMessage.Text = "";
            if (db == null)
            {
                ErrorMessage.Text = StringTable.GetString("CHECKIN_PAGE_ERROR_REPO_NOT_FOUND");
                error = true;
            }
            if (!error && doc == null)
            {
                ErrorMessage.Text = StringTable.GetString("CHECKIN_PAGE_ERROR_DOCUMENT_NOT_FOUND");
                error = true;
            }
            if (!error && !doc.IsCheckedOutByMe)
            {
                ErrorMessage.Text = String.Format(StringTable.GetString("CHECKIN_PAGE_ERROR_CHECKED_OUT_OWNER"), Server.HtmlEncode(doc.Name));
                error = true;
            }
            if (!error)
            {
                LFSingleListingParams aSingleListingParams = new LFSingleListingParamsClass();
                // Only the lock-owner column is requested. A non-blank owner in row 1 means the
                // document is locked, and check-in is refused unless the lock is the user's own
                // (OKButton_Click releases that one).
                aSingleListingParams.AddStandardColumn(Column_Type.CT_PLLOCKOWNER);

                // Row 1 is the single row returned for DocID. The listing is disposed once the
                // lock check is done.
                LFSingleEntryListing aSingleEntryListing = (LFSingleEntryListing)db.GetSingleEntryListingByID(DocID, aSingleListingParams);
                // The listing's owner column decides whether a lock exists, and PLockData decides
                // whose it is. For example, a blank or whitespace-only owner passes without
                // consulting PLockData.
                if (!string.IsNullOrWhiteSpace(aSingleEntryListing.get_DatumByColTypeAsString(1, Column_Type.CT_PLLOCKOWNER)) && !doc.PLockData.IsOwnedByMe)
                {
                    ErrorMessage.Text = String.Format(StringTable.GetString("CHECKIN_PAGE_ERROR_LOCK_OWNER"), Server.HtmlEncode(doc.Name));
                    error = true;
                }
                aSingleEntryListing.Dispose();
            }
            return error;
        }

        /// <summary>
        /// Opens the document through the session's OpenEntries collection. Both callers run this
        /// inside try blocks, so a failed lookup or a failed cast to LFDocument is caught there.
        /// </summary>
        private LFDocument GetDocument(WebAccessSession waSession)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(CurrentRepoName, DocID, OpenOption.Default, ShortcutOption.Semantic);
            return doc;
        }

        /// <summary>
        /// Builds the radio list with value 0 for a new version, 1 for a new document, 2 for
        /// overwrite and 3 for a new document in the link group. It then picks a default choice and
        /// applies the mode parameter.
        /// </summary>
        private void AddCheckinTypes(ILFDocument doc)
        {
            ILFEffectiveRights docERights = doc.EffectiveRights;
            ILFEffectiveRights volERights = doc.Volume.EffectiveRights;
            ILFEffectiveRights folERights = doc.ParentFolder.EffectiveRights;
            bool isVC = doc.VersionControlInfo.IsVersionControlled;


            // Overwrite needs the retrieve right on the document and the create right on its
            // volume. The version and new-document options both build on this value.
            CanOverwrite = docERights.get_HasRight(Access_Right.LFPRIV_DOCUMENT_RETRIEVE) && volERights.get_HasRight(Access_Right.LFPRIV_VOLUME_CREATE);
            // For example, a document that is not version-controlled and has both base rights gets
            // canVersion true without the change-version-control right.
            bool canVersion = CanOverwrite && (!isVC || docERights.get_HasRight(Access_Right.LFPRIV_DOCUMENT_CHANGE_VERSION_CONTROL));
            bool canNew = CanOverwrite && folERights.get_HasRight(Access_Right.LFPRIV_DOCUMENT_CREATE);
            bool canLink = false;
            // Version-controlled documents are offered a new version only when the database's
            // version tracking is enabled, and that item is enabled by canVersion.
            if (isVC && !doc.Database.DatabaseOptions.VersionTrackingDisabled)
            {
                CheckinType.Items.Add(new ListItem(StringTable.GetString("SAVE_AS_NEW_VERSION"), "0", canVersion));
            }
            else if (doc.ElectFileSize > 0)
            {
                // In this branch canVersion is set from version state alone, not from rights: it
                // is false when the document has a link group and true when version tracking is
                // enabled.
                canVersion = false;
                LFVersionData versionData = doc.VersionData;
                LFVersionGroup versionGroup = versionData.VersionGroup;
                // A non-empty link group offers the link-group option, which is always enabled
                // here.
                if (versionGroup != null && versionGroup.Count > 0)
                {
                    canLink = true;
                    CheckinType.Items.Add(new ListItem(StringTable.GetString("SAVE_AS_NEW_DOCUMENT_IN_LINK_GROUP"), "3", canLink));
                }
                else if (!doc.Database.DatabaseOptions.VersionTrackingDisabled)
                {
                    canVersion = true;
                    CheckinType.Items.Add(new ListItem(StringTable.GetString("SAVE_AS_NEW_VERSION"), "0", canVersion));
                }
            }
            else
            {
                // A document that is neither version-controlled nor has an electronic file is
                // offered a new version whenever tracking is enabled, again without a rights
                // check.
                if (!doc.Database.DatabaseOptions.VersionTrackingDisabled)
                {
                    canVersion = true;
                    CheckinType.Items.Add(new ListItem(StringTable.GetString("SAVE_AS_NEW_VERSION"), "0", canVersion));
                }
            }

            // The new-document and overwrite items are added every time. Each is enabled only by
            // its own rights flag.
            ListItem newDocument = new ListItem(StringTable.GetString("SAVE_AS_NEW_DOCUMENT"), "1", canNew);
            newDocument.Attributes.Add("id", "newDoc");
            CheckinType.Items.Add(newDocument);
            CheckinType.Items.Add(new ListItem(StringTable.GetString("OVERWRITE_EXISTING_DOCUMENT"), "2", CanOverwrite));
            // The selection is cleared first so that exactly one value is selected by the branches
            // below.
            CheckinType.ClearSelection();
            // The default is the first option whose flag is true, in the order version, link, new
            // document, overwrite. For example, canVersion, canLink and canNew false with
            // CanOverwrite true selects "2". If no flag is true, nothing is selected and
            // ErrorLabel shows the rights error.
            if (canVersion)
            {
                CheckinType.SelectedValue = "0";
                ErrorLabel.Visible = false;
            }
            else if (canLink)
            {
                CheckinType.SelectedValue = "3";
                ErrorLabel.Visible = false;
            }
            else if (canNew)
            {
                CheckinType.SelectedValue = "1";
                ErrorLabel.Visible = false;
            }
            else if (CanOverwrite)
            {
                CheckinType.SelectedValue = "2";
                ErrorLabel.Visible = false;
            }
            else
            {
                ErrorLabel.Text = StringTable.GetString("REQUESTED_OPERATION_FAILED_ACCESS_OR_FEATURE_RIGHTS_ERROR");
                ErrorLabel.Visible = true;
            }
            // Version-controlled documents are locked to "new version" (when version tracking
            // offers it) whatever rights were computed. The list is disabled, so the mode
            // parameter is also ignored.
            if (isVC)
            {
                // can only save as new version
                CheckinType.Enabled = false;
                // The guard is needed because the version item is missing when tracking is
                // disabled, and setting SelectedValue to a value that is not in the list throws.
                if (CheckinType.Items.FindByValue("0") != null)
                    CheckinType.SelectedValue = "0";
            }
            else if (CheckinType.Enabled)
            {
                // A recognized mode parameter overrides the default choice. An unknown mode, an
                // absent one or one whose option isn't offered keeps the default.
                string mode = Request["mode"];
                // "checkin" and "checkin-newversion" both pick the new-version option. Values 1
                // and 2 need no guard because those items are always in the list.
                switch (mode)
                {
                    case "checkin":
                        if (CheckinType.Items.FindByValue("0") != null)
                            CheckinType.SelectedValue = "0";
                        break;
                    case "checkin-newversion":
                        if (CheckinType.Items.FindByValue("0") != null)
                            CheckinType.SelectedValue = "0";
                        break;
                    case "checkin-newlink":
                        if (CheckinType.Items.FindByValue("3") != null)
                            CheckinType.SelectedValue = "3";
                        break;
                    case "checkin-newdocument":
                        CheckinType.SelectedValue = "1";
                        break;
                    case "checkin-overwrite":
                        CheckinType.SelectedValue = "2";
                        break;
                }
            }
        }

        /// <summary>
        /// Set by AddCheckinTypes from the document and volume rights. It stays false on requests
        /// that do not call that method.
        /// </summary>
        public bool CanOverwrite { get; set; }

        /// <summary>
        /// Saves the editor's comment on the document and then creates a version. If saving the
        /// comment fails, its message is shown and no version is made. Returns false when no
        /// version was made or its labels were refused.
        /// </summary>
        private bool CreateNewVersionWithoutImport(LFVersionControlInfo versionControlInfo)
        {
            // The labels are read from the editor before anything is updated, and they are applied
            // later only to the newest version.
            string[] Labels = VersionDetailsEditor.Labels;
                // Any non-empty value in the hidden BoolOverrideLabel field counts as true, and it
                // is passed to the label update.
                bool bOverrideChkin = !String.IsNullOrEmpty(BoolOverrideLabel.Value);

            LFDocument doc;
            try
            {
                doc = versionControlInfo.Document;
                doc.Comment = VersionDetailsEditor.Comment;
                doc.Update();
            }
            catch (Exception ex)
            {
                // The exception text is shown under the editor's comment field. Returning false
                // makes OKButton_Click stop before the success message.
                VersionDetailsEditor.CommentErrorMessage = ex.Message;
                return false;
            }

            if (versionControlInfo.IsVersionControlled)
            {
                // Checking in with KeepCheckedOut records a new version and leaves the document
                // checked out. A checkout held by another user stops the method, with no version.
                if (!versionControlInfo.IsCheckedOut)
                {
                    versionControlInfo.CheckOut();
                }
                else if (!versionControlInfo.IsCheckedOutByMe)
                {
                    return false;
                }
                versionControlInfo.CheckIn(CheckIn_Option.KeepCheckedOut);
            }
            else
            {
                // A document not yet under version control is put under it instead of being
                // checked out and checked in.
                versionControlInfo.PutUnderVersionControl();
            }

            // Label newly created version only
            LFVersionHistory versionHistory = versionControlInfo.VersionHistory;
            // Indexing by Count takes the last history entry, which is treated as the version just
            // created.
            LFDocumentVersion version = versionHistory[versionHistory.Count];
            VersionDetailsUpdater versionUpdater = new VersionDetailsUpdater(version);
            // A duplicate-label error code is still treated as success, so check-in continues as
            // if the labels had been applied.
            if (versionUpdater.Update(Labels, null, bOverrideChkin) || versionUpdater.LabelErr == (int)LfErrorEnum.LF_E_DUPLICATE_VERSION_LABEL)
            {
                if (ChkApplyToAll.Checked)
                {
                    string escapedString = String.IsNullOrEmpty(VersionDetailsEditor.Comment) ? String.Empty : VersionDetailsEditor.Comment.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
                    string strLabels = "";

                    bool foundLocked = false;
                    foreach (string label in Labels)
                    {
                        if (foundLocked)
                            strLabels += ",";
                        strLabels += "\"" + label + "\"";
                        foundLocked = true;
                    }
                }
            }
            else
            {
                // Each editor message is set only when the updater supplied one. A duplicate label
                // replaces any comment message with the duplicate-label text.
                if (versionUpdater.LabelErrMsg != null)
                    VersionDetailsEditor.LabelsErrorMessage = versionUpdater.LabelErrMsg;
                if (versionUpdater.CommentErrMsg != null)
                    VersionDetailsEditor.CommentErrorMessage = versionUpdater.CommentErrMsg;
                if (versionUpdater.DupLabel)
                    VersionDetailsEditor.CommentErrorMessage = StringTable.GetString("DUPLICATE_LABEL");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on postback of the OK button. The user's own lock is released before the version
        /// step; a lock held by someone else was already refused by CheckErrorConditions on load.
        /// </summary>
        protected void OKButton_Click(object sender, EventArgs e)
        {
            if (CheckInMode.Value == "2") // doc check-in
            {
                LFDocument doc = null;
                try
                {
                    doc = GetDocument(WebAccessSession.GetSessionObject());
                    LFPLockData plockData = doc.PLockData;
                    if (plockData.IsLocked && plockData.IsOwnedByMe)
                    {
                        plockData.IsLocked = false;
                        plockData.Update();
                    }
                    string savedComment = doc.Comment;
                    LFVersionControlInfo vcInfo = doc.VersionControlInfo;

                    // A false result leaves the form as it is, with the editor's error messages
                    // visible.
                    if (!CreateNewVersionWithoutImport(vcInfo))
                        return;

                    // Clearing the comment is best effort: an update failure here is ignored, and
                    // the success message is still shown.
                    try
                    {
                        doc.Comment = ""; //always clear the comments after a version has been created
                        doc.Update();
                    }
                    catch (Exception)
                    {
                    }
                    string msg = string.Format(StringTable.GetString("CHECKIN_PAGE_SUCCESS_FORMATTER_1"), Server.HtmlEncode(doc.Name)); //0 = doc name
                    ShowSuccessMessage(msg);
                    // Mode "0" makes later clicks fail the "2" check, so posting the form again
                    // does nothing.
                    CheckInMode.Value = "0"; //after the first check-in, hide the checkin-type selection

                }
                catch (Exception ex)
                {
                    // COM errors are converted to repository error codes. Three specific codes end
                    // the handler with no message, and every other exception goes to
                    // ErrorHandler.Standardize.
                    if (ex is COMException)
                    {
                        int err = ErrorHandler.ConvertToLfError((ex as COMException).ErrorCode);
                        switch (err)
                        {
                            case 772:
                            case 790:
                            case 9037:
                                return;
                        }
                    }
                    ErrorHandler.Standardize(ex);
                }
            }
        }

        /// <summary>
        /// Hides both check-in panels, the error panel and the OK button, leaving only the success
        /// panel. The text goes into a Label unencoded, so callers pass an already-encoded message.
        /// </summary>
        private void ShowSuccessMessage(string msg)
        {
            EDocCheckinPanel.Style[HtmlTextWriterStyle.Display] = "none";
            LFDocCheckinPanel.Style[HtmlTextWriterStyle.Display] = "none";
            ErrorMessagePanel.Style[HtmlTextWriterStyle.Display] = "none";
            OKButton.Style[HtmlTextWriterStyle.Display] = "none";
            SuccessPanel.Style[HtmlTextWriterStyle.Display] = "";
            SuccessMessage.Text = msg;
        }

        #region Server Control
        /// <summary>
        /// <para>Add an appropriate icon and name to the IconContainer control container if non-null.</para>
        /// </summary>
        private void AddEntryNameAndIcon()
        {
            // Entry is read without a null check. OnLoad assigns IconContainer only when Entry is
            // non-null.
            if (IconContainer != null)
            {
                string entryName = Entry.Name;
                string fullEntryPath = Entry.FullPath;
                string iconPath = EntryHelper.GetIconPathFromEntry(Entry.ID, Entry.Database, this.Server);

                HtmlGenericControl displayContainer = IconContainer;
                displayContainer.Style.Add(HtmlTextWriterStyle.Margin, "0px 0px 3px 0px");
                displayContainer.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
                displayContainer.Style.Add(HtmlTextWriterStyle.Cursor, "default");
                // The full path is used both as the tooltip and as the visible text. InnerText
                // HTML-encodes it when the page renders.
                displayContainer.Attributes.Add("title", fullEntryPath);

                Image icon = new Image();
                icon.ImageUrl = iconPath;
                HtmlGenericControl nameSpan = new HtmlGenericControl("span");
                nameSpan.Style.Add(HtmlTextWriterStyle.WhiteSpace, "nowrap");
                nameSpan.InnerText = fullEntryPath;

                TableCell iconCell = new TableCell();
                iconCell.Controls.Add(icon);

                TableCell nameCell = new TableCell();
                nameCell.Controls.Add(nameSpan);

                TableRow row = new TableRow();
                row.Cells.Add(iconCell);
                row.Cells.Add(nameCell);

                // A one-row table keeps the icon and the name side by side. The nowrap span
                // together with hidden overflow on the container clips long paths instead of
                // wrapping them.
                Table tbl = new Table();
                tbl.Rows.Add(row);
                displayContainer.Controls.Add(tbl);
            }
        }

        #endregion Server Control

    }
}
