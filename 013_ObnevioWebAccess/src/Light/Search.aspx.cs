/*
 * Builds the advanced search page from seven search controls, turns their input into one
 * repository query and starts the search. On load each control is given the repository database
 * before its Initialize call, and on the first request the last search definition saved for the
 * repository is loaded back into them. Running a search joins the controls' query parts and can
 * save the definition under a name. It records the definition as the last search, configures a
 * repository search from user settings and passes it to the session's search cache, then redirects
 * with the handle it returns. Show query stores the same data and moves to SearchQuery.aspx, while
 * reset clears it and transfers back to this page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;

using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Light.SearchControls;

namespace Obnevio.WebAccess.Light
{
    public class Search : WebAccessPage
    {
        /// <summary>
        /// These are the only fuzzy types the run handler configures further: the letter type gets
        /// a letter count and the percent type a percentage. The percent type is also the fallback
        /// when the user's option cannot be translated.
        /// </summary>
        private const LFSO91Lib.Fuzzy_Type FuzzyLetterType = (LFSO91Lib.Fuzzy_Type)3;
        private const LFSO91Lib.Fuzzy_Type FuzzyPercentType = (LFSO91Lib.Fuzzy_Type)2;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Header LightHeader;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

        protected BasicSearch BasicSearch;
        protected DateSearch DateSearch;
        protected TemplateSearch TemplateSearch;
        protected EfileSearch EfileSearch;
        protected NameSearch NameSearch;
        protected TagSearch TagSearch;
        protected EntryTypeSearch EntryTypeSearch;

        protected CheckBox SaveSearchCheck;
        protected HtmlInputText SaveSearchNameInput;
        protected Button RunSearchButton;
        protected Button ShowQueryButton;
        protected Button ResetButton;

        protected Footer Footer;

        // Handles the OnErrorEventHandler from any child control.
        private void ChildControl_OnHasError(Object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Footer.OnHasError += new Footer.OnErrorEventHandler(this.ChildControl_OnHasError);
            try
            {
                // Initialize the controls for the editform.

                SaveSearchCheck.Text = Resources.StringTable.GetString("SAVE_THIS_SEARCH");
                RunSearchButton.Text = Resources.StringTable.GetString("RUN_SEARCH");
                ShowQueryButton.Text = Resources.StringTable.GetString("SHOW_QUERY");
                ResetButton.Text = Resources.StringTable.GetString("RESET");
                SaveSearchCheck.InputAttributes["value"] = "1";

                // Unlike the other pages, this setter also stores null, so a request without db
                // clears the cached name and the getter resolves it again.
                RepositoryName = Request["db"];

                // When the check fails, nothing below runs: the controls get no database and are
                // not initialized.
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                    return;

                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();

                LFSO91Lib.LFDatabase db = webAccessSession.ConnectionManager.GetRepositoryByName(RepositoryName);

                // Initialize the searches
                BasicSearch.Database = db;
                BasicSearch.Initialize();

                TemplateSearch.Database = db;
                TemplateSearch.Initialize();

                DateSearch.Database = db;
                DateSearch.Initialize();

                EfileSearch.Database = db;
                EfileSearch.Initialize();

                NameSearch.Database = db;
                NameSearch.Initialize();

                TagSearch.Database = db;
                TagSearch.Initialize();

                EntryTypeSearch.Database = db;
                EntryTypeSearch.Initialize();

                // The saved definition is restored only on the first request; on postback the
                // controls keep what the user posted.
                if (!this.Page.IsPostBack)
                {
                    SearchDefinition savedDef = SavedSearches.GetLastSearchDefinition(RepositoryName);

                    if (savedDef != null)
                    {
                        // Initialize the searches based on the last search definition.
                        BasicSearch.LoadFromSearchDefinition(savedDef, null);

                        foreach (SearchAttribute attrib in savedDef.Attributes)
                        {
                            if (attrib.ID == "Template")
                            {
                                TemplateSearch.LoadFromSearchDefinition(savedDef, attrib);
                            }
                            else if (attrib.ID == "CreatedModified")
                            {
                                DateSearch.LoadFromSearchDefinition(savedDef, attrib);
                            }
                            else if (attrib.ID == "Efile")
                            {
                                EfileSearch.LoadFromSearchDefinition(savedDef, attrib);
                            }
                            else if (attrib.ID == "Name")
                            {
                                NameSearch.LoadFromSearchDefinition(savedDef, attrib);
                            }
                            else if (attrib.ID == "Tags")
                            {
                                TagSearch.LoadFromSearchDefinition(savedDef, attrib);
                            }
                            else if (attrib.ID == "EntryType")
                            {
                                EntryTypeSearch.LoadFromSearchDefinition(savedDef, attrib);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void ShowQueryButton_Click(object sender, EventArgs e)
        {
            try
            {
                string query = GenerateQuery();
                SearchDefinition searchDef = GenerateSearchDefinition();
                // Stored as the repository's last search, so the next first load of this page can
                // restore the form from it.
                SavedSearches.SetLastSearchDefinition(RepositoryName, searchDef);
                SavedSearches.SetLastSearchQuery(RepositoryName, query);
                Response.Redirect("SearchQuery.aspx");
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        protected void RunSearchButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The query must be built before the definition: BasicSearch.GetSearchQuery checks
                // its text box when no scope is checked, and the definition then records that
                // change.
                string query = GenerateQuery();
                // An empty result means every control returned nothing; the thrown message is
                // shown by the catch below.
                if (string.IsNullOrEmpty(query))
                {
                    throw new Exception(Resources.StringTable.GetString("ENTER_SEARCH_CRITERIA"));
                }

                SearchDefinition searchDef = GenerateSearchDefinition();

                if (SaveSearchCheck.Checked)
                {
                    if (SaveSearchNameInput.Value.Length == 0)
                    {
                        throw new Exception(Resources.StringTable.GetString("ENTER_SAVED_SEARCH_NAME"));
                    }

                    // The name is URL-encoded before saving and encoded again for the redirect;
                    // the name a b is saved as a+b and passed on as a%2bb.
                    searchDef.Name = Server.UrlEncode(SaveSearchNameInput.Value);
                    SavedSearches.SaveSearch(RepositoryName, searchDef, true, true);
                }

                SavedSearches.SetLastSearchDefinition(RepositoryName, searchDef);
                SavedSearches.SetLastSearchQuery(RepositoryName, query);

                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = webAccessSession.ConnectionManager.GetRepositoryByName(RepositoryName);
                UserSettings settings = webAccessSession.ConnectionManager.GetUserSettings(db);
                SearchCache searchCache = webAccessSession.SearchCache;
                LFSO91Lib.LFSearch dbSearch = (db as LFSO91Lib.ILFDatabase).CreateSearch();
                (dbSearch as LFSO91Lib.ILFSearch).DateFormat = GetSearchDateFormat();

                // The default of 2 survives only when the setting is absent; int.TryParse writes 0
                // when parsing fails, so a non-numeric value gives 0.
                string fuzzyId = settings["[SEARCH]Option"];
                int fuzzy = 2;
                if (fuzzyId != null)
                    int.TryParse(fuzzyId, out fuzzy);

                LFSO91Lib.Fuzzy_Type databaseFuzzyType;
                try
                {
                    // If the translation throws for the value, the percent type is used instead.
                    databaseFuzzyType = FuzzyTypeTranslation.ClientFuzzyTypeToFuzzyType(
                        (Client_Fuzzy_Type)fuzzy);
                }
                catch (Exception)
                {
                    databaseFuzzyType = FuzzyPercentType;
                }
                (dbSearch as LFSO91Lib.ILFSearch).Fuzzy = databaseFuzzyType;

                string fuzzyErr = settings["[SEARCH]Error"];
                // Only the letter and percent types get an extra number. Without [SEARCH]Error,
                // letters default to 1 and percent to 25; an unparseable value yields 0. Any other
                // fuzzy type sets neither number.
                switch (databaseFuzzyType)
                {
                    case FuzzyLetterType:
                        int letter = 1;
                        if (fuzzyErr != null)
                            int.TryParse(fuzzyErr, out letter);
                        (dbSearch as LFSO91Lib.ILFSearch).FuzzyLetterNum = letter;
                        break;
                    case FuzzyPercentType:
                        int percent = 25;
                        if (fuzzyErr != null)
                            int.TryParse(fuzzyErr, out percent);
                        (dbSearch as LFSO91Lib.ILFSearch).FuzzyPercent = percent;
                        break;
                    default:
                        break;
                }

                (dbSearch as LFSO91Lib.ILFSearch).IncludeShortcut = string.Equals(settings["[SEARCH]IncludeShortcuts"], "Yes");
                (dbSearch as LFSO91Lib.ILFSearch).Command = query;

                // Shortcuts were included just above only when the setting equals Yes exactly,
                // compared case-sensitively. Here the collation rule replaces the default only
                // when the user has turned default collation off.
                if (!settings.Search_UseDefaultCollation)
                {
                    (dbSearch as LFSO91Lib.ILFSearch).ComparisonCollation = settings.Search_CollationRule;
                }

                // The cache starts the search and returns a handle string, which is passed to the
                // results page together with the repository name.
                string searchHandle = searchCache.BeginSearch(dbSearch, true, new SearchInfo());
                string redirect = string.Format("SearchResults.aspx?db={0}&handle={1}",
                    RepositoryName, searchHandle);

                // The search name is added to the redirect only for a saved search.
                if (SaveSearchCheck.Checked)
                {
                    redirect += "&searchname=" + Server.UrlEncode(searchDef.Name);
                }

                Response.Redirect(redirect);
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
            }
        }

        /// <summary>
        /// Reduces the UI culture's short date pattern to the order of its date parts. Letters are
        /// upper-cased, non-letters dropped, and each letter is kept only the first time it
        /// appears. M/d/yyyy gives MDY, dd.MM.yyyy gives DMY and yyyy-MM-dd gives YMD.
        /// </summary>
        private string GetSearchDateFormat()
        {
            string format = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern;
            Dictionary<char, bool> foundChars = new Dictionary<char, bool>();
            string res = string.Empty;
            for (int i = 0; i < format.Length; i++)
            {
                char c = char.ToUpper(format[i]);
                if (char.IsLetter(c) && !foundChars.ContainsKey(c))
                {
                    res += c;
                    foundChars.Add(c, true);
                }
            }

            return res;
        }

        /// <summary>
        /// Collects each control's part in a fixed order, skips null or empty parts and joins the
        /// rest with &amp;. Parts A and B give A &amp; B, one part is returned alone, and no parts
        /// give an empty string, which the run handler rejects.
        /// </summary>
        private string GenerateQuery()
        {
            List<string> queries = new List<string>();

            string query = BasicSearch.GetSearchQuery();
            if (!string.IsNullOrEmpty(query))
            {
                queries.Add(query);
            }

            query = TemplateSearch.GetSearchQuery();
            if (!string.IsNullOrEmpty(query))
            {
                queries.Add(query);
            }

            query = DateSearch.GetSearchQuery();
            if (!string.IsNullOrEmpty(query))
            {
                queries.Add(query);
            }

            query = EfileSearch.GetSearchQuery();
            if (!string.IsNullOrEmpty(query))
            {
                queries.Add(query);
            }

            query = NameSearch.GetSearchQuery();
            if (!string.IsNullOrEmpty(query))
            {
                queries.Add(query);
            }

            query = TagSearch.GetSearchQuery();
            if (!string.IsNullOrEmpty(query))
            {
                queries.Add(query);
            }

            query = EntryTypeSearch.GetSearchQuery();
            if (!string.IsNullOrEmpty(query))
            {
                queries.Add(query);
            }

            string res = string.Join(" & ", queries.ToArray());
            return res;
        }

        /// <summary>
        /// Each control writes its own fields straight onto the shared definition and may return
        /// attributes. Null lists are skipped, and the combined list replaces the definition's
        /// Attributes.
        /// </summary>
        private SearchDefinition GenerateSearchDefinition()
        {
            SearchDefinition searchDef = new SearchDefinition();
            List<SearchAttribute> attributesToAdd = new List<SearchAttribute>();
            List<SearchAttribute> tempAttributesToAdd;

            BasicSearch.BuildSearchDefinition(searchDef, out tempAttributesToAdd);
            if (tempAttributesToAdd != null)
                attributesToAdd.AddRange(tempAttributesToAdd);

            TemplateSearch.BuildSearchDefinition(searchDef, out tempAttributesToAdd);
            if (tempAttributesToAdd != null)
                attributesToAdd.AddRange(tempAttributesToAdd);

            DateSearch.BuildSearchDefinition(searchDef, out tempAttributesToAdd);
            if (tempAttributesToAdd != null)
                attributesToAdd.AddRange(tempAttributesToAdd);

            EfileSearch.BuildSearchDefinition(searchDef, out tempAttributesToAdd);
            if (tempAttributesToAdd != null)
                attributesToAdd.AddRange(tempAttributesToAdd);

            NameSearch.BuildSearchDefinition(searchDef, out tempAttributesToAdd);
            if (tempAttributesToAdd != null)
                attributesToAdd.AddRange(tempAttributesToAdd);

            TagSearch.BuildSearchDefinition(searchDef, out tempAttributesToAdd);
            if (tempAttributesToAdd != null)
                attributesToAdd.AddRange(tempAttributesToAdd);

            EntryTypeSearch.BuildSearchDefinition(searchDef, out tempAttributesToAdd);
            if (tempAttributesToAdd != null)
                attributesToAdd.AddRange(tempAttributesToAdd);

            searchDef.Attributes = attributesToAdd.ToArray();

            return searchDef;
        }

        /// <summary>
        /// Clears the stored last definition and query, then transfers to Search.aspx; preserveForm
        /// false drops the current form and query-string values.
        /// </summary>
        protected void ResetButton_Click(object sender, EventArgs e)
        {
            SavedSearches.SetLastSearchDefinition(RepositoryName, null);
            SavedSearches.SetLastSearchQuery(RepositoryName, null);
            Server.Transfer("Search.aspx", false);
        }

        public string RepositoryName
        {
            get
            {
                // A stored name wins; otherwise the logged-in repository is used if it is
                // non-empty and still logged in, and the default if not. The result is cached in
                // ViewState.
                if (ViewState["RepositoryName"] != null)
                {
                    return (string)ViewState["RepositoryName"];
                }
                else
                {
                    ConnectionManager connMan = ConnectionManager.GetConnectionManager(Session);
                    String res = connMan.GetLoggedInRepositoryName();
                    if (String.IsNullOrEmpty(res) || !ConnectionManager.IsLoggedIn(res, Session))
                        res = connMan.GetDefaultRepositoryName();
                    ViewState["RepositoryName"] = res;
                    return res;
                }
            }
            set
            {
                ViewState["RepositoryName"] = value;
            }
        }
    }
}
