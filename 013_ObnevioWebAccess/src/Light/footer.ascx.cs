/*
 * Builds the footer of each page: login info, quick find, a location box, saved searches, a
 * quick-entry list of bookmarked and recent items, and a language picker. OnLoad takes the
 * repository from the "db" query parameter or falls back to the default repository. It hides the
 * search features when the user lacks the query right and fills the lists only on the first
 * request. The button handlers redirect to SearchResults, DocumentView or FolderListing with that
 * repository name. Problems are passed to subscribers through OnHasError instead of being thrown
 * to the page, and the language handler stores the choice in Session and re-runs the current URL.
 */
using System;
using System.Threading;
using System.Globalization;
using System.Web;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using LFSO91Lib;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Search;

namespace Obnevio.WebAccess.Light
{
    public class Footer : System.Web.UI.UserControl
    {
        protected HtmlGenericControl ApplicationLinks;
        protected HtmlGenericControl FindSection;
        protected HtmlInputText FindInput;
        protected Button FindButton;
        protected HtmlInputText LocationInput;
        protected Button LocationButton;
        protected HtmlGenericControl SavedSearchSection;
        protected HtmlSelect SavedSearchList;
        protected Button RunSavedSearchButton;
        protected HtmlSelect QuickEntriesList;
        protected Button OpenQuickEntryButton;
        protected HtmlGenericControl SearchLinkSpan;
        protected HtmlGenericControl LoginInfo;
        protected HtmlGenericControl LanguageLabel;
        protected HtmlSelect LanguageDropDown;
        protected Button ChangeLanguageButton;

        /// <summary>
        /// Number of recent-folder and recent-document slots read from user settings, keys 1
        /// through 11; unlike the bookmarks, this count ignores the MemorySize setting.
        /// </summary>
        private int NUM_RECENT_ITEMS = 11;

        #region Events
        public delegate void OnErrorEventHandler(object sender, OnErrorEventArgs args);

        /// <summary>
        /// Raised by NotifyError; when no handler is attached, the error is dropped silently and
        /// the user sees nothing.
        /// </summary>
        public event OnErrorEventHandler OnHasError;
        private void NotifyError(Exception ex)
        {
            if (OnHasError != null)
            {
                OnHasError(this, new OnErrorEventArgs(ex));
            }
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Sets the label's "for" to the dropdown's client-side id, so clicking the label
            // focuses the dropdown.
            LanguageLabel.Attributes["for"] = LanguageDropDown.ClientID;
            LanguageLabel.InnerText = StringTable.GetString("LANGUAGE") + ":";

            // Fills the dropdown only when it has no items, so items already present, such as
            // those restored on a postback, are not added twice.
            if (LanguageDropDown.Items.Count == 0)
            {
                LoadLanguages();
            }

            // Reassigned from the query string on every load, postbacks included, so the "db"
            // parameter always wins over what view state held; it is null when the parameter is
            // absent.
            RepositoryName = Request["db"];

            WebAccessSession _was = WebAccessSession.GetSessionObject();
            ChangeLanguageButton.Text = Obnevio.WebAccess.Resources.StringTable.GetString("CHANGE");
            FindButton.Text = StringTable.GetString("SEARCH");
            LocationButton.Text = StringTable.GetString("GO");
            RunSavedSearchButton.Text = StringTable.GetString("GO");
            OpenQuickEntryButton.Text = StringTable.GetString("GO");
            FindInput.Attributes.Add("title", StringTable.GetString("QUICK_SEARCH_TOOLTIP_LIGHT"));

            LFDatabase repository;
            // Without a "db" parameter the default repository is used, and its name is stored so
            // that handlers and redirect URLs carry it.
            if (string.IsNullOrEmpty(RepositoryName))
            {
                repository = _was.ConnectionManager.GetDefaultRepository();
                RepositoryName = repository.Name;
            }
            else
            {
                repository = _was.ConnectionManager.GetRepositoryByName(RepositoryName, false);
            }

            try
            {

                // Everything from here on runs inside the try, so failing to read the connection
                // or user name hides the whole ApplicationLinks block.
                string UserName = repository.CurrentConnection.UserName;
                LoginInfo.InnerText = UserName + "@" + repository.Name;

                // Explicitly verify permission: Query
                // Hide Find, Run Saved Search, and Search-As-You-Type features if not even read access on repository
                if (!repository.CurrentConnection.get_HasFeatureRight((Feature_Right)(int)FeatureRight.LFFEATURERIGHT_QUERY))
                {
                    FindSection.Visible = false;
                    SavedSearchSection.Visible = false;
                    SearchLinkSpan.Visible = false;
                }

                // Lists are built only on the first request; on a postback they are left as they
                // are, so the user's selection is still there when the click handler reads it.
                if (!(this.Page.IsPostBack))
                {
                    // Visible is false here when the query-right check above hid the section, so
                    // saved searches are never fetched for a user without that right.
                    if (SavedSearchSection.Visible)
                    {
                        LoadSavedSearches();
                    }
                    LoadQuickEntries();
                }

            }
            catch (Exception)
            {
                // Any exception (no connection, missing user, failing settings read) hides the
                // application links; visibility changes already made above are kept.
                ApplicationLinks.Visible = false;
            }
        }

        /// <summary>
        /// Splits the returned items by IsGlobalType, lists personal searches first, then a
        /// separator when both groups exist, then global ones. Each value is "L" or "F" (from
        /// IsLiteType) followed by the decoded name, e.g. a lite search "Invoices" becomes
        /// "LInvoices"; RunSavedSearchButton_Click strips that first character again.
        /// </summary>
        public void LoadSavedSearches()
        {

            SavedSearchList.Items.Clear();

            // Despite the variable name, this array holds both global and personal items; they are
            // separated by IsGlobalType in the loop below.
            SavedSearchItem[] globalSavedSearches =
                SavedSearches.GetSavedSearches(RepositoryName, true);

            List<SavedSearchItem> globalSavedSearchItems = new List<SavedSearchItem>();
            List<SavedSearchItem> personalSavedSearchItems = new List<SavedSearchItem>();

            foreach (SavedSearchItem item in globalSavedSearches)
            {
                if (item.IsGlobalType)
                {
                    globalSavedSearchItems.Add(item);
                }
                else
                {
                    personalSavedSearchItems.Add(item);
                }

                // Enabled as soon as one item exists; the empty-list check at the end disables it
                // again when nothing was added.
                RunSavedSearchButton.Enabled = true;
            }

            foreach (SavedSearchItem item in personalSavedSearchItems)
            {
                SavedSearchList.Items.Add(new ListItem(Server.UrlDecode(item.Name), (item.IsLiteType ? "L" : "F") + Server.UrlDecode(item.Name)));
            }

            if (personalSavedSearchItems.Count > 0 && globalSavedSearchItems.Count > 0)
            {
                // The separator has an empty value, so running it makes RunSavedSearchButton_Click
                // return without redirecting.
                SavedSearchList.Items.Add(new ListItem("----------", ""));
            }

            foreach (SavedSearchItem item in globalSavedSearchItems)
            {
                SavedSearchList.Items.Add(new ListItem(Server.UrlDecode(item.Name), (item.IsLiteType ? "L" : "F") + Server.UrlDecode(item.Name)));
            }

            // When there are no searches, a placeholder with an empty value is shown and the run
            // button is disabled.
            if (SavedSearchList.Items.Count == 0)
            {
                SavedSearchList.Items.Add(new ListItem(StringTable.GetString("NO_SAVED_SEARCHES"), ""));
                RunSavedSearchButton.Enabled = false;
            }
        }

        /// <summary>
        /// Fills the quick-entry list with a prompt and then up to four groups: bookmarked folders,
        /// bookmarked documents, recent folders, recent documents. Each group gets a header only
        /// when it has entries. Bookmark slots 1..MemorySize come from user settings; recent slots
        /// 1..NUM_RECENT_ITEMS are kept only when they begin with the repository name.
        /// </summary>
        public void LoadQuickEntries()
        {
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(this.Session);
            LFDatabase repository = connMgr.GetRepositoryByName(RepositoryName);
            string reposName = RepositoryName;

            WebAccess.Common.UserSettings.UserSettings userSettings =
                connMgr.GetUserSettings(repository);

            const string memorySizeKeyName = "[WEBACCESSMEMORY]MemorySize";
            string memorySizeString = userSettings[memorySizeKeyName];
            int memorySize = 0;
            if (!string.IsNullOrEmpty(memorySizeString))
            {
                // TryParse leaves memorySize at 0 on a non-numeric value, which the check below
                // turns into the default.
                int.TryParse(memorySizeString, out memorySize);
            }

            // If the memory size is not a number, or less than or equal to zero, set it to
            // 15, the default value
            if (memorySize <= 0)
            {
                memorySize = 15;
            }

            QuickEntriesList.Items.Clear();

            string selectEntryPrompt = StringTable.GetString("SELECT_ENTRY_PROMPT");
            // The prompt sits at index 0 with an empty value, which is why the open button is
            // enabled only when the count exceeds 1.
            QuickEntriesList.Items.Add(new ListItem(selectEntryPrompt, ""));

            // Get the bookmarked folders.
            List<string> pathList = new List<string>();
            // Empty slots are skipped, so gaps in MemFolder1..MemFolderN do not produce blank list
            // items.
            for (int i = 1; i <= memorySize; i++)
            {
                string folder = userSettings["[WEBACCESSMEMORY]MemFolder" + i.ToString()];
                if (!string.IsNullOrEmpty(folder))
                {
                    pathList.Add(folder);
                }
            }
            if (pathList.Count > 0)
            {
                // Section headers have empty values; picking one sends an empty path to GoToPath,
                // which reports NO_PATH_ERROR.
                QuickEntriesList.Items.Add(new ListItem(StringTable.GetString("BOOKMARKED_FOLDERS_SECTION_HEADER"), ""));
            }
            foreach (string path in pathList)
            {
                // The path serves as both text and value, so GoToPath receives the full stored
                // path.
                QuickEntriesList.Items.Add(new ListItem(path));
            }

            // Get the bookmarked documents.
            pathList.Clear();
            for (int i = 1; i <= memorySize; i++)
            {
                string document = userSettings["[WEBACCESSMEMORY]MemDocument" + i.ToString()];
                if (!string.IsNullOrEmpty(document))
                {
                    pathList.Add(document);
                }
            }
            if (pathList.Count > 0)
            {
                QuickEntriesList.Items.Add(new ListItem(StringTable.GetString("BOOKMARKED_DOCS_SECTION_HEADER"), ""));
            }
            foreach (string path in pathList)
            {
                QuickEntriesList.Items.Add(new ListItem(path));
            }

            // Get the recent folders.
            pathList.Clear();
            for (int i = 1; i <= NUM_RECENT_ITEMS; i++)
            {
                string folder = userSettings["[RECENTITEMS]RecentFolder" + i.ToString()];
                // Add only if the repository matches.
                if (!string.IsNullOrEmpty(folder) &&
                    folder.StartsWith(reposName, StringComparison.CurrentCultureIgnoreCase))
                {
                    pathList.Add(folder);
                }
            }
            if (pathList.Count > 0)
            {
                QuickEntriesList.Items.Add(new ListItem(StringTable.GetString("RECENT_FOLDERS_SECTION_HEADER"), ""));
            }
            foreach (string path in pathList)
            {
                QuickEntriesList.Items.Add(new ListItem(path));
            }

            // Get the recent documents.
            pathList.Clear();
            for (int i = 1; i <= NUM_RECENT_ITEMS; i++)
            {
                string document = userSettings["[RECENTITEMS]RecentDocument" + i.ToString()];
                // Add only if the repository matches.
                if (!string.IsNullOrEmpty(document) &&
                    document.StartsWith(reposName, StringComparison.CurrentCultureIgnoreCase))
                {
                    pathList.Add(document);
                }
            }
            if (pathList.Count > 0)
            {
                QuickEntriesList.Items.Add(new ListItem(StringTable.GetString("RECENT_DOCS_SECTION_HEADER"), ""));
            }
            foreach (string path in pathList)
            {
                QuickEntriesList.Items.Add(new ListItem(path));
            }

            // A header is added only together with at least one entry, so a count above 1 means at
            // least one real entry can be opened.
            OpenQuickEntryButton.Enabled = QuickEntriesList.Items.Count > 1;
        }


        /// <summary>
        /// Value layout is type character then name, e.g. "FMy search" gives type "F" and name "My
        /// search", which is URL-encoded into the redirect.
        /// </summary>
        protected void RunSavedSearchButton_Click(object sender, EventArgs e)
        {
            string savedSearchValue = SavedSearchList.Value;
            if (string.IsNullOrEmpty(SavedSearchList.Value))
            {
                return;
            }
            string type = savedSearchValue[0].ToString();
            string searchName = savedSearchValue.Substring(1);
            Response.Redirect(string.Format("SearchResults.aspx?db={0}&searchname={1}&type={2}", RepositoryName, Server.UrlEncode(searchName), type));
        }

        protected void FindButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(FindInput.Value))
            {
                NotifyError(new Exception(Obnevio.WebAccess.Resources.StringTable.GetString("NO_VALID_SEARCH_CRITERIA_SPECIFIED")));
                return;
            }

            // The query text is URL-encoded so spaces and symbols in it survive the redirect.
            Response.Redirect(string.Format("SearchResults.aspx?db={0}&q={1}", RepositoryName, Server.UrlEncode(FindInput.Value)));
        }

        protected void OpenQuickEntryButton_Click(object sender, EventArgs e)
        {
            GoToPath(QuickEntriesList.Value);
        }

        protected void LocationButton_Click(object sender, EventArgs e)
        {
            GoToPath(LocationInput.Value);
        }

        /// <summary>
        /// Strips a leading repository name from the path, resolves the entry, follows a shortcut
        /// to its target, then redirects to DocumentView for documents and to FolderListing for
        /// anything else. With repository "Repo", "Repo\Folder\Doc" becomes "Folder\Doc"; "Repo2\X"
        /// stays unchanged because the character after "Repo" is not a backslash.
        /// </summary>
        private void GoToPath(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    NotifyError(new Exception(StringTable.GetString("NO_PATH_ERROR")));
                    return;
                }

                // Only trailing whitespace is removed; leading spaces would make the
                // repository-prefix test fail.
                path = path.TrimEnd();

                WebAccessSession _was = WebAccessSession.GetSessionObject();

                LFDatabase repository = _was.ConnectionManager.GetRepositoryByName(RepositoryName);

                string reposName = repository.Name;
                // Begin removing the repository from the path, if it is there.
                if (path.ToUpper().StartsWith(reposName.ToUpper()))
                {
                    if (path.Length == reposName.Length)
                    {
                        // A path equal to the repository name is replaced by the name in the
                        // repository's own casing.
                        path = reposName;
                    }
                    else if (path[reposName.Length] == '\\')
                    {
                        path = path.Substring(reposName.Length + 1);
                    }
                }
                // End removing the repository from the path, if it is there.

                ILFEntry entry = (ILFEntry)repository.GetEntryByPath(path);

                // If the path points to a shortcut, get the referenced entry.
                ILFEntry referencedEntry;
                if ((int)entry.EntryType == (int)EntryType.LFSHORTCUT)
                {
                    referencedEntry = (ILFEntry)((LFShortcut)entry).EntryReferenced;
                    // The shortcut object is disposed once its target has been obtained, and the
                    // target is used from here on.
                    entry.Dispose();
                    entry = referencedEntry;
                }

                // The ID is read before the entry is disposed in the branches below.
                int entryId = entry.ID;

                if ((int)entry.EntryType == (int)EntryType.LFDOCUMENT)
                {
                    entry.Dispose();
                    // Response.Redirect ends the request by throwing ThreadAbortException; the
                    // empty catch below keeps that from being reported through NotifyError.
                    Response.Redirect(string.Format("DocumentView.aspx?db={0}&id={1}", RepositoryName, entryId));
                }
                else
                {
                    entry.Dispose();
                    Response.Redirect(string.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, entryId));
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                NotifyError(ErrorHandler.Standardize(ex));
            }
        }

        /// <summary>
        /// Kept in view state; returns null until OnLoad or a caller sets it.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (ViewState["RepositoryName"] != null)
                {
                    return (string)ViewState["RepositoryName"];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }

        /// <summary>
        /// Hides the dropdown, its label and the change button when one or no language is offered,
        /// since there is nothing to switch to.
        /// </summary>
        protected void LoadLanguages()
        {
            WebServerUtil.PopulateLanguageDropDown(Request, LanguageDropDown);

            if (LanguageDropDown.Items.Count <= 1)
            {
                LanguageDropDown.Visible = false;
                ChangeLanguageButton.Visible = false;
                LanguageLabel.Visible = false;
            }
        }

        protected void ChangeLanguageButton_Click(object sender, EventArgs e)
        {
            if (LanguageDropDown.Items.Count == 0)
            {
                LoadLanguages();
            }

            string language = LanguageDropDown.Value;

            // Stored in the session even when the license does not include the language; only the
            // repository update below depends on the license.
            Session["SessionLanguage"] = language;

            License license = License.GetLicense();

            // Connection and COM failures while updating the repository language are ignored, so
            // the culture still switches below.
            if (license.HasLanguage(language))
            {
                string repositoryName = RepositoryName;
                if (!string.IsNullOrEmpty(repositoryName))
                {
                    ConnectionManager connMgr = ConnectionManager.GetConnectionManager(this.Session);
                    try
                    {
                        connMgr.UpdateLanguage(repositoryName, language);
                    }
                    catch (ConnectionException)
                    { }
                    catch (System.Runtime.InteropServices.COMException)
                    { }
                }
            }

            // "zh-CHS" and "zh-CHT" are mapped to the specific cultures "zh-CN" and "zh-HK"; any
            // other value goes to CreateSpecificCulture unchanged.
            if (language.Equals("zh-CHS", StringComparison.CurrentCultureIgnoreCase))
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("zh-CN");
            }
            else if (language.Equals("zh-CHT", StringComparison.CurrentCultureIgnoreCase))
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("zh-HK");
            }
            else
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(language);
            }
            // Formatting culture is set to match the UI culture so dates and numbers follow the
            // chosen language.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;

            // Re-executes the current URL within this request after the thread culture has been
            // set.
            Server.Transfer(Request.RawUrl);
        }
    }
}
