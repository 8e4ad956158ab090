/*
 * Renders one page of search results for a repository. OnLoad reads the request parameters, checks
 * the login and the search right, and takes the page size from user settings. It then picks the
 * title text and calls BuildListing for the requested start position. BuildListing chooses the
 * query from a saved search name, a raw query or a keyword expanded by GenerateQuickSearch, then
 * fetches the page from SearchListings. For each entry it emits a row with a checkbox, icon, link,
 * optional download link, details and optional context hits, followed by the summary and
 * previous/next links. Search state such as handle, listing ID, name, type and start index lives
 * in ViewState, so the child-control error handler can rebuild the same page, and the hit and rank
 * column offsets are stored on the session object under its lock.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccessHandlers;

namespace Obnevio.WebAccess.Light
{
    public partial class SearchResults : WebAccessPage 
    {
        /// <summary>
        /// Keyword text for quick searches. It also holds the display text when a saved search name
        /// or the advanced-search label is shown instead. It reads as null until OnLoad stores a
        /// value.
        /// </summary>
        public string SearchString
        {
            get
            {
                if (null != this.ViewState["SearchString"])
                    return (string)this.ViewState["SearchString"];

                return null;
            }

            set
            {
                this.ViewState["SearchString"] = value;
            }
        }

        /// <summary>
        /// Complete query text, URL-decoded from the search parameter. When it is non-empty and no
        /// saved search name is set, BuildListing uses it as-is instead of generating a quick
        /// search.
        /// </summary>
        public string SearchQuery
        {
            get
            {
                if (null != this.ViewState["SearchQuery"])
                    return (string)this.ViewState["SearchQuery"];

                return null;
            }

            set
            {
                this.ViewState["SearchQuery"] = value;
            }
        }

        /// <summary>
        /// Name of a saved search. When no handle is held, BuildListing gives it precedence over
        /// SearchQuery and SearchString and loads the stored definition to get the query.
        /// </summary>
        public string SearchName
        {
            get
            {
                if (null != this.ViewState["SearchName"])
                    return (string)this.ViewState["SearchName"];

                return null;
            }
            
            set
            {
                this.ViewState["SearchName"] = value;
            }
        }


        /// <summary>
        /// Type passed with SearchName to the saved-search lookup and repeated in paging links.
        /// OnLoad stores an empty type parameter as null.
        /// </summary>
        public string SearchType
        {
            get
            {
                if (null != this.ViewState["SearchType"])
                    return (string)this.ViewState["SearchType"];

                return null;
            }
            
            set
            {
                this.ViewState["SearchType"] = value;
            }
        }

        /// <summary>
        /// 1-based position of the first entry on the page, or -1 when nothing has been stored.
        /// </summary>
        public int StartIndex
        {
            get
            {
                if (null != this.ViewState["StartIndex"])
                    return (int)this.ViewState["StartIndex"];

                return -1;
            }
            
            set
            {
                this.ViewState["StartIndex"] = value;
            }
        }

        /// <summary>
        /// Identifier of the server-side listing being paged, or -1 when none is known.
        /// BuildListing overwrites it with whatever ID the service returns.
        /// </summary>
        public int ListingID
        {
            get
            {
                if (null != this.ViewState["ListingID"])
                    return (int)this.ViewState["ListingID"];

                return -1;
            }
            
            set
            {
                this.ViewState["ListingID"] = value;
            }
        }

        /// <summary>
        /// Handle of a cached search run. When it is non-empty, BuildListing builds no query and
        /// the service pages the existing results instead.
        /// </summary>
        public string SearchHandle
        {
            get
            {
                if (null != this.ViewState["SearchHandle"])
                    return (string)this.ViewState["SearchHandle"];

                return null;
            }
            
            set
            {
                this.ViewState["SearchHandle"] = value;
            }
        }

        public string RepositoryName
        {
            get
            {
                if (null != this.ViewState["RepositoryName"])
                    return (string)this.ViewState["RepositoryName"];

                // Unlike the other properties, a missing value is filled in here. The getter uses
                // the repository the user is logged into, or the default repository when that name
                // is empty or not logged in. The choice is written to ViewState, so later reads
                // return it without repeating the lookup.
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);

                string defaultRepName = cm.GetLoggedInRepositoryName();
                if (string.IsNullOrEmpty(defaultRepName) ||
                    !ConnectionManager.IsLoggedIn(defaultRepName, Session)) 
                {
                    defaultRepName = cm.GetDefaultRepositoryName();
                }

                this.ViewState["RepositoryName"] = defaultRepName;

                return defaultRepName;
            }

            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }
        
        
        /// <summary>
        /// The number of context hits to fetch. Integer, defalut of 1.
        /// </summary>
        protected int HitsToShow = 1;
        /// <summary>
        /// The count of entries on a single page. Integer, default of 10.
        /// </summary>
        protected int m_entriesPerPage = 10;
        /// <summary>
        /// Page size. It is the count requested from the service, appears in the previous/next link
        /// labels and sets how far the previous link steps back.
        /// </summary>
        protected int EntriesPerPage
        {
            get { return m_entriesPerPage; }
            set { m_entriesPerPage = value; }
        }

        /// <summary>
        /// The text for the <code>title</code> HTML tag.
        /// </summary>
        public string SearchTitle = "";
        /// <summary>
        /// The text in the <code>Search Results</code> div.
        /// </summary>
        public string SearchHeader = "";

        /// <summary>
        /// Runs on every request, postbacks included. It reparses the parameters and rebuilds the
        /// listing each time because the result rows are created in code rather than declared in
        /// markup.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // Add error event handlers
            ActionsBar.OnHasError += ChildControl_OnHasError;
            // Both child controls report failures through one handler, which shows the message and
            // then rebuilds the listing.
            Footer.OnHasError += ChildControl_OnHasError;

            ErrorMessage.Visible = false;

            ActionsBar.KnowDirectory = false;

            try
            {
                // Overwrites the stored name with the db parameter. When the request has none, the
                // getter reads null and falls back to the logged-in or default repository.
                this.RepositoryName = Request["db"];

                // When the session is not connected, CheckConnected receives the login page with
                // needlogin=1 and the profile parameter, and returning here skips the rest of
                // loading.
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                {
                    return;
                }

                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);
                // Users without the search feature right are transferred to the folder listing.
                if (!((ILFConnection)db.CurrentConnection).get_HasFeatureRight(Feature_Right.frSearchRight))
                {
                    Server.Transfer("FolderListing.aspx");
                }
                UserSettings settings = session.ConnectionManager.GetUserSettings(db);
               
                // The stored page size is used only when it parses as an integer. For example, a
                // setting of 25 gives 25 entries per page, while a missing or non-numeric setting
                // keeps the field default of 10.
                int pageSize = 10;
                if(int.TryParse(settings["[WEBACCESSLIGHT]EntriesPerPage"],out pageSize))
                {
                    this.EntriesPerPage = pageSize;
                }

                SearchString = Request["q"];
                SearchQuery = Server.UrlDecode(Request["search"]);
                SearchName = Server.UrlDecode(Request["searchname"]);

                string type = Request["type"];
                if (null != type && 0 == type.Length)
                    type = null;

                SearchType = type;

                // With neither a query nor a keyword, the saved-search name becomes the display
                // string. If there is also no handle, there is nothing to show and the user is
                // redirected to the main page. With a handle but no name, the name parameter or
                // the localized advanced-search label serves as both name and display string.
                if ((null == SearchQuery || 0 == SearchQuery.Length) &&
                    String.IsNullOrEmpty(SearchString))
                {
                    SearchString = SearchName;
                    if ((String.IsNullOrEmpty(Request["handle"]) &&
                        (String.IsNullOrEmpty(this.SearchName))))
                    {
                        Response.Redirect("Main.aspx?db=" + this.RepositoryName);
                        return;
                    }
                    else if (String.IsNullOrEmpty(this.SearchName))
                    {
                        string name = Request["name"];
                        if (String.IsNullOrEmpty(name)) name = StringTable.GetString("ADVANCED_SEARCH");
                        SearchName = name;
                        SearchString = SearchName;
                    }
                }

                // The title and header show the full query when one was given, otherwise the
                // keyword or name. Both values are HTML-encoded before being placed into markup.
                if (null == SearchQuery || 0 == SearchQuery.Length)
                {
                    SearchTitle = StringTable.GetString("SEARCH_RESULTS_FOR") + " "
                        + Server.HtmlEncode(SearchString) + ": " + StringTable.GetString("WEBACCESS_LIGHT");
                    SearchHeader = string.Format("{0} <strong>{1}</strong>:<br/>",
                        StringTable.GetString("SEARCH_RESULTS_FOR"), Server.HtmlEncode(SearchString));
                }
                else
                {
                    SearchTitle = StringTable.GetString("SEARCH_RESULTS_FOR") + " "
                    + Server.HtmlEncode(this.SearchQuery) + ": " + StringTable.GetString("WEBACCESS_LIGHT");
                    SearchHeader = string.Format("{0} <strong>{1}</strong>:<br/>",
                        StringTable.GetString("SEARCH_RESULTS_FOR"), Server.HtmlEncode(this.SearchQuery));
                }

                // The handle and listing ID are taken from the URL only on the first request. On
                // postbacks the ViewState values are kept, including any that BuildListing
                // replaced with values returned by the service.
                if (!this.Page.IsPostBack)
                {
                    if (!string.IsNullOrEmpty(Request["handle"]))
                    {
                        SearchHandle = Request["handle"];

                        // A handle no longer in the session's search cache is dropped, so
                        // BuildListing builds a query text instead of paging that handle.
                        if (!SearchCache.GetCache(Session).HasSearch(SearchHandle))
                            SearchHandle = null;
                    }
                    string param2 = Request["listing"];
                    int listingID = -1;
                    // A listing parameter that is missing or non-numeric leaves ListingID
                    // unchanged.
                    if (null != param2 && int.TryParse(param2, out listingID))
                        ListingID = listingID;
                }

                // process start param first
                if (!string.IsNullOrEmpty(Request["start"]))
                {
                    // A numeric start parameter is stored as StartIndex. A missing one resets
                    // StartIndex to 1, the first page.
                    int startindex = 1;
                    string param4 = Request["start"];
                    if (int.TryParse(param4, out startindex))
                        StartIndex = startindex;
                    else
                        startindex = 1;
                }
                else
                    StartIndex = 1;
                // BuildListing reads the repository, name, query, handle and listing ID set above,
                // so it has to run after all of them.
                BuildListing(StartIndex);

            }
            catch (Exception ex)
            {
                // Any failure while loading is shown as the standardized message, and the action
                // section is hidden. The exception does not leave the method.
                this.ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                this.ErrorMessage.Visible = true;
                this.ActionSection.Visible = false;
                return;
            }
        }

        /// <summary>
        /// Handler for page's child controls showing errors.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            // The listing is rebuilt after the message is set, so the result rows created in code
            // still appear next to the error.
            this.ErrorMessage.InnerText = args.Exception.Message;
            this.ErrorMessage.Visible = true;

            BuildListing(this.StartIndex);
        }

        /// <summary>
        /// Generates a query from a keyword.
        /// </summary>
        /// <param name="searchstring"></param>
        /// <returns></returns>
        protected string GenerateQuickSearch(string searchstring)
        {
            // Builds a query in the repository's search syntax from the keyword. It joins with " |
            // " one clause per search kind enabled in the saved quick-search flags, then appends
            // each checked custom quick-search template.
            ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(this.Session);
            UserSettings settings = connectionManager.GetUserSettings(connectionManager.GetRepositoryByName(RepositoryName));
            /* the search-partial-matches setting is a string not a boolean. */
            bool matchSubstrings = settings["[SETTINGS]SearchPartialMatches"] != "No";
            string savedQuickSearchFlags = settings["[SEARCH]QuickSearchFlags"];
            // A missing flags setting searches text only; otherwise the stored integer is cast to
            // the flags enum.
            SearchTypeFlags searchTypeFlags = (savedQuickSearchFlags == null ? SearchTypeFlags.Text : (SearchTypeFlags)(int.Parse(savedQuickSearchFlags)));
            /* Create the search */
            StringBuilder conditionBuilder = new StringBuilder();

            /* Escape search strings. */
            string quoteEscapedExactSearchString = searchstring;
            // With partial matching, the name, field and annotation clauses wrap the term in
            // asterisks. The full-text clause and custom templates always use the bare term.
            // Doubling embedded double quotes keeps the term inside its quoted value: for example,
            // a"b becomes a""b, and *a""b* with partial matching.
            string quoteEscapedPartSearchstring = matchSubstrings ? "*" + searchstring + "*" : searchstring;
            quoteEscapedExactSearchString = quoteEscapedExactSearchString.Replace("\"", "\"\"");
            quoteEscapedPartSearchstring = quoteEscapedPartSearchstring.Replace("\"", "\"\"");

            if ((searchTypeFlags & SearchTypeFlags.Text) > 0)
            {
                conditionBuilder.AppendFormat("\"{0}\"", quoteEscapedExactSearchString);
            }
            if ((searchTypeFlags & SearchTypeFlags.Name) > 0)
            {
                // Each later clause gets the separator only when something precedes it, so the
                // built condition never starts with " | ".
                if (conditionBuilder.Length > 0)
                    conditionBuilder.Append(" | ");
                // Doubled braces are format escapes that emit literal braces. For example, the
                // keyword report with partial matching yields {LF:name="*report*", Type="DFS"}.
                conditionBuilder.AppendFormat("{{LF:name=\"{0}\", Type=\"DFS\"}}", quoteEscapedPartSearchstring);
            }
            if ((searchTypeFlags & SearchTypeFlags.Fields) > 0)
            {
                if (conditionBuilder.Length > 0)
                    conditionBuilder.Append(" | ");
                conditionBuilder.AppendFormat("{{[]:[]=\"{0}\"}}", quoteEscapedPartSearchstring);
                // With partial matching, the field clause is followed by a second field clause on
                // the bare term.
                if (matchSubstrings)
                    conditionBuilder.AppendFormat(" | {{[]:[]=\"{0}\"}}", quoteEscapedExactSearchString);
            }
            if ((searchTypeFlags & SearchTypeFlags.Annotations) > 0)
            {
                if (conditionBuilder.Length > 0)
                    conditionBuilder.Append(" | ");
                // The same term fills all three annotation clauses, because the format reuses
                // placeholder {0}.
                conditionBuilder.AppendFormat("{{LF:sticky=\"{0}\"}} | {{LF:callout=\"{0}\"}} | {{LF:textbox=\"{0}\"}}", quoteEscapedPartSearchstring);
            }

            SearchService service = new SearchService();
            // Custom items come from the search service for this repository. Each checked item
            // with template text adds its template, with every %(SearchTerm) replaced by the
            // quote-escaped bare term and a " | " prefix.
            CustomQuickSearchData[] searchableColumns = service.GetCustomQuickSearchItems(RepositoryName);

            string customSearchPart = string.Empty;
            foreach (CustomQuickSearchData customQuickSearch in searchableColumns)
            {
                if (customQuickSearch.IsChecked && !string.IsNullOrEmpty(customQuickSearch.Data))
                {
                    customSearchPart += string.Format(" | {0}", customQuickSearch.Data.Replace("%(SearchTerm)", quoteEscapedExactSearchString));
                }
            }

            // When no built-in flag is set, only the custom part is returned, with leading spaces
            // and pipes trimmed. For example, " | A | B" becomes "A | B". With neither built-in
            // clauses nor custom items, the result is an empty string.
            if (conditionBuilder.Length != 0)
                return conditionBuilder.ToString() + customSearchPart;
            else
                return customSearchPart.TrimStart(" |".ToCharArray());
        }


        /// <summary>
        /// Reduces the UI culture's short date pattern to its distinct letters, uppercased, in
        /// order of first appearance, dropping separators and repeats. For example, M/d/yyyy gives
        /// MDY and dd.MM.yyyy gives DMY. The listing service receives this string as the date
        /// format.
        /// </summary>
        private string GetSearchDateFormat()
        {
            string strRegionalDateFormat = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern;
            System.Collections.Generic.Dictionary<char, bool> UsedChars = new System.Collections.Generic.Dictionary<char, bool>();
            string strDateFormat = String.Empty;

            //Go through each character in regional date format to map out 'm', 'd', and 'y'
            for (int i = 0; i < strRegionalDateFormat.Length; i++)
            {
                char cUpper = char.ToUpper(strRegionalDateFormat[i]);
                if (char.IsLetter(cUpper) && !UsedChars.ContainsKey(cUpper))
                {
                    //Rebuild format according to server date format
                    strDateFormat += cUpper;
                    UsedChars.Add(cUpper, true);
                }
            }
            return strDateFormat;
        }

        /// <summary>
        /// Fetches one page of results starting at the 1-based position start and replaces the
        /// panel's children with one row per entry. With no handle, the query comes from the saved
        /// search name, then the raw query, then a quick search on SearchString. With a handle, the
        /// query stays null and the cached search is paged.
        /// </summary>
        protected void BuildListing(int start)
        {
            string query = null;

            if (string.IsNullOrEmpty(this.SearchHandle))
            {
                if (!string.IsNullOrEmpty(this.SearchName))
                {
                    // The saved-search lookup receives the URL-encoded name. A name with no stored
                    // definition yields an empty query string rather than null.
                    SearchDefinition search = SavedSearches.GetSearch(
                        RepositoryName, Server.UrlEncode(this.SearchName), this.SearchType);

                    if (null == search)
                        query = "";
                    else
                        query = SavedSearches.GetQueryStringFromSearch(
                            RepositoryName, search);
                }
                else if (!string.IsNullOrEmpty(this.SearchQuery))
                {
                    query = this.SearchQuery;
                }
                else
                {
                    query = GenerateQuickSearch(this.SearchString);    
                }
            }

            // Column settings are read from the LightColumns XML file for this repository. Its
            // folder columns are requested from the service and later turned into each row's
            // details text.
            LightColumns lightColumns = new LightColumns(Server.MapPath("../Config/LightColumns.xml"), this.RepositoryName);
            // The request asks for EntriesPerPage entries from start, passes the current handle
            // and listing ID, and sorts on a single score column.
            SearchListingDatum listing = SearchListings.GetSearchResultListing(Session, RepositoryName,
                GetSearchDateFormat(), query,
                this.EntriesPerPage, start, this.SearchHandle, this.ListingID,
                new List<SortColumn>(new SortColumn[] { new SortColumn(Column_Type.ctSCORE, false) }),
                true, lightColumns.RetrieveLightFolderColumns(), false, false);

            /* The listingid can change even if one wasn't sent to the web service.*/
            if (listing.listingid != ListingID)
                ListingID = listing.listingid;

            /* The search-handle can change even if one isn't sent to the web service. */
            if (!string.Equals(listing.searchhandle, SearchHandle))
                SearchHandle = listing.searchhandle;

            // Empty out all controls for the results, except for the header.
            ResultsListingPanel.Controls.Clear();

            // Rows are rendered only when the page holds entries. Otherwise the panel, paging
            // links and action section are hidden and a no-match message is shown.
            if (listing.count > 0)
            {
                /* Fill the results listing */
                WebAccessSession session = WebAccessSession.GetSessionObject();
                ActiveSearchListingObject activeSearchListingInfo = session.CurrentActiveSearchListingObject;
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
                LFConnection conn = db.CurrentConnection;
                // The view right is checked once per page and decides whether each row gets a
                // download link.
                bool canViewEdoc = conn.get_HasFeatureRight(Feature_Right.frLiteViewRight);

                ResultsListingPanel.Visible = true;
                int totalColumns = 0;
                int idIndex = 0;
                RequiredColumnIndices columnIndices = null;
                // A listing without required column indices falls back to the column count and
                // indices saved on the session's active search listing.
                if (null == listing.requiredColumnIndices)
                {
                    totalColumns = activeSearchListingInfo.ActiveSearchListingNumCols;
                    columnIndices = activeSearchListingInfo.ActiveSearchListingIndices;
                }
                else
                {
                    totalColumns = listing.columnNames.Length;
                    columnIndices = listing.requiredColumnIndices;
                }
                idIndex = columnIndices.idIndex;

                string[][] results = listing.result;

                // Sets the ActiveSearchListinginfo so the details page has context. Need to do this before entering the loop which could throw an exception.
                List<string> listingColumn = new List<string>();
                int numberOfAdditionalColumns = 0;
                // These defaults of 1 apply when the listing names no hit or rank column.
                int hitCountIndex = 1;
                int rankingIndex = 1;


                if (null != listing.columnNames)
                {
                    listingColumn = new List<string>(listing.columnNames);

                    // The localized Hits and Rank column names locate those columns, each stored
                    // one past its position in the name list. Each one found adds one additional
                    // column. For example, names [Name, Hits] give a hitCountIndex of 2 and one
                    // additional column.
                    if (listingColumn.Contains(StringTable.Localize(Column_Type.ctHITS)))
                    {
                        hitCountIndex = (listingColumn.IndexOf(StringTable.Localize(Column_Type.ctHITS)) + 1);
                        numberOfAdditionalColumns++;
                    }

                    if (listingColumn.Contains(StringTable.Localize(Column_Type.ctRANK)))
                    {
                        rankingIndex = (listingColumn.IndexOf(StringTable.Localize(Column_Type.ctRANK)) + 1);
                        numberOfAdditionalColumns++;
                    }

                    // All three values are written under the session's lock so they are set
                    // together. The else branch reads them back when the listing carries no column
                    // names.
                    lock (session.ActiveSearchListingLock)
                    {
                        session.ActiveSearchIncrement = numberOfAdditionalColumns;
                        session.ActiveSearchHitCountIndex = hitCountIndex;
                        session.ActiveSearchRankingIndex = rankingIndex;
                    }
                }
                else
                {
                    // the searchhandle assigned or listid matches

                    numberOfAdditionalColumns = activeSearchListingInfo.ActiveSearchIncrement;
                    hitCountIndex = activeSearchListingInfo.ActiveSearchHitCountIndex;
                    rankingIndex = activeSearchListingInfo.ActiveSearchRankingIndex;
                }

                for (int i = 0; i < results.Length; i++)
                {
                    // Each row array is addressed through the column indices; position 0 holds the
                    // display name.
                    string[] itemcols = results[i];

                    string itemid = itemcols[idIndex];
                    string displayName = itemcols[0];
                    string details = String.Empty;

                    // Extra configured columns begin after position 0 plus the hit and rank
                    // columns found. For example, with both found, index is 3.
                    int index = 1 + numberOfAdditionalColumns;

                    bool showComma = true;

                    // When context hits are off, the row's hit count appears as text, using the
                    // singular word only for exactly 1. An empty or unparsable count shows as 0
                    // with the plural word.
                    if (null != listing && listing.hitcount > 0 && !listing.ShowContextHits)
                    {
                        int hitCount = 0;
                        if (!string.IsNullOrEmpty(itemcols[hitCountIndex]))
                            int.TryParse(itemcols[hitCountIndex], out hitCount);
                        if (hitCount == 1)
                        {
                            details += "1 " + StringTable.GetString("HIT_LOWERCASE");
                        }
                        else
                        {
                            details += String.Format("{0} {1}", hitCount, StringTable.GetString("HITS_LOWERCASE"));
                        }
                        // showComma set to false records that details already holds text, so a
                        // separator goes before any extra column text.
                        showComma = false;
                    }
                    string additionalInfo = lightColumns.Output(itemcols, index, totalColumns);
                    if (!string.IsNullOrEmpty(additionalInfo))
                    {
                        if (!showComma)
                        {
                            details += lightColumns.Separator();
                        }
                        details += additionalInfo;
                    }
                    // build the results control
                    HtmlGenericControl resultsControl = new HtmlGenericControl("div");
                    LiteralControl checkbox = new LiteralControl();
                    // Checkbox IDs derive from the entry ID, and the label's for attribute points
                    // at that ID, so the label is tied to its checkbox. Every checkbox shares the
                    // name SelectedEntries, so a postback submits all selected IDs under one
                    // field.
                    string checkboxId = "check" + itemid;
                    checkbox.Text = string.Format("<input type='checkbox' id='{0}' name='SelectedEntries' value='{1}' />",
                        checkboxId, itemid);
                    resultsControl.Controls.Add(checkbox);
                    
                    HtmlGenericControl indexLabel = new HtmlGenericControl("label");
                    indexLabel.Attributes["for"] = checkboxId;
                    resultsControl.Controls.Add(indexLabel);

                    // add the icon
                    HtmlImage icon = new HtmlImage();
                    // The icon and tooltip come from the row's flags, extension, volume, template,
                    // type, lock owner, link target, color and disposition columns, plus the
                    // current user name.
                    IconParams iconParams = EntryHelper.GetIconFromListingParams(Server,
                        itemcols[columnIndices.flagIndex], itemcols[columnIndices.extIndex],
                        itemcols[columnIndices.volIndex], itemcols[columnIndices.templateIndex],
                        itemcols[columnIndices.typeIndex], false,
                        listing.DisableEdocIcons, listing.ColorByVolume,
                        itemcols[columnIndices.plockOwnerIndex], conn.UserName,
                        itemcols[columnIndices.lockOwnerIndex],
                        itemcols[columnIndices.linkToIndex],
                        itemcols[columnIndices.entryColorIndex],
                        itemcols[columnIndices.dispDateIndex],
                        itemcols[columnIndices.isDispIndex]);
                    icon.Alt = iconParams.Tooltip;
                    icon.Attributes["title"] = iconParams.Tooltip;

                    icon.Src = "../Assets/images/icons/" + iconParams.Src;

                    indexLabel.Controls.Add(icon);
                    indexLabel.Controls.Add(new LiteralControl(" "));

                    if (iconParams.LeftOverlay != null)
                    {
                        HtmlImage leftOverlay = new HtmlImage();
                        leftOverlay.Alt = iconParams.LeftOverlayTooltip;
                        // Overlay titles join the base tooltip with the overlay's own. The right
                        // overlay also includes the left overlay's tooltip when there is one,
                        // giving "A, B, C".
                        leftOverlay.Attributes["title"] = iconParams.Tooltip + ", " + iconParams.LeftOverlayTooltip;
                        leftOverlay.Attributes.Add("class", "OverlayIconLeft");
                        leftOverlay.Src = iconParams.LeftOverlay;
                        indexLabel.Controls.Add(leftOverlay);
                    }

                    if (iconParams.RightOverlay != null)
                    {
                        HtmlImage rightOverlay = new HtmlImage();
                        rightOverlay.Alt = iconParams.RightOverlayTooltip;
                        rightOverlay.Attributes["title"] = iconParams.Tooltip + ((iconParams.LeftOverlayTooltip != null) ? (", " + iconParams.LeftOverlayTooltip) : "") + ", " + iconParams.RightOverlayTooltip;
                        rightOverlay.Attributes.Add("class", "OverlayIconRight");
                        rightOverlay.Src = iconParams.RightOverlay;
                        indexLabel.Controls.Add(rightOverlay);
                    }

                    HtmlAnchor linkAnchor = new HtmlAnchor();

                    // When bit 0x100 of the entry flags is set, the row links to the folder
                    // listing. Otherwise it opens the document view and passes along the search
                    // handle.
                    int flags = int.Parse(itemcols[columnIndices.flagIndex]);
                    if ((flags & 0x100) > 0)
                    {
                        linkAnchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", this.RepositoryName, itemid);
                    }
                    else
                    {
                        linkAnchor.HRef = string.Format("DocumentView.aspx?db={0}&id={1}&search={2}",
                                                    this.RepositoryName, itemid, this.SearchHandle);
                    }

                    // Unicode direction marks around the HTML-encoded name follow the direction
                    // given by the string table, keeping the name's direction stable beside
                    // surrounding text.
                    if (StringTable.GetString("_DIRECTION") == "rtl")
                    {
                        linkAnchor.InnerHtml = "&rlm;" + Server.HtmlEncode(displayName) + "&rlm;";
                    }
                    else
                    {
                        linkAnchor.InnerHtml = "&lrm;" + Server.HtmlEncode(displayName) + "&lrm;";
                    }

                    indexLabel.Controls.Add(linkAnchor);

                    // If exporting enabled, add a download link.
                    if (canViewEdoc && !String.IsNullOrEmpty(itemcols[columnIndices.extIndex]))
                    {
                        {
                            HtmlGenericControl textLabel = new HtmlGenericControl("span");
                            textLabel.InnerHtml = "&nbsp;(";
                            indexLabel.Controls.Add(textLabel);

                            HtmlAnchor downloadLink = new HtmlAnchor();
                            downloadLink.HRef = String.Format("ExportAction.aspx?db={0}&id={1}&listing={2}&handle={3}&start={4}", RepositoryName, itemid, this.ListingID, this.SearchHandle, start);
                            downloadLink.InnerHtml = (StringTable.GetString("DOWNLOAD"));
                            indexLabel.Controls.Add(downloadLink);

                            HtmlGenericControl textLabel2 = new HtmlGenericControl("span");
                            textLabel2.InnerHtml = ")";
                            indexLabel.Controls.Add(textLabel2);
                        }
                    }

                    // add the details
                    HtmlGenericControl lightText = new HtmlGenericControl("span");
                    lightText.Attributes["class"] = "Details";
                    lightText.InnerHtml = details;

                    indexLabel.Controls.Add(new LiteralControl(" "));
                    indexLabel.Controls.Add(lightText);

                    // The row is added before its context div, so context appears directly below
                    // its entry.
                    ResultsListingPanel.Controls.Add(resultsControl);

                    // check for any context
                    if (listing.ShowContextHits)
                    {
                        // Context is fetched only when the listing reports hits and this row's hit
                        // count parses above zero.
                        int hits = 0;
                        if (listing.hitcount > 0 && !string.IsNullOrEmpty(itemcols[hitCountIndex]))
                        {
                            int.TryParse(itemcols[hitCountIndex], out hits);
                        }
                        if (hits > 0)
                        {
                            HtmlGenericControl contextControl = new HtmlGenericControl("div");
                            contextControl.Attributes["class"] = "Context";

                            try
                            {
                                // show the contexts
                                ContextHitListingDatum contextListing =
                                    SearchListings.GetContextHitListing(Session, RepositoryName,
                                    int.Parse(itemid), null, this.HitsToShow, 1, this.SearchHandle);
                                string contextText = "";
                                for (int t = 0; t < contextListing.count; t++)
                                {
                                    // Empty ContextHit spans are stripped, and a snippet that
                                    // still contains a highlighted hit is followed by an ellipsis.
                                    string contextHit = contextListing.result[t].context.Replace("<span class=\"ContextHit\"></span>", "");
                                    contextText += contextHit;
                                    if (!String.IsNullOrEmpty(contextHit) && contextHit.Contains("class=\"ContextHit\""))
                                        contextText += "...";
                                }

                                // When no snippet text remains, or the text contains highlighted
                                // hits, the count is appended in parentheses. For example, 3 hits
                                // gives "(3 hits)".
                                if (string.IsNullOrEmpty(contextText) || contextText.Contains("class=\"ContextHit\""))
                                {
                                    if (int.Parse(itemcols[hitCountIndex]) == 1)
                                    {
                                        contextText += string.Format("(1 {0})",
                                           StringTable.GetString("HIT_LOWERCASE"));
                                    }
                                    else
                                    {
                                        contextText += string.Format("({0} {1})", itemcols[hitCountIndex],
                                           StringTable.GetString("HITS_LOWERCASE"));
                                    }
                                }

                                // If the service returned more result entries than its count, the
                                // first entry's context replaces everything built above, hit count
                                // included.
                                if (null != contextListing.result &&
                                    contextListing.result.Length > contextListing.count)
                                    contextText = contextListing.result[0].context;

                                contextControl.InnerHtml = contextText;
                            }
                            catch (Exception ex)
                            {
                                // A failure fetching context shows the encoded message, column 2
                                // and the hit wording inside this row's context div. The other
                                // rows still render.
                                Exception e = ErrorHandler.Standardize(ex);
                                contextControl.InnerHtml = string.Format("<b>{0}</b> ({1} {2})",
                                    Server.HtmlEncode(e.Message), itemcols[2], int.Parse(itemcols[hitCountIndex]) == 1 ? StringTable.GetString("HIT_LOWERCASE") : StringTable.GetString("HITS_LOWERCASE"));
                            }

                            ResultsListingPanel.Controls.Add(contextControl);
                        }
                    }
                }

                // The summary shows the first and last positions and the total. For example, start
                // 11, count 10 and total 42 give 11, 20 and 42, with the singular entry word only
                // when the total is 1.
                SummaryText.InnerText = String.Format(Obnevio.WebAccess.Resources.StringTable.GetString("FOLDER_LISTING_SUMMARY_TEXT_FORMATTER"),
                    listing.start, listing.start + listing.count - 1, listing.total,
                    listing.total == 1 ? Obnevio.WebAccess.Resources.StringTable.GetString("ENTRY_LOWERCASE") : Obnevio.WebAccess.Resources.StringTable.GetString("ENTRIES_LOWERCASE"));

                if (listing.hitcount > 0)
                {
                    SummaryText.InnerText += string.Format(" ({0} {1})",
                        listing.hitcount, listing.hitcount == 1 ? Obnevio.WebAccess.Resources.StringTable.GetString("HIT_LOWERCASE") : Obnevio.WebAccess.Resources.StringTable.GetString("HITS_LOWERCASE"));
                }
                // Paging links repeat how the search was specified: saved name and type, or
                // keyword. A raw query is not added; the listing ID and handle travel in every
                // link.
                string queryVariable = "";
                if (!string.IsNullOrEmpty(SearchName))
                {
                    queryVariable = "&searchname=" + Server.UrlEncode(this.SearchName);
                    if (!string.IsNullOrEmpty(SearchType))
                        queryVariable += "&type=" + SearchType;
                }
                else if (!string.IsNullOrEmpty(SearchString))
                {
                    queryVariable = "&q=" + Server.UrlEncode(SearchString);
                }
                // next and previous page navigation
                if (start == 1)
                {
                    PreviousLink.Visible = false;
                }
                else
                {
                    // Avoids back paging outside of repository entries
                    PreviousLink.Visible = true;
                    // Previous starts EntriesPerPage earlier but never below 1. For example, start
                    // 6 with 10 per page gives 1.
                    int index = Math.Max(start - this.EntriesPerPage, 1);

                    PreviousLink.InnerText = string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("PREVIOUS_X_FORMATTER"), this.EntriesPerPage);
                    PreviousLink.HRef = string.Format("SearchResults.aspx?db={0}{3}&start={4}&listing={1}&handle={2}",
                                                       RepositoryName, this.ListingID, SearchHandle, queryVariable, index);
                }

                // Next is hidden when this page ends exactly at the total. Otherwise it starts
                // right after the last entry shown; for example, start 11 with 10 shown gives 21.
                if (start + listing.count - 1 == listing.total)
                {
                    NextLink.Visible = false;
                }
                else
                {
                    //record next page. 
                    int index = start + listing.count;

                    NextLink.InnerText = string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("NEXT_X_FORMATTER"), this.EntriesPerPage);
                    NextLink.HRef = string.Format("SearchResults.aspx?db={0}{3}&start={4}&listing={1}&handle={2}",
                                                    RepositoryName, this.ListingID, SearchHandle, queryVariable, index);
                }
            }
            else
            {
                /* No results were retrieved */
                ResultsListingPanel.Visible = false;
                // With no entries, the paging links and action section are hidden, because there
                // is nothing to page or act on.
                SummaryText.InnerText = Obnevio.WebAccess.Resources.StringTable.GetString("NO_ENTRIES_WERE_FOUND_MATCHING_THE_CRITERIA");
                this.PreviousLink.Visible = false;
                this.NextLink.Visible = false;
                this.ActionSection.Visible = false;
            }
        }
    }
}
