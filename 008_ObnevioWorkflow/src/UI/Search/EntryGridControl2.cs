/*
 * Lists the repository entries that a workflow instance has tracked, in a virtual-mode grid, and
 * resolves each one against its repository in the background. RefreshView gathers the starting
 * entry and the tracking messages into the entries list. It then either prompts through the login
 * panel, one repository at a time, or hands a snapshot of the list to UpdateItems on a thread-pool
 * thread. UpdateItems replaces each Querying result through UpdateEntry and invalidates that row,
 * and the grid reads display, sort and tooltip values from the same Pair objects.
 * CancelBackgroundResolve must run before entries is rebuilt or reordered, and logins are shared
 * across instances through the static loginCache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using Obnevio.Collections;
using Obnevio.UI;
using System.ComponentModel;
using Obnevio.Connection;
using Obnevio.Connection.Utilities;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Objects;
using Obnevio.Project;

using Obnevio.Project.Feedback;
using Obnevio.Workflow.Objects.Instances;
using Microsoft.Win32;

namespace Obnevio.Workflow.UI.Search
{
    /// <summary>
    /// Serves an ISearchInstanceHost that supplies the current workflow context. Host must be set
    /// before RefreshView; if it is null, the grid is emptied and the no-entries label is shown.
    /// </summary>
    public class EntryGridControl2 : RtlUserControl, ISearchInstanceView
    {
        /// <summary>
        /// Source of CurrentContext. RefreshView reads the workflow instance's starting entry and
        /// its tracking messages from it.
        /// </summary>
        private ISearchInstanceHost host;
        /// <summary>
        /// Login prompt placed over the grid at (10,10). Its UserState carries the
        /// EntryInformation82 the prompt is for, and its Closing event drives the next prompt or
        /// the start of resolving.
        /// </summary>
        private LoginPanel panel;
        // Indexed by repository name.
        private static Dictionary<string, ConnectionProfile> loginCache = new Dictionary<string, ConnectionProfile>();
        // The map used when the clients login panel is invoked synchronously on the main thread to handle retrieval of login names for repositories where the client's LFSession application crashed and thus lost it's saved login names.
        private Dictionary<string, EntryInformation82> missingLogins = new Dictionary<string, EntryInformation82>();
        /// <summary>
        /// Holds one Pair per grid row, in display order: First is the tracked entry and Second is
        /// its current resolution state. The worker's snapshot list holds these same Pair objects,
        /// so results written there show up here, and snapshot index i matches grid row i until
        /// entries is sorted or rebuilt.
        /// </summary>
        private List<Pair<EntryInformation82, EntryResolverResults>> entries = new List<Pair<EntryInformation82, EntryResolverResults>>();
        /// <summary>
        /// Maps a launched process id, or a negative counter when no process came back, to the .lfe
        /// file written for it, so CleanupTempFiles can delete it.
        /// </summary>
        private Dictionary<int, string> tempfiles = new Dictionary<int, string>();
        /// <summary>
        /// Progress bitmap that serves as the type column's frame source and as the cell value of
        /// rows still in the Querying state.
        /// </summary>
        private Bitmap spinnyThing;
        private Queue<Pair<EntryInformation82, EntryResolverResults>> entriesToProcess = new Queue<Pair<EntryInformation82, EntryResolverResults>>();
        /// <summary>
        /// Ensures the path-column widening in OnResize is applied a single time for the life of
        /// the control.
        /// </summary>
        private bool resizedOnce = false;
        /// <summary>
        /// Set to ask UpdateItems to stop before its next entry. SetupBackgroundResolve resets it
        /// before queuing a new worker.
        /// </summary>
        private ManualResetEventSlim cancelEvent = new ManualResetEventSlim();
        /// <summary>
        /// Starts in the set state, which means no worker is busy, so a CancelBackgroundResolve
        /// issued before any resolve returns at once. UpdateItems resets it while it works and sets
        /// it when it finishes.
        /// </summary>
        private ManualResetEventSlim backgroundThreadRunning = new ManualResetEventSlim(true);

        public EntryGridControl2()
        {
            InitializeComponent();
            // Rows size themselves to the cells on screen, so a name that wraps onto two lines
            // makes its row taller instead of being clipped.
            this.uxGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.uxGrid.RowTemplate.DefaultCellStyle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3); // was 15 padding but that caused weird scrolling on entry types with long names that display on two lines
            // Setup login panel.
            this.panel = new LoginPanel();
            // Stays hidden until RefreshView finds a repository with no cached login.
            this.panel.Visible = false;
            // HandleLoginPanelClosing validates the login that was entered, then either opens the
            // prompt for the next missing repository or starts the background resolve.
            this.panel.Closing += this.HandleLoginPanelClosing;
            this.panel.ShowError += this.HandleShowPanelError;
            this.panel.Location = new System.Drawing.Point(10, 10);
            this.Controls.Add(this.panel);

            // Prepare image list.
           

            this.uxImageList.Images.Add("Error", TrackingResources.Error);
            // These keys are the names that GetEntryImage2 and GetEntryImage look up. Renaming a
            // key here needs the same change in both methods.
            this.uxImageList.Images.Add("DocumentUnknown", TrackingResources.docUnknown);
            this.uxImageList.Images.Add("Document", TrackingResources.Document);
            this.uxImageList.Images.Add("Folder", TrackingResources.Folder);
            this.uxImageList.Images.Add("Shortcut", TrackingResources.shortcut);
            this.uxImageList.Images.Add("DocumentShortcut", TrackingResources.docShortcut);
            this.uxImageList.Images.Add("FolderShortcut", TrackingResources.folderShortcut);
            this.uxImageList.Images.Add("DeletedDocument", TrackingResources.deletedDoc);
            this.uxImageList.Images.Add("DeletedFolder", TrackingResources.deletedFolder);
            this.uxImageList.Images.Add("DeletedShortcut", TrackingResources.deletedShortcut);
            this.uxImageList.Images.Add("LoginRequired", CommonWorkflowIcons.Information);

            // Setup sorting callback.
            this.uxGrid.UseCustomSorting = true;
            // In virtual mode the grid holds no row data of its own to sort. With custom sorting
            // it calls HandleSorting to reorder entries and GetSortValue to get a comparable value
            // for each row and column.
            this.uxGrid.CustomSortCallback = this.HandleSorting;
            this.uxGrid.CustomSortValueCallback = this.GetSortValue;
            this.spinnyThing = Resources.progress2;
            // The designer sets CalculateFrameInfoOnTheFly to true. Here it is turned off, and the
            // column is given the spinner's frames a single time instead.
            this.uxEntryTypeColumn.CalculateFrameInfoOnTheFly = false;
            this.uxEntryTypeColumn.SetFrameInformation(this.spinnyThing);
        }

        public ISearchInstanceHost Host
        {
            get
            {
                return this.host;
            }
            set
            {
                this.host = value;
            }
        }

        /// <summary>
        /// Drops every cached login, so the next RefreshView prompts again for each repository.
        /// </summary>
        public static void RefreshLoginCache()
        {
            EntryGridControl2.RefreshLoginCache(null);
        }

        public static void RefreshLoginCache(EntryInformation82 entry)
        {
            // A null entry clears every cached login, so a caller that passes a possibly empty
            // selection can clear all of them. Otherwise only the entry's repository is removed,
            // matched case-sensitively by the dictionary's default comparer.
            if (entry != null)
            {
                EntryGridControl2.loginCache.Remove(entry.Repository);
            }
            else
            {
                EntryGridControl2.loginCache.Clear();
            }
        }

        // Called to update the view based on the new context.
        public void RefreshView()
        {
            // Stops any running worker first, so it cannot write results into pairs that are about
            // to be discarded or invalidate rows of the new list.
            this.CancelBackgroundResolve();
            this.missingLogins.Clear();
            this.panel.Visible = false;
            this.panel.Error = null;
            // Setting RowCount to zero before clearing entries keeps the grid from asking
            // HandleCellValueNeeded for rows that no longer exist.
            this.uxGrid.RowCount = 0;
            this.entries.Clear();
            // Becomes true when the login panel is shown. That holds back the background resolve
            // below, which HandleLoginPanelClosing starts once no login is missing.
            bool found = false;

            // Build the entries collection and display the initial values in the grid.
            if (this.host != null && this.host.CurrentContext != null)
            {
                // Check and Prepare starting entry.
                EntryInformation82 ei = new EntryInformation82();
                StartingEntry entry = this.host.CurrentContext.WorkflowInstance.StartingEntry;
                HashSet<Guid> addedGuids = new HashSet<Guid>();
                // An empty starting entry is skipped. Unlike tracking messages, the starting entry
                // is not checked for a positive Id.
                if (entry != null && !entry.IsEmptyEntry)
                {
                    ei.Server = entry.Server;
                    ei.Repository = entry.Repository;
                    ei.FullPath = entry.FullPath;
                    ei.Guid = entry.EntryGuid;
                    ei.Id = entry.Id;
                    // Entries whose repository already has a cached login start as Querying, and
                    // the worker will resolve them. The rest start as LoginRequired and show the
                    // login icon.
                    bool loginCached = EntryGridControl2.loginCache.ContainsKey(ei.Repository);
                    EntryResolverResult result = loginCached ? EntryResolverResult.Querying : EntryResolverResult.LoginRequired;
                    EntryResolverResults r = new EntryResolverResults(result, ei.Server);
                    this.entries.Add(new Pair<EntryInformation82, EntryResolverResults>(ei, r));
                    // Recording the starting entry's Guid keeps a tracking message about the same
                    // entry from adding a second row.
                    addedGuids.Add(ei.Guid);
                }

                // Check rest of entries.
                foreach (WorkflowInstanceMessage message in this.host.CurrentContext.GetAllMessages(WorkflowInstanceMessageType.Tracking))
                {
                    if (message.MessageType == WorkflowInstanceMessageType.Tracking)
                    {
                        string info = (string)message.RawMessageData;
                        EntryInformation82 entryInfo = EntryInformation82.DeserializeFromXml(info);
                        // Messages that fail to deserialize, have an Id of 0 or less, or repeat a
                        // Guid already added are dropped. HashSet.Add returns false on a repeat,
                        // so checking a Guid and recording it happen in one step.
                        if (entryInfo != null && entryInfo.Id > 0 && addedGuids.Add(entryInfo.Guid))
                        {
                            bool loginCached = EntryGridControl2.loginCache.ContainsKey(entryInfo.Repository);
                            EntryResolverResult resultType = loginCached ? EntryResolverResult.Querying : EntryResolverResult.LoginRequired;
                            EntryResolverResults resultWithErrors = new EntryResolverResults(resultType, entryInfo.Server);
                            this.entries.Add(new Pair<EntryInformation82, EntryResolverResults>(entryInfo, resultWithErrors));
                        }
                    }
                }


                // Only the last connection error found among LoginRequired entries is kept, and it
                // is shown on the panel.
                Exception connectionError = null;
                // Prepare to use the login panel to ask for missing logins.
                foreach (Pair<EntryInformation82, EntryResolverResults> pair in this.entries)
                {
                    EntryResolverResults resultWithErrors = pair.Second;
                    if (resultWithErrors.Result == EntryResolverResult.LoginRequired)
                    {
                        // Keying by the lowercased repository name gives one prompt per
                        // repository: entries in "Main" and "MAIN" share one slot, and the last
                        // entry written becomes the panel's UserState.
                        this.missingLogins[pair.First.Repository.ToLowerInvariant()] = pair.First;
                        if ((resultWithErrors is ErrorResolverResult) && (((ErrorResolverResult)resultWithErrors).IsConnectionError)) {
                            connectionError = ((ErrorResolverResult)resultWithErrors).Error;
                        }
                    }
                }

                // Display (synchronously) invalid logins.
                if (this.missingLogins.Count > 0)
                {
                    foreach (KeyValuePair<string, EntryInformation82> p in this.missingLogins)
                    {
                        this.panel.Repository = p.Value.Repository;
                        // HandleLoginPanelClosing reads UserState back to build the connection
                        // profile for this entry's server and repository.
                        this.panel.UserState = p.Value;
                        this.panel.Visible = true;
                        this.panel.SetDefaultFocus();
                        this.panel.BringToFront();
                        this.panel.Select();
                        this.panel.Error = connectionError;
                        found = true;
                        break; // Only need to display on at a time since the Id will be updated (the login panel's closing event is reponsible for triggering the next login if any exist).
                    }
                }
            }

            // Reapplies the sort column the user chose, so the rebuilt rows keep the order shown
            // before the refresh.
            if (uxGrid.CustomSortColumn != null)
            {
                entries.Sort(uxGrid.CreateComparer<Pair<EntryInformation82, EntryResolverResults>>());
            }

            this.uxGrid.Enabled = false;
            // In virtual mode, setting RowCount only creates the rows. Their values come from
            // HandleCellValueNeeded as they are painted.
            this.uxGrid.RowCount = this.entries.Count;
            this.uxGrid.Enabled = true;
            this.uxGrid.PerformLayout();
            // The label is visible only when there are no rows, and it is brought in front of the
            // grid so it is not hidden.
            this.uxNoEntriesLabel.Visible = this.entries.Count == 0;
            if (this.uxNoEntriesLabel.Visible)
            {
                this.uxNoEntriesLabel.BringToFront();
            }
            // Start background thread to process entries and update display as they are ready.
            if (!found && this.entries.Count > 0)
            {
                this.SetupBackgroundResolve();
            }
        }

        /// <summary>
        /// Reports the grid's row count. This equals entries.Count after RefreshView or
        /// HandleSorting, but is 0 while either one is rebuilding the rows.
        /// </summary>
        public int ItemsCount
        {
            get
            {
                return this.uxGrid.RowCount;
            }
        }
        
        /// <summary>
        /// Runs when the user picks a sort column. Because the pairs are shared, results already
        /// resolved survive the reorder, and the restarted worker resolves again only the rows
        /// still in the Querying state.
        /// </summary>
        private void HandleSorting()
        {
            this.CancelBackgroundResolve();
            // Rows are dropped before sorting, so no cell request can index into entries while it
            // is being reordered.
            this.uxGrid.RowCount = 0;
            
            if (uxGrid.CustomSortColumn != null)
            {
                entries.Sort(uxGrid.CreateComparer<Pair<EntryInformation82, EntryResolverResults>>());
            }

            this.uxGrid.Enabled = false;
            this.uxGrid.RowCount = this.entries.Count;
            this.uxGrid.Enabled = true;
            this.uxGrid.PerformLayout();
            this.SetupBackgroundResolve();
        }

        private void HandleCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Virtual mode asks here for every visible cell. The bounds check guards against
            // requests made while RowCount and entries disagree.
            if (e.RowIndex >= 0 && e.RowIndex < this.entries.Count)
            {
                Pair<EntryInformation82, EntryResolverResults> p = this.entries[e.RowIndex];
                EntryInformation82 ei = p.First;
                EntryResolverResults result = p.Second;
                // The type column gets an image value or the spinner bitmap. Name and path are
                // derived from the result when there is one. The repository column shows the
                // result's ServerName rather than the entry's repository.
                if (e.ColumnIndex == uxEntryTypeColumn.Index)
                {
                    // Entry type.
                    e.Value = this.GetEntryImage2(ei, result);
                }
                else if (e.ColumnIndex == this.uxEntryNameColumn.Index)
                {
                    // Entry Name.
                    e.Value = this.SetEntryNameCell(null, result, ei);
                }
                else if (e.ColumnIndex == this.uxEntryPathColumn.Index)
                {
                    // Entry path
                    e.Value = this.SetEntryPathCell(null, result, ei);
                }
                else if (e.ColumnIndex == this.uxEntryRepositoryColumn.Index)
                {
                    // Entry Repository
                    e.Value = result.ServerName;
                }
            }

        }

        /// <summary>
        /// Supplies the comparable value for one row under one column; value is the Pair itself, as
        /// passed by the comparer created from uxGrid. Unresolved rows fall back to the names
        /// stored in the tracked entry, and resolved rows use the resolver's current path.
        /// </summary>
        private object GetSortValue(object value, DataGridViewColumn column)
        {
            var pair = (Pair<EntryInformation82, EntryResolverResults>)value;

            if (column == uxEntryTypeColumn)
            {
                // A null result sorts under one fixed label, ahead of or after the state names
                // depending on the sort direction.
                if (pair.Second == null)
                {
                    return "EntryUnresolved";
                }
                else if (pair.Second.Result != EntryResolverResult.Found)
                {
                    return pair.Second.Result.ToString();
                }
                else
                {
                    var result = (EntryFoundResolverResult)pair.Second;
                    // Shortcuts also sort by their target: a shortcut to a folder yields
                    // "Shortcut" followed by "Folder". Shortcuts therefore group together, and
                    // then order by target type.
                    if (result.EntryType == Connection.Lfso.LFEntryType.Shortcut)
                    {
                        return "Shortcut" + result.ReferencedType.ToString();
                    }
                    else
                    {
                        return result.EntryType.ToString();
                    }
                }
            }
            else if (column == uxEntryNameColumn)
            {
                if (pair.Second == null || pair.Second.Result != EntryResolverResult.Found)
                {
                    return pair.First.Name;
                }
                else
                {
                    var result = (EntryFoundResolverResult)pair.Second;
                    return EntryInformation82.GetName(result.EntryPath);
                }
            }
            else if (column == uxEntryPathColumn)
            {
                if (pair.Second == null || pair.Second.Result != EntryResolverResult.Found)
                {
                    return pair.First.Path;
                }
                else
                {
                    var result = (EntryFoundResolverResult)pair.Second;
                    return EntryInformation82.GetPath(result.EntryPath);
                }
            }
            else if (column == uxEntryRepositoryColumn)
            {
                // For resolved rows, the repository column sorts by ServerName, the value
                // HandleCellValueNeeded displays. Unresolved rows sort by the stored repository
                // name instead.
                if (pair.Second == null || pair.Second.Result != EntryResolverResult.Found)
                {
                    return pair.First.Repository;
                }
                else
                {
                    var result = (EntryFoundResolverResult)pair.Second;
                    return result.ServerName;
                }
            }

            // Any other column gives every row the same empty value, which leaves their relative
            // order to the comparer.
            return string.Empty;
        }

        /// <summary>
        /// Only the type column has tooltips, one for each state that is not a success. Found and
        /// Querying rows get none.
        /// </summary>
        private void HandleCellTooltipNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < entries.Count)
            {
                Pair<EntryInformation82, EntryResolverResults> p = this.entries[e.RowIndex];
                EntryResolverResults result = p.Second;
                if (e.ColumnIndex == uxEntryTypeColumn.Index)
                {
                    // Entry type.
                    if (result == null || result.Result == EntryResolverResult.UnresolvedNeedsQuery)
                    {
                        e.ToolTipText = TrackingResources.EntryGrid_CouldNotResolveEntry;
                    }
                    else if (result.Result == EntryResolverResult.Error)
                    {
                        // An Error state is expected to arrive as an ErrorResolverResult, and its
                        // exception message is formatted through WER.FormatErrorMessage.
                        ErrorResolverResult errorResult = (ErrorResolverResult)result;
                        e.ToolTipText = WER.FormatErrorMessage(525, errorResult.Error.Message);
                    }
                    else if (result.Result == EntryResolverResult.Deleted)
                    {
                        e.ToolTipText = TrackingResources.EntryGuid_EntryDeleted; 
                    }
                    else if (result.Result == EntryResolverResult.NotFound)
                    {
                        e.ToolTipText = TrackingResources.EntryGrid_EntryNotFound;
                    }
                    else if (result.Result == EntryResolverResult.LoginRequired)
                    {
                        e.ToolTipText = CommonWorkflowStrings.LoginRequired;
                    }
                }

            }
        }

        /// <summary>
        /// Widens the path column so it takes up the control's spare width. For example, columns
        /// totalling 600 pixels in an 800-pixel control leave 200 pixels, less 5 for the scroll
        /// bar, so the path column grows by 195. If the columns are already wider than the control,
        /// nothing changes. resizedOnce is set either way, so later resizes never repeat this.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            //try and make the entry path as large as possible by resizing it to fill up the space of the window,
            //then do that again on every resize event because the grid seems to shrink the last column whenever the window is scaled
            if (!this.resizedOnce)
            {
                int columnTotalWidth = 0;
                foreach (DataGridViewColumn col in this.uxGrid.Columns)
                {
                    columnTotalWidth += col.Width;
                }
                var horizontalScrollWidth = 0;
                if (columnTotalWidth <= Width)
                {
                    horizontalScrollWidth = Width - columnTotalWidth;
                    if (horizontalScrollWidth >= 5)
                    {
                        //attempt to account for the scroll bar
                        horizontalScrollWidth -= 5;
                    }

                    this.uxGrid.Columns[this.uxEntryPathColumn.Name].Width += horizontalScrollWidth;
                }
                this.resizedOnce = true;
            }
            base.OnResize(e);
            // Repaints the whole control after the base class has handled the resize.
            this.Invalidate();
        }

        // Called when the login dialog is closed.
        private void HandleLoginPanelClosing(object sender, System.EventArgs e)
        {
            // Runs when the login panel closes, whether the user confirmed or cancelled. On OK,
            // the profile is cached and validated before any entry is touched. On cancel, the
            // repository is dropped from the missing map and its entries are marked as needing a
            // query. Either way, the next missing repository, if there is one, reopens the panel;
            // otherwise the worker starts.
            KeyValuePair<string, EntryInformation82> nextLogin = new KeyValuePair<string, EntryInformation82>(string.Empty, null);
            // UserState was set to the EntryInformation82 whose repository the prompt is for.
            EntryInformation82 entryInformation82 = (EntryInformation82)this.panel.UserState;
            // Save login information
            Exception exception = null;
            if (this.panel.Result == DialogResult.OK)
            {
                // Build connection profile, add it to the cache and check if it works. If it does: remove it from the list of missing logins and update all entries currently refering to this repository to try again (the background task takes care of that).
                ConnectionProfile cp = new ConnectionProfile(string.Empty, entryInformation82.Server, entryInformation82.Repository, this.panel.User, this.panel.Password);
                cp.ApplicationName = "Obnevio Workflow Designer";
                cp.WindowsAuthentication = this.panel.UseWindowsAuthentication;
                // The profile is cached before validation and removed again below if Validate
                // throws, so a login that fails does not stay in the shared cache.
                EntryGridControl2.loginCache[entryInformation82.Repository] = cp;
                try
                {
                    // Validate runs on the UI thread, so the wait cursor is shown while it blocks.
                    Cursor.Current = Cursors.WaitCursor;
                    // Validate login info.
                    Obnevio.Connection.Lfso.LFConnection.Validate(cp.ToConnectionInfo());
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                Cursor.Current = Cursors.Default;

                if (exception == null)
                {
                    // The removal uses the lowercased key that RefreshView stored, while the
                    // profile cache keeps the repository name as it was entered.
                    this.missingLogins.Remove(this.panel.Repository.ToLowerInvariant());
                    this.panel.Error = null;

                    foreach (Pair<EntryInformation82, EntryResolverResults> pair in this.entries)
                    {
                        // Queue unresolved or bad login entries.
                        string repo = pair.First.Repository;
                        // Entries are matched case-insensitively, so every row in this repository
                        // is requeued. Only LoginRequired and Error rows become Querying; rows
                        // already resolved are left alone.
                        if (string.Equals(repo, this.panel.Repository, StringComparison.OrdinalIgnoreCase))
                        {
                            if (pair.Second.Result == EntryResolverResult.LoginRequired || pair.Second.Result == EntryResolverResult.Error)
                            {
                                pair.Second = new EntryResolverResults(EntryResolverResult.Querying, pair.First.Server);
                            }
                        }
                    }
                }
                else
                {
                    // The repository stays in the missing map, so the search for the next login
                    // below can pick it again and reopen the panel with this error shown.
                    this.panel.Error = exception;
                    EntryGridControl2.loginCache.Remove(entryInformation82.Repository);
                }
                // Update state of login panel.
                this.panel.Result = DialogResult.None;
                this.panel.Visible = false;

                // Look for next missing login.
                foreach (KeyValuePair<string, EntryInformation82> pair in this.missingLogins)
                {
                    // Takes the first remaining pair in the dictionary's enumeration order; the
                    // break makes this a lookup of the first element.
                    nextLogin = pair;
                    break;
                }
            }
            else
            {
                // Remove login from missing list.
                if (this.missingLogins.Remove(this.panel.Repository.ToLowerInvariant()))
                {
                    this.panel.Result = DialogResult.None;
                    this.panel.Visible = false;
                    this.panel.Error = null;
                    foreach (KeyValuePair<string, EntryInformation82> pair in this.missingLogins)
                    {
                        nextLogin = pair;
                        break;
                    }
                }

                // With no login, the repository's LoginRequired and Error rows become
                // UnresolvedNeedsQuery and show the unknown-document icon instead of the login
                // icon. The worker skips them because they are no longer in the Querying state.
                foreach (Pair<EntryInformation82, EntryResolverResults> pair in this.entries)
                {
                    // Invalidate unresolved or resolved entries from this login.
                    string repo = pair.First.Repository;
                    if (string.Equals(repo, this.panel.Repository, StringComparison.OrdinalIgnoreCase))
                    {
                        if (pair.Second.Result == EntryResolverResult.LoginRequired || pair.Second.Result == EntryResolverResult.Error)
                        {
                            pair.Second = new EntryResolverResults(EntryResolverResult.UnresolvedNeedsQuery, pair.First.Server);
                        }
                    }
                }
            }
            // Repaints the rows whose state changed above.
            this.uxGrid.Invalidate();
            // An empty key means no repository is left to prompt for. This is the only point after
            // prompting where the worker is started.
            if (!string.IsNullOrEmpty(nextLogin.Key))
            {
                this.panel.Repository = nextLogin.Value.Repository;
                this.panel.UserState = nextLogin.Value;
                this.panel.Visible = true;
                this.panel.SetDefaultFocus();
                this.panel.BringToFront();
            }
            else
            {
                this.SetupBackgroundResolve();
            }
        }

        /// <summary>
        /// Resolves one entry synchronously; it is called from the worker thread. With a cached
        /// profile, it connects and asks EntryResolver for the entry by id, Guid, repository and
        /// server. Without a profile it reports LoginRequired, as happens when the cache was
        /// cleared after the entry was queued.
        /// </summary>
        private EntryResolverResults UpdateEntry(EntryInformation82 entry)
        {
            EntryResolverResults returnResult = null;
            EntryResolverItem i = new EntryResolverItem(entry.Id, entry.Guid.ToString(), entry.Repository, entry.Server);
            if (EntryGridControl2.loginCache.ContainsKey(entry.Repository))
            {
                ConnectionInfo ci = EntryGridControl2.loginCache[entry.Repository].ToConnectionInfo();
                ci.SetInstanceId("{CD440D0A-C966-4B7B-9743-EAFF788CC900}");
                returnResult = EntryResolver.ResolveEntry(ci, i);
            }
            else
            {
                returnResult = new EntryResolverResults(EntryResolverResult.LoginRequired, entry.Server);
            }
            // Besides being stored for the row's icon and tooltip, a resolver error is reported
            // through BaseProject.ShowErrorMessage with the entry's id and name. That call happens
            // on the worker thread.
            if (returnResult.Result == EntryResolverResult.Error)
            {
                // log to the wer
                ErrorResolverResult errorResult = returnResult as ErrorResolverResult;
                if (errorResult != null)
                {
                    string entryName = EntryInformation82.GetName(entry.FullPath);
                    BaseProject.ShowErrorMessage(Obnevio.Workflow.WER.NewException(315, errorResult.Error, entry.Id, entryName), true);
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Builds the path text for a row and also writes it into the cell when one is passed;
        /// HandleCellValueNeeded passes null and uses only the return value. Found rows show the
        /// repository name plus the resolver's current parent path. NotFound, UnresolvedNeedsQuery
        /// and Error rows use the stored full path, and Deleted rows use the formatted deletion
        /// text. Querying and LoginRequired rows keep the stored Path without the repository
        /// prefix.
        /// </summary>
        private string SetEntryPathCell(DataGridViewTextBoxCell pathCell, EntryResolverResults results, EntryInformation82 entry)
        {
            // Path
            string path = entry.Path;
            switch (results.Result)
            {
                case EntryResolverResult.Deleted:
                    EntryDeletedResolverResult deleteResults = (EntryDeletedResolverResult)results;
                    string path2 = deleteResults.LastPath;
                    // The format receives, in order, the repository, the last parent path, the
                    // deleted label, the user who deleted the entry and a newline, so the
                    // resource's placeholders 0 to 4 must match that order.
                    path = string.Format(Resources.EntryPathCellFormat, entry.Repository, EntryInformation82.GetPath(path2), TrackingResources.EntryDeleted, deleteResults.User, Environment.NewLine);
                    break;
                case EntryResolverResult.Found:
                    string path3 = ((EntryFoundResolverResult)results).EntryPath;
                    path = entry.Repository + EntryInformation82.GetPath(path3);
                    break;
                case EntryResolverResult.NotFound:
                case EntryResolverResult.UnresolvedNeedsQuery:
                case EntryResolverResult.Error:
                    {
                        path = entry.Repository + EntryInformation82.GetPath(entry.FullPath);
                    }
                    break;
                default:
                    break;
            }

            if (pathCell != null)
            {
                pathCell.Value = path;
            }
            return path;
        }

        /// <summary>
        /// Follows the same pattern as SetEntryPathCell, but for the name. It takes the last
        /// segment of the current path when Found, of the last known path when Deleted, and of the
        /// stored full path for NotFound, UnresolvedNeedsQuery and Error. In every other state it
        /// uses the stored Name.
        /// </summary>
        private string SetEntryNameCell(DataGridViewTextBoxCell nameCell, EntryResolverResults results, EntryInformation82 entry)
        {
            // Name
            string name = entry.Name;
            switch (results.Result)
            {
                case EntryResolverResult.Deleted:
                    EntryDeletedResolverResult deleteResults = (EntryDeletedResolverResult)results;
                    string path = deleteResults.LastPath;
                    name = EntryInformation82.GetName(path);
                    break;
                case EntryResolverResult.Found:
                    EntryFoundResolverResult foundResults = results as EntryFoundResolverResult;
                    string path2 = foundResults.EntryPath;
                    name = EntryInformation82.GetName(path2);
                    break;
                case EntryResolverResult.NotFound:
                case EntryResolverResult.UnresolvedNeedsQuery:
                case EntryResolverResult.Error:
                    {
                        name = EntryInformation82.GetName(entry.FullPath);
                    }
                    break;
                default:
                    break;
            }
            if (nameCell != null)
            {
                nameCell.Value = name;
            }
            return name;
        }

        //not called at the moment, no references
        private Image GetEntryImage(EntryInformation82 entry, EntryResolverResults results)
        {
            // Maps a resolution state to a plain Image from uxImageList, with the same cases as
            // GetEntryImage2. A Deleted row of an unlisted entry type falls out of the switch and
            // returns null.
            switch (results.Result)
            {
                case EntryResolverResult.NotFound:
                case EntryResolverResult.UnresolvedNeedsQuery:
                    return this.uxImageList.Images["DocumentUnknown"];
                case EntryResolverResult.Querying:
                    return this.spinnyThing;
                case EntryResolverResult.LoginRequired:
                    return this.uxImageList.Images["LoginRequired"];
                case EntryResolverResult.Deleted:
                {
                    EntryDeletedResolverResult deleteResults = (EntryDeletedResolverResult)results;
                    switch (deleteResults.EntryType)
                    {
                        case Connection.Lfso.LFEntryType.Document:
                            return this.uxImageList.Images["DeletedDocument"];
                        case Connection.Lfso.LFEntryType.Shortcut:
                            return this.uxImageList.Images["DeletedShortcut"];
                        case Connection.Lfso.LFEntryType.Folder:
                            return this.uxImageList.Images["DeletedFolder"];
                    }
                }
                    break;
                case EntryResolverResult.Found:
                {
                    EntryFoundResolverResult foundResults = (EntryFoundResolverResult)results;
                    switch (foundResults.EntryType)
                    {
                        case Connection.Lfso.LFEntryType.Document:
                            return this.uxImageList.Images["Document"];
                        case Connection.Lfso.LFEntryType.Shortcut:
                            if (foundResults.ReferencedType == Connection.Lfso.LFEntryType.Shortcut)
                            {
                                return this.uxImageList.Images["Shortcut"];
                            }
                            else if (foundResults.ReferencedType == Connection.Lfso.LFEntryType.Document)
                            {
                                return this.uxImageList.Images["DocumentShortcut"];
                            }
                            else
                            {
                                return this.uxImageList.Images["FolderShortcut"];
                            }
                        case Connection.Lfso.LFEntryType.Folder:
                            return this.uxImageList.Images["Folder"];
                    }
                }
                    // A Found entry of any type other than shortcut or folder gets the document
                    // image.
                    return this.uxImageList.Images["Document"];
                case EntryResolverResult.Error:
                    return this.uxImageList.Images["Error"];
            }
            return null;
        }

        /// <summary>
        /// Produces the type column's cell value: an AnimatedImageValue naming an image in
        /// uxImageList, or the spinner bitmap for Querying so that row animates. Shortcuts are
        /// split by target type, and any target other than a shortcut or a document shows as a
        /// folder shortcut. Other Found types show as documents, and a Deleted entry of an unlisted
        /// type gives null.
        /// </summary>
        private object GetEntryImage2(EntryInformation82 entry, EntryResolverResults results)
        {
            switch (results.Result)
            {
                case EntryResolverResult.NotFound:
                case EntryResolverResult.UnresolvedNeedsQuery:
                    return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("DocumentUnknown", this.uxImageList);
                case EntryResolverResult.Querying:
                    return this.spinnyThing;
                case EntryResolverResult.LoginRequired:
                    return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("LoginRequired", this.uxImageList);
                case EntryResolverResult.Deleted:
                {
                    EntryDeletedResolverResult deleteResults = (EntryDeletedResolverResult)results;
                    switch (deleteResults.EntryType)
                    {
                        case Connection.Lfso.LFEntryType.Document:
                            return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("DeletedDocument", this.uxImageList);
                        case Connection.Lfso.LFEntryType.Shortcut:
                            return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("DeletedShortcut", this.uxImageList);
                        case Connection.Lfso.LFEntryType.Folder:
                            return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("DeletedFolder", this.uxImageList);
                    }
                }
                    break;
                case EntryResolverResult.Found:
                {
                    EntryFoundResolverResult foundResults = (EntryFoundResolverResult)results;
                    switch (foundResults.EntryType)
                    {
                        case Connection.Lfso.LFEntryType.Shortcut:
                            if (foundResults.ReferencedType == Connection.Lfso.LFEntryType.Shortcut)
                            {
                                return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("Shortcut", this.uxImageList);
                            }
                            else if (foundResults.ReferencedType == Connection.Lfso.LFEntryType.Document)
                            {
                                return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("DocumentShortcut", this.uxImageList);
                            }
                            else
                            {
                                return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("FolderShortcut", this.uxImageList);
                            }
                        case Connection.Lfso.LFEntryType.Folder:
                            return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("Folder", this.uxImageList);
                    }
                }
                    return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("Document", this.uxImageList);
                case EntryResolverResult.Error:
                    return new Obnevio.UI.Controls.DataGridView.AnimatedImageValue("Error", this.uxImageList);
            }
            return null;
        }

        //not called at the moment, no references
        /// <summary>
        /// Sets the entry image based on the value of the results.
        /// </summary>
        /// <param name="cell">The cell to set the entry image in</param>
        /// <param name="results">The results of attempting to resolve the entry</param>
        private void SetEntryImageCell(DataGridViewImageCell cell, EntryResolverResults results)
        {
            // Builds 32x32 bitmaps straight from the icon resources instead of from uxImageList.
            // Each Icon is disposed once it has been copied into a bitmap, and the cell keeps the
            // bitmap.
            Size size = new Size(32, 32);
            // Any state without a case here, such as Querying or LoginRequired, leaves the cell's
            // image and tooltip unchanged.
            switch (results.Result)
            {
                case EntryResolverResult.UnresolvedNeedsQuery:
                case EntryResolverResult.NotFound:
                    using (Icon i = new Icon(TrackingResources.docUnknown, size))
                    {
                        cell.Value = i.ToBitmap();
                    }
                    if (results.Result == EntryResolverResult.UnresolvedNeedsQuery)
                    {
                        cell.ToolTipText = TrackingResources.EntryGrid_CouldNotResolveEntry;
                    }
                    else
                    {
                        cell.ToolTipText = TrackingResources.EntryGrid_EntryNotFound;
                    }
                    break;
                case EntryResolverResult.Deleted:
                    EntryDeletedResolverResult deleteResults = (EntryDeletedResolverResult)results;
                    SetDeletedImageToCell(cell, deleteResults);
                    cell.ToolTipText = TrackingResources.EntryGuid_EntryDeleted;
                    break;
                case EntryResolverResult.Found:
                    EntryFoundResolverResult foundResults = (EntryFoundResolverResult)results;
                    switch (foundResults.EntryType)
                    {
                        case Connection.Lfso.LFEntryType.Document:
                        // default shares the Document branch, so any unlisted Found type gets the
                        // document icon.
                        default:
                            using (Icon i = new Icon(TrackingResources.Document, size))
                            {
                                cell.Value = i.ToBitmap();
                            }
                            break;
                        case Connection.Lfso.LFEntryType.Shortcut:
                            if (foundResults.ReferencedType == Connection.Lfso.LFEntryType.Shortcut)
                            {
                                using (Icon i = new Icon(TrackingResources.shortcut, size))
                                {
                                    cell.Value = i.ToBitmap();
                                }
                            }
                            else if (foundResults.ReferencedType == Connection.Lfso.LFEntryType.Document)
                            {
                                using (Icon i = new Icon(TrackingResources.docShortcut, size))
                                {
                                    cell.Value = i.ToBitmap();
                                }
                            }
                            else
                            {
                                using (Icon i = new Icon(TrackingResources.folderShortcut, size))
                                {
                                    cell.Value = i.ToBitmap();
                                }
                            }
                            break;
                        case Connection.Lfso.LFEntryType.Folder:
                            using (Icon i = new Icon(TrackingResources.Folder, size))
                            {
                                cell.Value = i.ToBitmap();
                            }
                            break;
                    }
                    break;
                case EntryResolverResult.Error:
                    {
                        ErrorResolverResult errorResults = (ErrorResolverResult)results;
                        using (Icon i = new Icon(TrackingResources.Error, size))
                        {
                            cell.Value = i.ToBitmap();
                        }
                        // A missing exception leaves the tooltip as it was.
                        if (errorResults.Error != null)
                        {
                            cell.ToolTipText = WER.FormatErrorMessage(525, errorResults.Error.Message);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the deleted variant of the document, shortcut or folder icon. Any other entry type
        /// leaves the cell untouched.
        /// </summary>
        private void SetDeletedImageToCell(DataGridViewImageCell cell, EntryDeletedResolverResult deleteResult)
        {
            Size size = new Size(32, 32);
            switch (deleteResult.EntryType)
            {
                case Connection.Lfso.LFEntryType.Document:
                    using (Icon i = new Icon(TrackingResources.deletedDoc, size))
                    {
                        cell.Value = i.ToBitmap();
                    }
                    break;
                case Connection.Lfso.LFEntryType.Shortcut:
                    using (Icon i = new Icon(TrackingResources.deletedShortcut, size))
                    {
                        cell.Value = i.ToBitmap();
                    }
                    break;
                case Connection.Lfso.LFEntryType.Folder:
                    using (Icon i = new Icon(TrackingResources.deletedFolder, size))
                    {
                        cell.Value = i.ToBitmap();
                    }
                    break;
            }
        }

        // Context menu opening item (opens the entry using the client).
        private void HandleOpenClicked(object sender, System.EventArgs e)
        {
            // Records which UI path opened the entry. The double-click handler records the same
            // command with a different source.
            CommandTracker.RecordCommand("InstanceDetails.EntryGrid.Open", "ContextMenu", null);
            this.OpenSelected();
        }

        /// <summary>
        /// Opens the selected entry in the client by writing a small .lfe XML file that names the
        /// repository and the entry id, then handing that file to the shell. Nothing is written or
        /// launched unless the .lfe extension is registered and a row is selected. The file path is
        /// remembered for CleanupTempFiles.
        /// </summary>
        private void OpenSelected()
        {
            // GetTempFileName creates an empty file with a unique name. Only the name is reused,
            // with its extension changed to .lfe, so the empty original is deleted.
            string path = System.IO.Path.GetTempFileName();
            FileInfo fileInfo = new FileInfo(System.IO.Path.ChangeExtension(path, ".lfe"));
            //try to delete the original tempfile which we'll get a weird "Could not find a part of the path" if we don't delete it
            try
            {
                File.Delete(path);
            }
            catch
            {
                //ignore
            }

            // Try to find a runtime.
            if (this.IsClientInstalled() && this.uxGrid.SelectedRows.Count > 0)
            {
                // Build LFE file.
                EntryInformation82 entryInformation82 = this.entries[this.uxGrid.SelectedRows[0].Index].First;
                if (entryInformation82 != null)
                {
                    System.Xml.XmlWriterSettings xmlSettings = new System.Xml.XmlWriterSettings();
                    xmlSettings.Encoding = System.Text.Encoding.UTF8;
                    xmlSettings.Indent = true;
                    // With CheckCharacters off, a repository name holding characters that are not
                    // valid in XML is written as it is instead of throwing.
                    xmlSettings.CheckCharacters = false;
                    using (System.IO.Stream stream = fileInfo.OpenWrite())
                    using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, xmlSettings))
                    {
                        // Writes an obnevio root element holding a repository element with a name
                        // attribute, which in turn holds an entry element with an id attribute.
                        writer.WriteStartDocument();
                        writer.WriteStartElement("obnevio");
                        writer.WriteStartElement("repository");
                        writer.WriteAttributeString("name", entryInformation82.Repository);
                        writer.WriteStartElement("entry");
                        Obnevio.Serialization.XmlUtility.WriteAttributeString(writer, "id", entryInformation82.Id);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }
                    // Try launching the client.
                    using (Process process = Process.Start(fileInfo.FullName))
                    {
                        // Keep track of temporary files. When the client reuses a running process, no process is returned, so a negative key is used.
                        int processId = process != null ? process.Id : -(this.tempfiles.Count + 1);
                        // For example, with two files already tracked and no process returned, the
                        // key is -3. Negative keys cannot clash with the ids of real processes.
                        this.tempfiles[processId] = fileInfo.FullName;
                    }
                }
            }
        }

        /// <summary>
        /// Tries to delete every tracked .lfe file, working on a copy of tempfiles. A file that
        /// cannot be deleted, such as one the client still has open, is skipped silently. Dispose
        /// calls this method.
        /// </summary>
        private void CleanupTempFiles()
        {
            List<KeyValuePair<int, string>> tempFileList = new List<KeyValuePair<int, string>>(this.tempfiles);
            for (int i = 0; i < tempFileList.Count; i++)
            {
                try
                {
                    // Try deleting the temporary file.
                    File.Delete(tempFileList[i].Value);
                    // Removing the deleted item and stepping i back keeps the loop on the item
                    // that has moved into this index.
                    tempFileList.Remove(tempFileList[i]);
                    i--;
                }
                catch
                {
                    // Ignore errors (most likely file is still in use).
                }
            }
        }

        /// <summary>
        /// Treats an .lfe key under HKEY_CLASSES_ROOT as the sign that a client can open the file.
        /// The key is only opened and closed; its contents are not read.
        /// </summary>
        private bool IsClientInstalled()
        {
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(".lfe");
            bool isClientInstalled = (key != null);
            if (key != null)
            {
                key.Close();
            }
            return isClientInstalled;
        }

        // Context menu opening event (setup item states).
        private void HandleContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Setup open item.
            this.uxOpenItem.Enabled = this.uxGrid.SelectedRows.Count > 0 && this.IsClientInstalled();
            // The activity-log item is always hidden in this grid.
            this.uxViewActivityLogItem.Visible = false;

            // Copy and copy-path need a selected row, but unlike Open they do not need the client.
            bool hasSelection = (this.uxGrid.SelectedRows.Count > 0);
            this.uxCopyItem.Enabled = hasSelection;
            this.uxCopyPathItem.Enabled = hasSelection;
        }

        // Double click event (opens the entry using the client).
        private void HandleDoubleClick(object sender, MouseEventArgs e)
        {
            // Opens only when a row is selected; OpenSelected checks the selection again, along
            // with the client check.
            CommandTracker.RecordCommand("InstanceDetails.EntryGrid.Open", "DoubleClick", null);
            if (this.uxGrid.SelectedRows.Count > 0)
            {
                this.OpenSelected();
            }
        }

        private void HandleChangeLoginClicked(object sender, System.EventArgs e)
        {
            CommandTracker.RecordCommand("InstanceDetails.EntryGrid.ChangeLogin", "ContextMenu", null);
            // With no row selected, GetSelectedEntry returns null, which clears the cached login
            // of every repository, not just one. RefreshView then prompts again for each
            // repository affected.
            EntryGridControl2.RefreshLoginCache(this.GetSelectedEntry());
            this.RefreshView();
        }

        private void HandleCopyItemClicked(object sender, System.EventArgs e)
        {
            CommandTracker.RecordCommand("InstanceDetails.EntryGrid.Copy", "ContextMenu", null);
            // GetClipboardContent returns null when nothing is selected. Setting the clipboard can
            // throw when another process holds it, and that error is shown instead of being passed
            // up.
            DataObject content = this.uxGrid.GetClipboardContent();
            try
            {
                if (content != null)
                {
                    Clipboard.SetDataObject(content);
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex);
            }
        }
        
        private void HandleCopyPathItemClicked(object sender, System.EventArgs e)
        {
            CommandTracker.RecordCommand("InstanceDetails.EntryGrid.CopyPath", "ContextMenu", null);
            if (this.uxGrid.SelectedRows.Count > 0)
            {
                try
                {
                    // In virtual mode, reading this cell's Value raises CellValueNeeded, so the
                    // text copied is the one SetEntryPathCell builds.
                    DataObject dataObject = new DataObject(this.uxGrid.SelectedRows[0].Cells[uxEntryPathColumn.Name].Value);
                   
                    if (dataObject != null)
                    {
                        Clipboard.SetDataObject(dataObject);
                    }
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex);
                }
            }
        }

        private void HandleCurrentCellChanged(object sender, EventArgs e)
        {
            // A full refresh on each change of the current cell repaints every row, not only the
            // old and new selection.
            this.uxGrid.Refresh();
        }

        private void HandleShowPanelError(object sender, System.EventArgs e)
        {
            // Shows the panel's stored error, such as a failed Validate from
            // HandleLoginPanelClosing, in a dialog owned by this control.
            if (this.panel != null && this.panel.Error != null)
            {
                ShortErrorDialog.ShowDialog(panel.Error, this);
            }
        }

        /// <summary>
        /// Returns the tracked entry of the first selected row. Returns null when nothing is
        /// selected or when the row index lies outside entries.
        /// </summary>
        internal EntryInformation82 GetSelectedEntry()
        {
            if (this.uxGrid.SelectedRows.Count > 0)
            {
                int selectedIndex = this.uxGrid.SelectedRows[0].Index;
                if (selectedIndex >= 0 && selectedIndex < this.entries.Count)
                {
                    Pair<EntryInformation82, EntryResolverResults> pair = this.entries[selectedIndex];
                    return pair.First;
                }
            }
            return null;
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CommandTracker.RecordCommand("InstanceDetails.EntryGrid.Refresh", "ContextMenu", null);
            this.RefreshView();
        }

        // Called when the view is to be updated, cancel any current background thread so it doesn't overwrite the new data with old data.
        private void CancelBackgroundResolve()
        {
            // Signals the worker and waits up to 5000 ms for it to report that it has stopped. The
            // worker checks the signal only between entries, so a resolve already in progress
            // finishes first; if the wait times out, the caller carries on anyway. After Dispose
            // the fields are null and both steps are skipped.
            try {
                if (this.cancelEvent != null)
                {
                    this.cancelEvent.Set();
                }
                if (this.backgroundThreadRunning != null)
                {
                    this.backgroundThreadRunning.Wait(5000);
                }
            }
            catch
            {
                // ignore it
            }
        }

        private void SetupBackgroundResolve()
        {
            // The worker gets its own list, so rebuilding or sorting entries cannot change the
            // list it iterates. The Pair objects inside are shared, and they receive the worker's
            // results.
            List<Pair<EntryInformation82, EntryResolverResults>> entryList = new List<Pair<EntryInformation82, EntryResolverResults>>(this.entries);
            // The reset must come before queuing; otherwise the new worker would see the previous
            // cancellation and stop at once.
            this.cancelEvent.Reset();
            ThreadPool.QueueUserWorkItem(this.UpdateItems, entryList);
        }

        /// <summary>
        /// Worker body that runs on a thread-pool thread. It walks the snapshot in order and
        /// resolves only pairs still in the Querying state. It stores each result on the shared
        /// pair and posts InvalidateRow to the UI thread through BeginInvoke so the grid repaints
        /// that row.
        /// </summary>
        private void UpdateItems(object state)
        {
            try
            {
                BaseProject.SetThreadCulture();  // OnIdle() set the culture on the main thread, but we need to do it here too since we are running on a non-main thread.
                // The events are read into locals a single time, so the loop keeps using the same
                // instances even if Dispose sets the fields to null.
                ManualResetEventSlim bg = this.backgroundThreadRunning;
                ManualResetEventSlim c = this.cancelEvent;
                // Clearing the running flag tells CancelBackgroundResolve to wait for this run.
                bg.Reset();
                List<Pair<EntryInformation82, EntryResolverResults>> entryList = (List<Pair<EntryInformation82, EntryResolverResults>>)state;
                // Process entries.
                for (int i = 0; i < entryList.Count && !c.IsSet; i++)
                {
                    Pair<EntryInformation82, EntryResolverResults> pair = entryList[i];
                    // Pairs in any other state are left as they are, so a restarted worker does
                    // not resolve rows a second time.
                    if (pair.Second.Result == EntryResolverResult.Querying)
                    {
                        // Row index i matches the grid row only because the snapshot keeps the
                        // order entries had when it was queued; every reorder cancels this worker
                        // first.
                        pair.Second = this.UpdateEntry(pair.First);
                        // Invalidate grid.
                        this.uxGrid.BeginInvoke(new Action<int>(this.uxGrid.InvalidateRow), i);
                    }
                }
            }
            catch
            {
                // ignore it
            }

            // Signalling completion in a separate try means that even a run which failed releases
            // a waiting CancelBackgroundResolve. The catch covers the field being null or disposed
            // after Dispose.
            try
            {
                this.backgroundThreadRunning.Set();
            }
            catch
            {
                // ignore it
            }
        }

        #region Disposing Stuff
        /// <summary>
        /// Temp files are deleted only when disposing with a designer container; the two events are
        /// released in every case. The cancel event is set before it is disposed, so a running
        /// worker stops at its next check. Any exception this causes in the worker is swallowed by
        /// the worker's own catch blocks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            
            
           
            if (disposing && (components != null))
            {
                components.Dispose();
                CleanupTempFiles();
            }
            if (this.backgroundThreadRunning != null)
            {
                this.backgroundThreadRunning.Dispose();
                this.backgroundThreadRunning = null;
            }
            if(this.cancelEvent != null)
            {
                this.cancelEvent.Set();
                this.cancelEvent.Dispose();
                this.cancelEvent = null;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntryGridControl2));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.uxGrid = new Obnevio.UI.DataGridViewEx();
            this.uxContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxOpenItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxViewActivityLogItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxChangeLoginItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.uxCopyItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxCopyPathItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxNoEntriesLabel = new System.Windows.Forms.Label();
            this.uxImageList = new System.Windows.Forms.ImageList(this.components);
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxEntryTypeColumn = new Obnevio.UI.Controls.DataGridView.DataGridViewAnimatedGifColumn();
            this.uxEntryNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxEntryPathColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxEntryRepositoryColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.uxGrid)).BeginInit();
            this.uxContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxGrid
            // 
            this.uxGrid.AllowUserToAddRows = false;
            this.uxGrid.AllowUserToDeleteRows = false;
            this.uxGrid.AllowUserToResizeRows = false;
            this.uxGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.uxGrid.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.uxGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxEntryTypeColumn,
            this.uxEntryNameColumn,
            this.uxEntryPathColumn,
            this.uxEntryRepositoryColumn});
            this.uxGrid.ContextMenuStrip = this.uxContextMenu;
            this.uxGrid.CustomSecondarySortColumn = null;
            this.uxGrid.CustomSecondarySortDescending = true;
            this.uxGrid.CustomSortColumn = null;
            this.uxGrid.CustomSortDescending = true;
            this.uxGrid.DefaultCustomSortOrder = System.Windows.Forms.SortOrder.Descending;
            resources.ApplyResources(this.uxGrid, "uxGrid");
            this.uxGrid.MultiSelect = false;
            this.uxGrid.Name = "uxGrid";
            this.uxGrid.ReadOnly = true;
            this.uxGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.uxGrid.RowHeadersVisible = false;
            this.uxGrid.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.uxGrid.RowTemplate.DefaultCellStyle.Padding = new System.Windows.Forms.Padding(0, 6, 0, 6);
            this.uxGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.uxGrid.RowTemplate.Height = 75;
            this.uxGrid.RowTemplate.ReadOnly = true;
            this.uxGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.uxGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxGrid.StandardTab = true;
            this.uxGrid.VirtualMode = true;
            this.uxGrid.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.HandleCellTooltipNeeded);
            this.uxGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.HandleCellValueNeeded);
            this.uxGrid.CurrentCellChanged += new System.EventHandler(this.HandleCurrentCellChanged);
            this.uxGrid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.HandleDoubleClick);
            // 
            // uxContextMenu
            // 
            this.uxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxOpenItem,
            this.uxViewActivityLogItem,
            this.toolStripSeparator1,
            this.uxChangeLoginItem,
            this.toolStripSeparator2,
            this.refreshToolStripMenuItem,
            this.toolStripSeparator3,
            this.uxCopyItem,
            this.uxCopyPathItem});
            this.uxContextMenu.Name = "uxContextMenu";
            resources.ApplyResources(this.uxContextMenu, "uxContextMenu");
            this.uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.HandleContextMenuOpening);
            // 
            // uxOpenItem
            // 
            this.uxOpenItem.Name = "uxOpenItem";
            resources.ApplyResources(this.uxOpenItem, "uxOpenItem");
            this.uxOpenItem.Click += new System.EventHandler(this.HandleOpenClicked);
            // 
            // uxViewActivityLogItem
            // 
            this.uxViewActivityLogItem.Name = "uxViewActivityLogItem";
            resources.ApplyResources(this.uxViewActivityLogItem, "uxViewActivityLogItem");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // uxChangeLoginItem
            // 
            this.uxChangeLoginItem.Name = "uxChangeLoginItem";
            resources.ApplyResources(this.uxChangeLoginItem, "uxChangeLoginItem");
            this.uxChangeLoginItem.Click += new System.EventHandler(this.HandleChangeLoginClicked);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // uxCopyItem
            // 
            this.uxCopyItem.Name = "uxCopyItem";
            resources.ApplyResources(this.uxCopyItem, "uxCopyItem");
            this.uxCopyItem.Click += new System.EventHandler(this.HandleCopyItemClicked);
            // 
            // uxCopyPathItem
            // 
            this.uxCopyPathItem.Name = "uxCopyPathItem";
            resources.ApplyResources(this.uxCopyPathItem, "uxCopyPathItem");
            this.uxCopyPathItem.Click += new System.EventHandler(this.HandleCopyPathItemClicked);
            // 
            // uxNoEntriesLabel
            // 
            resources.ApplyResources(this.uxNoEntriesLabel, "uxNoEntriesLabel");
            this.uxNoEntriesLabel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.uxNoEntriesLabel.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.uxNoEntriesLabel.Name = "uxNoEntriesLabel";
            // 
            // uxImageList
            // 
            this.uxImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.uxImageList, "uxImageList");
            this.uxImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // uxEntryTypeColumn
            // 
            this.uxEntryTypeColumn.CalculateFrameInfoOnTheFly = true;
            resources.ApplyResources(this.uxEntryTypeColumn, "uxEntryTypeColumn");
            this.uxEntryTypeColumn.Name = "uxEntryTypeColumn";
            this.uxEntryTypeColumn.ReadOnly = true;
            this.uxEntryTypeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // uxEntryNameColumn
            // 
            resources.ApplyResources(this.uxEntryNameColumn, "uxEntryNameColumn");
            this.uxEntryNameColumn.Name = "uxEntryNameColumn";
            this.uxEntryNameColumn.ReadOnly = true;
            // 
            // uxEntryPathColumn
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.uxEntryPathColumn.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.uxEntryPathColumn, "uxEntryPathColumn");
            this.uxEntryPathColumn.Name = "uxEntryPathColumn";
            this.uxEntryPathColumn.ReadOnly = true;
            // 
            // uxEntryRepositoryColumn
            // 
            resources.ApplyResources(this.uxEntryRepositoryColumn, "uxEntryRepositoryColumn");
            this.uxEntryRepositoryColumn.Name = "uxEntryRepositoryColumn";
            this.uxEntryRepositoryColumn.ReadOnly = true;
            // 
            // EntryGridControl2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxNoEntriesLabel);
            this.Controls.Add(this.uxGrid);
            this.Name = "EntryGridControl2";
            ((System.ComponentModel.ISupportInitialize)(this.uxGrid)).EndInit();
            this.uxContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Virtual-mode grid: its rows hold no data, and every cell value comes from
        /// HandleCellValueNeeded.
        /// </summary>
        private Obnevio.UI.DataGridViewEx uxGrid;
        private System.Windows.Forms.ContextMenuStrip uxContextMenu;
        private System.Windows.Forms.ToolStripMenuItem uxOpenItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem uxChangeLoginItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uxViewActivityLogItem;
        private System.Windows.Forms.ToolStripMenuItem uxCopyItem;
        private System.Windows.Forms.ToolStripMenuItem uxCopyPathItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.Label uxNoEntriesLabel;
        private System.Windows.Forms.ImageList uxImageList;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        /// <summary>
        /// Animated column for the type icon. It plays the spinner frames set in the constructor
        /// for rows in the Querying state.
        /// </summary>
        private Obnevio.UI.Controls.DataGridView.DataGridViewAnimatedGifColumn uxEntryTypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxEntryNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxEntryPathColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxEntryRepositoryColumn;
    }
}
