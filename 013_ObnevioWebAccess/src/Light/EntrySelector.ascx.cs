using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Light
{
    public class EntrySelector : System.Web.UI.UserControl
    {
        #region attributes

        int NUM_RECENT_ITEMS = 11;
        LFDatabase m_db = null;

        protected RadioButton ListedEntriesButton;
        protected HtmlSelect EntriesList;
        protected RadioButton PathButton;
        protected HtmlInputText PathInput;
        protected RadioButton IDButton;
        protected HtmlInputText IDInput;

        #endregion

        #region control stuffs

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ListedEntriesButton.Text = StringTable.GetString("BOOKMARKED_RECENT_ENTRIES") + ":";
            PathButton.Text = StringTable.GetString("PATH_PROMPT");
            PathInput.Attributes["title"] = StringTable.GetString("SPECIFY_BY_PATH");
            IDInput.Attributes["title"] = StringTable.GetString("SPECIFY_BY_ID");
            IDButton.Text = StringTable.GetString("ID") + ":";
        }

        /// <summary>
        /// Runs from the Database setter, so m_db is never null here. Set ShowOnlyDocs,
        /// ShowOnlyFolders and CurrentPath before Database, because this method reads them.
        /// </summary>
        private void Initialize()
        {
            // Check the user's feature rights to see if "navigate by ID" is allowed
            bool navById = m_db.CurrentConnection.HasFeatureRight(LFSO91Lib.Feature_Right.FRNavigateByID);

            // Show or hide the navById UI appropriately
            IDButton.Visible = navById;
            // Disabled as well as hidden, so the ID option cannot be used when the right is
            // missing.
            IDButton.Enabled = navById;
            IDInput.Visible = navById;

            // We want to trim this code as much as possible, since it is run every time the user goes to another entry
            if (EntriesList.Items.Count == 0)
            {
                EntriesList.Items.Clear();

                ConnectionManager conn = ConnectionManager.GetConnectionManager(Session);
                Obnevio.WebAccess.Common.UserSettings.UserSettings userSettings = conn.GetUserSettings(Database);

                // Get the database name and connection information for showing only recently browsed items from the current database
                string currentDbName = m_db.Name;

                // Get max number of items in memory
                string memorySizeString = userSettings["[WEBACCESSMEMORY]MemorySize"];
                int memorySize = 0;
                if (!string.IsNullOrEmpty(memorySizeString))
                {
                    int.TryParse(memorySizeString, out memorySize);
                }

                // A missing, unparsable, zero or negative setting falls back to 15 slots. TryParse
                // leaves 0 on failure, which lands here.
                if (memorySize <= 0)
                {
                    memorySize = 15;
                }

                // Option 1: Listed Entries
                // Add the first item, which is the default 'Select a Folder' text
                string defaultSelectText = StringTable.GetString("SELECT_ENTRY_PROMPT");
                // When both filters are set, ShowOnlyDocs picks the prompt text. The list then
                // holds only the prompt and is disabled below.
                if (ShowOnlyDocs) defaultSelectText = StringTable.GetString("SELECT_DOC_PROMPT");
                else if (ShowOnlyFolders) defaultSelectText = StringTable.GetString("SELECT_FOLDER_PROMPT");
                // The prompt and every section header carry an empty value. SelectedEntry returns
                // null for an empty value, so picking one of them selects nothing.
                EntriesList.Items.Add(new ListItem(defaultSelectText, ""));

                #region Memory Folders

                // Add the "Memory:" folders entries
                if (!ShowOnlyDocs)
                {
                    List<string> memFolders = new List<string>();
                    // Slots are numbered from 1. With memorySize 15, keys MemFolder1 through
                    // MemFolder15 are read. Memory items are not filtered by database.
                    for (int i = 1; i <= memorySize; i++)
                    {
                        string restoreFolder = userSettings["[WEBACCESSMEMORY]MemFolder" + i];
                        // The current path is left out. The comparison is case-sensitive.
                        if (!string.IsNullOrEmpty(restoreFolder) && (restoreFolder != CurrentPath)) memFolders.Add(restoreFolder);
                    }

                    // A header is added only when its section has items, so any entry past the
                    // prompt means at least one real path.
                    if (memFolders.Count > 0)
                    {
                        EntriesList.Items.Add(new ListItem(StringTable.GetString("BOOKMARKED_FOLDERS_SECTION_HEADER"), ""));

                        foreach (string path in memFolders)
                        {
                            // The path is both text and value, and it is what SelectedEntry
                            // resolves.
                            EntriesList.Items.Add(new ListItem(path));
                        }
                    }
                }

                #endregion

                #region Memory Docs

                // Add the "Memory:" docs entries
                if (!ShowOnlyFolders)
                {
                    List<string> memDocs = new List<string>();
                    for (int i = 1; i <= memorySize; i++)
                    {
                        string restoreDoc = userSettings["[WEBACCESSMEMORY]MemDocument" + i];
                        if (!string.IsNullOrEmpty(restoreDoc) && (restoreDoc != CurrentPath)) memDocs.Add(restoreDoc);
                    }

                    if (memDocs.Count > 0)
                    {
                        EntriesList.Items.Add(new ListItem(StringTable.GetString("BOOKMARKED_DOCS_SECTION_HEADER"), ""));

                        foreach (string path in memDocs)
                        {
                            EntriesList.Items.Add(new ListItem(path));
                        }
                    }
                }

                #endregion

                #region Recent Folders
                //now add the recents
                if (!ShowOnlyDocs)
                {
                    // Add the "Recent:" folders entries
                    List<string> recentFolders = new List<string>();
                    // Reads RecentFolder1 through RecentFolder11. Only paths starting with the
                    // current database name, ignoring case, are kept.
                    for (int i = 1; i <= NUM_RECENT_ITEMS; i++)
                    {
                        string recentFolder = userSettings["[RECENTITEMS]RecentFolder" + i];
                        if (!string.IsNullOrEmpty(recentFolder)
                            && recentFolder.StartsWith(currentDbName, StringComparison.CurrentCultureIgnoreCase)
                            && (recentFolder != CurrentPath))
                        {
                            recentFolders.Add(recentFolder);
                        }
                    }

                    if (recentFolders.Count > 0)
                    {
                        EntriesList.Items.Add(new ListItem(StringTable.GetString("RECENT_FOLDERS_SECTION_HEADER"), ""));

                        foreach (string path in recentFolders)
                        {
                            EntriesList.Items.Add(new ListItem(path));
                        }
                    }
                }
                #endregion

                #region Recent Docs

                if (!ShowOnlyFolders)
                {
                    // Add the "Recent:" docs entries
                    List<string> recentDocs = new List<string>();
                    for (int i = 1; i <= NUM_RECENT_ITEMS; i++)
                    {
                        string recentDoc = userSettings["[RECENTITEMS]RecentDocument" + i];
                        if (!string.IsNullOrEmpty(recentDoc)
                            && recentDoc.StartsWith(currentDbName, StringComparison.CurrentCultureIgnoreCase)
                            && (recentDoc != CurrentPath))
                        {
                            recentDocs.Add(recentDoc);
                        }
                    }

                    if (recentDocs.Count > 0)
                    {
                        EntriesList.Items.Add(new ListItem(StringTable.GetString("RECENT_DOCS_SECTION_HEADER"), ""));

                        foreach (string path in recentDocs)
                        {
                            EntriesList.Items.Add(new ListItem(path));
                        }
                    }
                }

                #endregion

                // If there's only the 'Select a Folder' item, disable the EntriesList, and force path selection option
                if (EntriesList.Items.Count <= 1)
                {
                    EntriesList.Disabled = true;
                    ListedEntriesButton.Enabled = false;
                    PathButton.Checked = true;
                }
            }
        }

        #endregion

        #region events

        #region public properties
        /// <summary>
        /// Sets/Gets the database that the connection is using.
        /// This IS required.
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
                Initialize();
            }
        }

        /// <summary>
        /// Gets the entry according to the params given by the user from the browser.
        /// Returns null if the user input was invalid.
        /// </summary>
        public ILFEntry SelectedEntry
        {
            get
            {
                // The list option wins over the path option, and both win over ID.
                if (ListedEntriesButton.Checked || PathButton.Checked)
                {
                    string pathInput = string.Empty;
                    // using recent/memory entries
                    if (ListedEntriesButton.Checked)
                    {
                        // prompt and section headers carry an empty value
                        if (string.IsNullOrEmpty(EntriesList.Value))
                            return null;

                        pathInput = EntriesList.Value;
                    }
                    // navigating by path
                    else if (PathButton.Checked)
                    {
                        // can't blank entry path
                        if (PathInput.Value.Length == 0)
                            return null;

                        pathInput = PathInput.Value;
                    }

                    // remove [dbName]\ from element path if was given for getbypath, 
                    // which does not know what to do with [db name]\
                    string dbName = m_db.Name;
                    // Example: with database "Main", input "main\Docs\A" becomes "Docs\A". Input
                    // "MAIN" becomes "Main". Input "MainX\A" is left unchanged because the
                    // character after the name is not a backslash.
                    if (pathInput.ToUpper().StartsWith(dbName.ToUpper()))
                    {
                        if (pathInput.Length == dbName.Length)
                        {
                            // Entry path given is [db path] only, so use just the database
                            pathInput = dbName;
                        }
                        else if (pathInput[dbName.Length] == '\\')
                        {
                            // Skips the name plus the backslash, so "Main\Docs" with 4 characters
                            // of name yields the substring from index 5.
                            pathInput = pathInput.Substring(dbName.Length + 1);
                        }
                    }

                    return (ILFEntry)m_db.GetEntryByPath(pathInput);
                }
                else if (IDButton.Checked && IDInput.Value.Length != 0)
                {
                    int entryNum = -1;
                    // Non-numeric input falls through to null. Zero and negative numbers are
                    // passed on as they are.
                    if (Int32.TryParse(IDInput.Value, out entryNum))
                    {
                        return (ILFEntry)m_db.GetEntryByID(entryNum);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the CurrentPath to support in preventing recent folders from listing the same path as current.
        /// </summary>
        public string CurrentPath
        {
            get
            {
                // Returns "" when unset, so the comparisons in Initialize never see null.
                if (ViewState["CurrentPath"] != null)
                    return (string)ViewState["CurrentPath"];
                else
                    return "";
            }
            set
            {
                ViewState["CurrentPath"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ShowOnlyFolders property. Filters out all documents from the entry selection list.
        /// </summary>
        public bool ShowOnlyFolders
        {
            get
            {
                // Defaults to false when the value was never set.
                return ViewState["ShowOnlyFolders"] != null && (bool)ViewState["ShowOnlyFolders"];
            }
            set
            {
                ViewState["ShowOnlyFolders"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ShowOnlyDocs property.  Filters out all folders from the entry selection list.
        /// </summary>
        public bool ShowOnlyDocs
        {
            get
            {
                return ViewState["ShowOnlyDocs"] != null && (bool)ViewState["ShowOnlyDocs"];
            }
            set
            {
                ViewState["ShowOnlyDocs"] = value;
            }
        }


        #endregion
        #endregion
    }
}
