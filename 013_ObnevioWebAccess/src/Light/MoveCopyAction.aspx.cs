/*
 * Builds a confirmation page for moving or copying repository entries, then carries out the chosen
 * action on postback. OnLoad reads the selected entry IDs, sorts each into one of four display
 * groups by its type, template, path and effective rights, stores the movable IDs in view state,
 * and sets the button text and copy check box to what those groups allow. MoveCopy_Click resolves
 * the destination folder from the location selector. It then either copies each selected document,
 * shortcut or folder and records one undo event, or moves the stored movable IDs. The view-state
 * properties carry request values across the postback between the two steps.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.HtmlControls;


namespace Obnevio.WebAccess.Light
{
    public partial class MoveCopyAction : WebAccessPage
    {
        /// <summary>
        /// Runs on every request, including the postback that fires MoveCopy_Click, so the groups
        /// and view-state lists are rebuilt before the click handler reads them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Gives the rendered check box input an explicit value, so a checked box posts "1".
            this.LetsCopy.InputAttributes["value"] = "1";

            Uri RequestedPage = Request.Url;
            // The return address is this page's own last path segment plus query; for a request to
            // .../Light/MoveCopyAction.aspx?db=Repo&id=5 it becomes
            // "MoveCopyAction.aspx?db=Repo&id=5". The setter stores only the first value, so
            // postbacks keep the address from the first request.
            this.ReturnAddress = RequestedPage.Segments[RequestedPage.Segments.Length - 1] + RequestedPage.Query;
            this.ReturnLink.HRef = this.ReturnAddress;

            // The setter ignores null, so a request without db keeps the stored name, or lets the
            // getter fall back to the logged-in or default repository.
            RepositoryName = Request["db"];

            // Stops here when the connection check fails, before any repository object is touched;
            // the login URL and the profile from the query are passed to the check.
            if (!Obnevio.WebAccess.Common.ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName,
                "Login.aspx?needlogin=1", Request.QueryString["profile"]))
            {
                return;
            }

            // Hidden by default and shown again only by the catch below.
            this.ErrorMessage.Visible = false;
            try
            {
                Obnevio.WebAccess.Common.Util.WebAccessSession session = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();

                LFSO91Lib.LFDatabase d = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                LFSO91Lib.ILFConnection connectionToULClone = d.CurrentConnection;
                // The result of this feature-right check sets the page mode: when false, every
                // entry is listed as not movable and the texts further down switch to copy only.
                bool bNoULCloneProperties = connectionToULClone.get_HasFeatureRight((LFSO91Lib.Feature_Right)9);

                // Lets the location selector browse the same repository the entries come from.
                LocationSelector.Database = d;
                // Posted SelectedEntries values win; otherwise the single id from the request is
                // used. The Entries setter keeps the first stored array, so later postbacks do not
                // replace it. A missing or non-numeric id makes Int32.Parse below throw, and the
                // catch then shows the error.
                Entries = Request.Form.GetValues("SelectedEntries");
                if (Entries == null)
                    Entries = new string[] { Request["id"] };

                // Each entry ends up in exactly one of these four lists, and the matching div goes
                // into the matching container.
                List<string> entriesCanMoveCopy = new List<string>();
                List<string> entriesNoRights = new List<string>();
                List<string> entriesLocked = new List<string>();
                List<string> entriesOnlyMove = new List<string>();

                foreach (string entryID in Entries)
                {
                    // One div per entry holds the entry's displayed path and is added to exactly
                    // one of the four containers.
                    HtmlGenericControl div = new HtmlGenericControl("div");

                    // grab all the columns we need
                    LFSO91Lib.LFSingleListingParams colList = new LFSO91Lib.LFSingleListingParamsClass();
                    // The six columns are requested in a single listing call per entry; every read
                    // below takes row 1 of that listing.
                    colList.AddStandardColumn(LFSO91Lib.Column_Type.LFCT_BROWSE_FILENAME);
                    colList.AddStandardColumn(LFSO91Lib.Column_Type.LFCT_TEMPLATE_NAME);
                    colList.AddStandardColumn(LFSO91Lib.Column_Type.LFCT_BROWSE_FULL_PATH);
                    colList.AddStandardColumn(LFSO91Lib.Column_Type.LFCT_ENTRY_EFFECTIVE_RIGHTS);
                    colList.AddStandardColumn(LFSO91Lib.Column_Type.LFCT_BROWSE_PATH);
                    colList.AddStandardColumn(LFSO91Lib.Column_Type.LFCT_ENTRY_TYPE);
                    LFSO91Lib.LFSingleEntryListing entryListing = (LFSO91Lib.LFSingleEntryListing)d.GetSingleEntryListingByID(Int32.Parse(entryID), colList);

                    string templateName = entryListing.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.LFCT_TEMPLATE_NAME);
                    string fullPath = entryListing.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.LFCT_BROWSE_FULL_PATH);
                    string path = entryListing.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.LFCT_BROWSE_PATH);
                    // True when the entry type is LFET_SUBVOLUME; such entries go to the move-only
                    // group.
                    bool bRecordOrRecordSeries = (LFSO91Lib.Entry_Type)entryListing.get_DatumByColType(1, LFSO91Lib.Column_Type.LFCT_ENTRY_TYPE) == LFSO91Lib.Entry_Type.LFET_SUBVOLUME;

                    // A path of length 1 or less gets no extra separator. With repository "Repo",
                    // path "\A" and name "Doc" the text is "Repo\A\Doc"; with path "\" it is
                    // "Repo\Doc".
                    div.InnerText = this.RepositoryName + (path.Length > 1 ? path + "\\" : path) + entryListing.get_DatumByColTypeAsString(1, LFSO91Lib.Column_Type.LFCT_BROWSE_FILENAME);
                    LFSO91Lib.LFEffectiveRights lfRights = (LFSO91Lib.LFEffectiveRights)entryListing.get_DatumByColType(1, LFSO91Lib.Column_Type.LFCT_ENTRY_EFFECTIVE_RIGHTS);


                    // The tests run in a fixed order: subvolume, then template or full path, then
                    // relocate right. An entry is therefore placed by the first test that matches.
                    if (bNoULCloneProperties)
                    {
                        // categorize the entry
                        if (bRecordOrRecordSeries)
                        {
                            // We can't move a record or record series, we can only move the contents.
                            this.ListedItemsRecordSeries.Controls.Add(div);
                            // Move-only IDs are kept apart so MoveCopy_Click moves them after the
                            // regular movable entries.
                            entriesOnlyMove.Add(entryID);
                        }
                        else if (templateName != "" || fullPath != "")
                        {
                            //locked
                            entriesLocked.Add(entryID);
                            // A non-empty template name or full-path value puts the entry in the
                            // locked group even if it holds the relocate right, because this test
                            // comes first.
                            this.ListedItemsLocked.Controls.Add(div);
                        }
                        else if (lfRights.get_HasRight(LFSO91Lib.Access_Right.LFAR_RELOCATE))
                        {
                            // can move
                            entriesCanMoveCopy.Add(entryID);
                            // Only entries reaching this branch need the relocate right to be
                            // moved.
                            this.ListedItemsToMoveCopy.Controls.Add(div);
                        }
                        else
                        {
                            // can't move
                            entriesNoRights.Add(entryID);
                            this.ListedItemsNotMove.Controls.Add(div);
                        }
                    }
                    else
                    {
                        // When the feature check is false, every entry goes to the not-movable
                        // group, whatever its type or rights.
                        entriesNoRights.Add(entryID);
                        this.ListedItemsNotMove.Controls.Add(div);
                    }
                }

                // Both lists go into view state so the move branch of MoveCopy_Click can read them
                // on postback; they are overwritten on every load.
                this.EntriesCanMoveCopy = entriesCanMoveCopy;
                this.EntriesOnlyMove = entriesOnlyMove;

                // Each section is shown only when its list has at least one entry.
                this.SectionHasRights.Visible = entriesCanMoveCopy.Count > 0;
                this.SectionLocked.Visible = entriesLocked.Count > 0;
                this.SectionNoRights.Visible = entriesNoRights.Count > 0;
                this.SectionRecordSeries.Visible = entriesOnlyMove.Count > 0;

                // Example: with three entries, one movable and two locked, neither of the first
                // two tests matches, the button reads Move/Copy and the user picks the mode. With
                // two subvolume entries, the move-only count equals Entries.Length, so move is
                // forced.
                if (entriesCanMoveCopy.Count == 0 && entriesOnlyMove.Count == 0)
                {
                    this.MoveCopyItems.Text = Obnevio.WebAccess.Resources.StringTable.GetString("COPY");
                    this.LetsCopy.Checked = true;
                    // With nothing to move, copy is forced and the user cannot change it.
                    this.LetsCopySection.Disabled = true;
                }
                else if (entriesOnlyMove.Count == this.Entries.Length)
                {
                    // Every entry is move-only, so the check box is cleared and locked to move.
                    this.LetsCopy.Checked = false;
                    this.LetsCopySection.Disabled = true;
                    this.MoveCopyItems.Text = Obnevio.WebAccess.Resources.StringTable.GetString("MOVE");
                }
                else
                {
                    this.MoveCopyItems.Text = Obnevio.WebAccess.Resources.StringTable.GetString("MOVE_SLASH_COPY");
                }
                this.MoveCopyTitle.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("CONFIRM_MOVE_COPY");
                this.DescriptionCanDo.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("FOLLOWING_ITEMS_MOVEDCOPIED");
                this.NoRightsToMove.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("INSUFFICIENT_RIGHTS_TOMOVE");
                this.TitlePage.Text = Obnevio.WebAccess.Resources.StringTable.GetString("MOVE_SLASH_COPY") + ": " + Obnevio.WebAccess.Resources.StringTable.GetString("WEBACCESS_LIGHT");
                this.SelectFolderDescription.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("SELECT_FOLDER_TOMOVE");

                // Runs after the texts above and overrides them, so a false feature check always
                // ends in copy-only mode with the check box section hidden.
                if (!bNoULCloneProperties)
                {
                    this.LetsCopy.Checked = true;
                    this.LetsCopySection.Visible = false;
                    this.MoveCopyItems.Text = Obnevio.WebAccess.Resources.StringTable.GetString("COPY");
                    this.MoveCopyTitle.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("MAKE_A_COPY");
                    this.DescriptionCanDo.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("FOLLOWING_ITEMS_COPIED");
                    this.NoRightsToMove.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("FLAGGED_TO_BE_COPIED");
                    this.SelectFolderDescription.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("SELECT_FOLDER_TO_COPY_TO");
                    this.TitlePage.Text = Obnevio.WebAccess.Resources.StringTable.GetString("COPY") + ": " + Obnevio.WebAccess.Resources.StringTable.GetString("WEBACCESS_LIGHT");
                }
            }
            catch (Exception exc)
            {
                // Any failure while listing hides the whole move/copy form and shows only the
                // standardized error text.
                this.ErrorMessage.InnerText = Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc).Message;
                this.ErrorMessage.Visible = true;
                this.MoveCopySection.Visible = false;
            }
        }

        /// <summary>
        /// Runs on the move/copy button postback. It reads Entries, EntriesCanMoveCopy and
        /// EntriesOnlyMove from view state as written during OnLoad.
        /// </summary>
        protected void MoveCopy_Click(object sender, EventArgs e)
        {
            Obnevio.WebAccess.Common.Util.WebAccessSession session = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase db = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
            // Declared outside the try so the finally block can dispose it.
            LFSO91Lib.ILFEntry newParentFolder = null;


            // Holds the entry being processed so the catch can name it; an empty value means the
            // failure happened before any entry was touched.
            string entryID = "";
            // Success lines collected here are shown by the finally block even after a failure, so
            // entries handled before the error are still reported.
            List<string> messages = new List<string>();
            try
            {
                newParentFolder = this.LocationSelector.SelectedEntry;
                if (newParentFolder == null)
                {
                    throw new Exception(Obnevio.WebAccess.Resources.StringTable.GetString("NOT_A_FOLDER"));
                }
                else if (newParentFolder.EntryType == LFSO91Lib.Entry_Type.LFET_SHORTCUT)
                {
                    // A shortcut destination is replaced by the entry it points to, which must
                    // still pass the folder test below; a shortcut to a document is rejected.
                    newParentFolder = (LFSO91Lib.ILFEntry)((LFSO91Lib.ILFShortcut)newParentFolder).EntryReferenced;
                }
                if (newParentFolder.EntryType != LFSO91Lib.Entry_Type.LFET_FOLDER)
                {
                    throw new Exception(Obnevio.WebAccess.Resources.StringTable.GetString("NOT_A_FOLDER"));
                }

                // Casts the same object as newParentFolder, so disposing that object in the
                // finally block covers this one too.
                LFSO91Lib.LFFolder f = (LFSO91Lib.LFFolder)newParentFolder;

                // The destination ID is stored in view state on every click.
                this.NewLocationID = newParentFolder.ID.ToString();

                // The copy branch walks every ID in Entries, including locked and not-movable
                // ones. After the loop, one Create undo event lists all copies made.
                if (this.LetsCopy.Checked)
                {
                    // make sure we can list for the undo
                    List<Obnevio.WebAccess.Common.UndoEntry> newEntries = new List<Obnevio.WebAccess.Common.UndoEntry>();

                    foreach (string entry in this.Entries)
                    {
                        entryID = entry;
                        LFSO91Lib.ILFEntry current = (LFSO91Lib.ILFEntry)db.GetEntryByID(Int32.Parse(entry));
                        string currentPath = this.RepositoryName + current.FullPath;
                        string newPath = "";
                        switch (current.EntryType)
                        {
                            case LFSO91Lib.Entry_Type.LFET_DOCUMENT:
                                LFSO91Lib.LFDocument currentDoc = current as LFSO91Lib.LFDocument;
                                LFSO91Lib.LFDocument newDoc = new LFSO91Lib.LFDocumentClass();
                                // The copy keeps the source's display name and is created inside
                                // the destination folder.
                                newDoc.CreateCopyOf((LFSO91Lib.ILFEntry)currentDoc, currentDoc.DisplayName, f, true);
                                newPath = this.RepositoryName + newDoc.FullPath;
                                // Each undo entry records the new copy's ID and full path.
                                newEntries.Add(new Obnevio.WebAccess.Common.UndoEntry(newDoc.ID, newDoc.FullPath));
                                newDoc.Dispose();
                                break;
                            case LFSO91Lib.Entry_Type.LFET_SHORTCUT:
                                LFSO91Lib.LFShortcut currentShortcut = current as LFSO91Lib.LFShortcut;
                                LFSO91Lib.LFShortcut newShortcut = new LFSO91Lib.LFShortcutClass();
                                newShortcut.CreateCopyOf((LFSO91Lib.ILFEntry)currentShortcut, currentShortcut.DisplayName, f, true);
                                newPath = this.RepositoryName + newShortcut.FullPath;
                                newEntries.Add(new Obnevio.WebAccess.Common.UndoEntry(newShortcut.ID, newShortcut.FullPath));
                                newShortcut.Dispose();
                                break;
                            case LFSO91Lib.Entry_Type.LFET_FOLDER:
                                LFSO91Lib.LFFolder newFolder = new LFSO91Lib.LFFolderClass();
                                // Folders are copied under Name rather than DisplayName.
                                newFolder.CreateCopyOf(current, current.Name, f, true);
                                newPath = this.RepositoryName + newFolder.FullPath;
                                newEntries.Add(new Obnevio.WebAccess.Common.UndoEntry(newFolder.ID, newFolder.FullPath));
                                newFolder.Dispose();
                                break;
                            default:
                                // Entries of any other type are released and skipped, with no
                                // message and no undo entry.
                                current.Dispose();
                                continue;
                        }
                        // The formatter receives the source path and the new path, both prefixed
                        // with the repository name.
                        messages.Add(string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("FROM_TO_FORMATTER"), currentPath, newPath));
                        current.Dispose();
                    }

                    // do the thing so that it can be undone
                    session.UndoManager.PushUndoEvent(this.RepositoryName, new Obnevio.WebAccess.Common.UndoContents(Obnevio.WebAccess.Common.UndoCommand.Create,
                        newEntries.ToArray(), Obnevio.WebAccess.Common.UndoItemType.Entry));
                }
                else
                {
                    // move the things
                    foreach (string entryIDMovable in this.EntriesCanMoveCopy)
                    {
                        // The move branch handles only the movable IDs from OnLoad, then the
                        // move-only ones; locked and not-movable entries are left in place.
                        entryID = entryIDMovable;
                        LFSO91Lib.ILFEntry current = (LFSO91Lib.ILFEntry)db.GetEntryByID(Int32.Parse(entryIDMovable));
                        string currentPath = this.RepositoryName + current.FullPath;
                        // A destination equal to the current parent throws, which stops the loop.
                        // Entries moved earlier stay moved and are still reported by the finally
                        // block.
                        if (f.ID == current.ParentFolder.ID)
                        {
                            throw new Exception(Obnevio.WebAccess.Resources.StringTable.GetString("CANNOT_MOVE_SAME_LOCATION"));
                        }
                        // Move is followed by Update, and the new path is read only after both.
                        current.Move(f, true);
                        current.Update();
                        messages.Add(string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("FROM_TO_FORMATTER"),
                            currentPath, this.RepositoryName + current.FullPath));
                        current.Dispose();
                    }
                    // Move-only entries go through the same same-folder check, move and update as
                    // the regular ones.
                    foreach (string entryIDOnlyMovable in this.EntriesOnlyMove)
                    {
                        entryID = entryIDOnlyMovable;
                        LFSO91Lib.ILFEntry current = (LFSO91Lib.ILFEntry)db.GetEntryByID(Int32.Parse(entryIDOnlyMovable));
                        string currentPath = this.RepositoryName + current.FullPath;
                        if (f.ID == current.ParentFolder.ID)
                        {
                            throw new Exception(Obnevio.WebAccess.Resources.StringTable.GetString("CANNOT_MOVE_SAME_LOCATION"));
                        }
                        current.Move(f, true);
                        current.Update();
                        messages.Add(string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("FROM_TO_FORMATTER"),
                            currentPath, this.RepositoryName + current.FullPath));
                        current.Dispose();
                    }
                }

                // Clears the session's cached listing and hides the form once every entry has been
                // processed.
                session.ClearListing();
                this.MoveCopySection.Visible = false;
            }
            catch (Exception exc)
            {
                // The error text is rebuilt: a line naming the failing entry when one is known,
                // then the standardized message.
                this.ErrorMessage.InnerText = "";
                if (entryID != "")
                {
                    // A failure while looking up the failing entry's name is swallowed, so the
                    // original error is still shown.
                    try
                    {
                        // The form is hidden only when an entry had been reached; an invalid
                        // destination leaves it visible so another folder can be chosen.
                        this.MoveCopySection.Visible = false;
                        LFSO91Lib.ILFEntry errorEntry = (LFSO91Lib.ILFEntry)db.GetEntryByID(int.Parse(entryID));
                        this.ErrorMessage.InnerText += string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("UNABLE_TO_PEFORM_ACTION"),
                            errorEntry.DisplayName);
                        this.ErrorMessage.InnerText += "\r\n";
                    }
                    catch
                    { }
                }

                this.ErrorMessage.InnerText += Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc).Message;
                this.ErrorMessage.Visible = true;
            }
            finally
            {
                // Releases the destination folder whether the action succeeded or failed.
                if (newParentFolder != null)
                {
                    newParentFolder.Dispose();
                }

                // The message block is shown only when at least one entry succeeded; its heading
                // follows the check box state.
                this.MessageDiv.Visible = (messages.Count > 0);
                if (LetsCopy.Checked)
                {
                    this.MessageDiv.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("FOLLOWING_ITEMS_COPIED");
                }
                else
                {
                    this.MessageDiv.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("FOLLOWING_ITEMS_MOVED");
                }

                foreach (string item in messages)
                {
                    HtmlGenericControl div = new HtmlGenericControl("div");
                    div.InnerText = item;
                    this.MessageDiv.Controls.Add(div);
                }
            }
        }

        // Properties copied by design from: http://support.microsoft.com/?scid=kb%3Ben-us%3B312629&x=9&y=8
        public string RepositoryName
        {
            // Prefers the name in view state. Otherwise it uses the logged-in repository, or the
            // default one when that name is empty or not logged in, and caches the result.
            // Example: no view state and no logged-in name gives the default name, which later
            // reads return directly.
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }
                else
                {
                    Obnevio.WebAccess.Common.ConnectionManager cm = Obnevio.WebAccess.Common.ConnectionManager.GetConnectionManager(Session);
                    string dbName = cm.GetLoggedInRepositoryName();
                    if (string.IsNullOrEmpty(dbName) || !Obnevio.WebAccess.Common.ConnectionManager.IsLoggedIn(dbName, Session))
                    {
                        dbName = cm.GetDefaultRepositoryName();
                    }
                    this.ViewState["RepositoryName"] = dbName;
                    return dbName;
                }
            }
            set
            {
                // Null is ignored, so a request without a repository name cannot clear the stored
                // one.
                if (value != null)
                {
                    this.ViewState["RepositoryName"] = value;
                }
            }
        }

        public int EntryID
        {
            get
            {
                return (int)(this.ViewState["EntryID"]);
            }
            set
            {
                // Write-once: only the first value is stored.
                if (this.ViewState["EntryID"] == null)
                {
                    this.ViewState["EntryID"] = value;
                }
            }
        }

        public string ReturnAddress
        {
            get
            {
                return (string)(this.ViewState["ReturnAddress"]);
            }
            set
            {
                // Write-once, so the address taken on the first request survives every later
                // OnLoad.
                if (this.ViewState["ReturnAddress"] == null)
                {
                    this.ViewState["ReturnAddress"] = value;
                }
            }
        }

        public string[] Entries
        {
            get
            {
                return (string[])(this.ViewState["Entries"]);
            }
            set
            {
                // Write-once: the array from the first request stays, even when a later request
                // posts different selections.
                if (this.ViewState["Entries"] == null)
                {
                    this.ViewState["Entries"] = value;
                }
            }
        }

        public string NewLocationID
        {
            get
            {
                return (string)(this.ViewState["NewLocationID"]);
            }
            set
            {
                // Overwritten on every set, unlike the write-once properties above.
                this.ViewState["NewLocationID"] = value;
            }
        }

        public List<string> EntriesCanMoveCopy
        {
            get
            {
                return (List<string>)(this.ViewState["EntriesCanMoveCopy"]);
            }
            set
            {
                // Overwritten on every load with the freshly computed list.
                this.ViewState["EntriesCanMoveCopy"] = value;
            }
        }

        public List<string> EntriesOnlyMove
        {
            get
            {
                return (List<string>)(this.ViewState["EntriesOnlyMove"]);
            }
            set
            {
                // Overwritten on every load, just like EntriesCanMoveCopy.
                this.ViewState["EntriesOnlyMove"] = value;
            }
        }
    }
}
