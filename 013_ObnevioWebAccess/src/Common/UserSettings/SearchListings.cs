using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common.UserSettings
{
    /// <summary>A page of search results for the browser.</summary>
    public class SearchListingDatum
    {
        public int listingid;
        public string searchhandle;
        public int start;
        public int count;
        public int total;
        /// <summary>The hits of the full text search in all.</summary>
        public int hitcount;
        public string[] columnNames;
        public string[][] result;
        public RequiredColumnIndices requiredColumnIndices;
        public bool ShowContextHits;
        public bool ColorByVolume;
        public bool DisableEdocIcons;
    }

    /// <summary>Runs searches and pages through their results (kept in the session by listing ID).</summary>
    public static class SearchListings
    {
        internal class KeptSearch
        {
            public string Handle;
            public LFSearch Search;
            public LFSearchResultListing Listing;
            public Listings.Layout Layout;
        }

        /// <summary>A new repository search with the user's search settings.</summary>
        internal static LFSearch NewSearch(LFDatabase database, UserSettings settings, string query)
        {
            LFSearch search = database.CreateSearch();
            search.Command = query;
            // Shortcuts are included only for the exact value "Yes", compared case-sensitively.
            search.IncludeShortcut = string.Equals(settings["[SEARCH]IncludeShortcuts"], "Yes");
            search.EnableStemming = settings.Search_EnableStemming;
            // A collation is set only when the user turned the default off.
            if (!settings.Search_UseDefaultCollation)
            {
                search.ComparisonCollation = settings.Search_CollationRule;
            }
            return search;
        }

        public static SearchListingDatum GetSearchResultListing(HttpSessionState session, string repositoryName, string dateFormat, string query, int count, int start,
            string searchHandle, int listingId, List<SortColumn> sortColumns, bool isLight)
        {
            return GetSearchResultListing(session, repositoryName, dateFormat, query, count, start, searchHandle, listingId, sortColumns, isLight, null, false, false);
        }

        /// <summary>
        /// A page of search results. Without a handle the query is run (with
        /// <paramref name="searchWithin"/>, within the results of the handle's search); a listing
        /// ID the session holds is paged again. The shown columns are <paramref name="columns"/>,
        /// as given, else the user's search columns (less the name), after the name and the hit count
        /// (the query API reads the hit count there).
        /// </summary>
        public static SearchListingDatum GetSearchResultListing(HttpSessionState session, string repositoryName, string dateFormat, string query, int count, int start,
            string searchHandle, int listingId, List<SortColumn> sortColumns, bool isLight, List<Column> columns, bool searchWithin, bool isSearchWithinRetry)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            LFDatabase database = webAccessSession.ConnectionManager.GetRepositoryByName(repositoryName);
            UserSettings settings = webAccessSession.ConnectionManager.GetUserSettings(database);
            KeptSearch kept;
            lock (webAccessSession.Listings)
            {
                object found;
                webAccessSession.Listings.TryGetValue(listingId, out found);
                // An ID holding anything other than a kept search counts as not found.
                kept = found as KeptSearch;
            }
            // A kept listing is paged again unless a handle is given that differs from the one it
            // was built for. Any other case builds a new listing under a new ID.
            if (kept == null || (!string.IsNullOrEmpty(searchHandle) && kept.Handle != searchHandle))
            {
                LFSearch search;
                // Without a handle, or when searching within, the query runs as a new search.
                // Otherwise the cached search under the handle gets a new listing, e.g. with
                // another sort.
                if (string.IsNullOrEmpty(searchHandle) || searchWithin)
                {
                    string command = query;
                    if (searchWithin && !string.IsNullOrEmpty(searchHandle))
                    {
                        // E.g. a cached command a and a query b give "(a) & (b)". The brackets
                        // keep each query's operators inside its own half.
                        command = "(" + webAccessSession.SearchCache.GetSearch(searchHandle).Command + ") & (" + query + ")";
                    }
                    search = NewSearch(database, settings, command);
                    if (!string.IsNullOrEmpty(dateFormat))
                    {
                        search.DateFormat = dateFormat;
                    }
                    searchHandle = webAccessSession.SearchCache.BeginSearch(search, true, new SearchInfo());
                }
                else
                {
                    search = webAccessSession.SearchCache.GetSearch(searchHandle);
                }
                LFSearchListingParams parameters = new LFSearchListingParamsClass();
                // Only repository columns sort the listing; field sort columns are passed over.
                foreach (SortColumn sort in (sortColumns ?? new List<SortColumn>()).Where(s => s.Type == ColType.SystemColumn))
                {
                    parameters.AddColumnTypeToSortBy(sort.SystemType, sort.SortAscending ? Sort_Direction.SortAscending : Sort_Direction.SD_DESCENDING);
                }
                LFSearchResultListing listing = search.GetSearchResultListing(parameters, 0);
                List<Column> shown = new List<Column> { new Column(Column_Type.Name, 0), new Column(Column_Type.ctHITS, 0) };
                shown.AddRange((columns ?? new SearchColumnListing().GetColumnListing(settings, webAccessSession))
                    .Where(c => !(c.Type == ColType.SystemColumn && (columns == null && c.SystemType == Column_Type.Name || c.SystemType == Column_Type.ctHITS || c.SystemType == Column_Type.ctRANK))));
                kept = new KeptSearch { Handle = searchHandle, Search = search, Listing = listing, Layout = Listings.Layout.Of(shown) };
                // A built listing gets a new ID, not the one passed in, so the browser must page
                // with the returned listingid.
                listingId = ListingIds.Next();
                lock (webAccessSession.Listings)
                {
                    webAccessSession.Listings[listingId] = kept;
                }
                // This is set only when a listing is built; paging a kept listing leaves it as it
                // was.
                webAccessSession.CurrentActiveSearchListingObject = new ActiveSearchListingObject
                {
                    ActiveSearchListing = listing,
                    ActiveSearchListingParams = parameters,
                    ActiveSearchListingIndices = kept.Layout.Indices,
                    ActiveSearchListingNumCols = kept.Layout.Columns.Count
                };
            }
            // Rows are numbered from 1, and a start of 0 or less reads from the first row. The
            // returned count is the rows actually read, which can be fewer than asked at the end.
            start = Math.Max(1, start);
            string[][] rows = Listings.Rows(kept.Listing, kept.Layout, start, count);
            return new SearchListingDatum
            {
                listingid = listingId,
                searchhandle = kept.Handle,
                start = start,
                count = rows.Length,
                total = kept.Listing.RowCount,
                hitcount = kept.Search.TotalHits,
                // the Light pages show the name (cell 0) themselves and read name k of the rest at cell k + 1
                columnNames = isLight ? kept.Layout.Names.Skip(1).ToArray() : kept.Layout.Names,
                result = rows,
                requiredColumnIndices = kept.Layout.Indices,
                ShowContextHits = string.Equals(settings["[SETTINGS]DisplayContextLines"], "Yes"),
                ColorByVolume = string.Equals(settings["[SETTINGS]DocumentIconType"], "2"),
                DisableEdocIcons = string.Equals(settings["[SETTINGS]UseDocumentIcons"], "Yes")
            };
        }

        /// <summary>As <see cref="GetSearchResultListing(HttpSessionState,string,string,string,int,int,string,int,List{SortColumn},bool,List{Column},bool,bool)"/>; <paramref name="showContextHits"/> overrides the user's setting.</summary>
        public static SearchListingDatum GetSearchResultListingEx(HttpSessionState session, string repositoryName, string dateFormat, string query, int count, int start,
            string searchHandle, int listingId, List<SortColumn> sortColumns, bool isLight, List<Column> columns, bool searchWithin, bool isSearchWithinRetry, bool showContextHits)
        {
            SearchListingDatum listing = GetSearchResultListing(session, repositoryName, dateFormat, query, count, start, searchHandle, listingId, sortColumns, isLight, columns, searchWithin, isSearchWithinRetry);
            listing.ShowContextHits = showContextHits;
            return listing;
        }

        /// <summary>Stops paging a search: its listing is dropped.</summary>
        public static bool CancelSearch(HttpSessionState session, string searchHandle, int listingId)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            lock (webAccessSession.Listings)
            {
                // Returns false when the session held no listing under the ID. Only the listing is
                // removed; the search stays in the search cache.
                return webAccessSession.Listings.Remove(listingId);
            }
        }

        /// <summary>
        /// The lines of a document where a search found its words, the found words marked with
        /// &lt;span class="ContextHit"&gt;. Without a handle the query is searched first.
        /// </summary>
        public static ContextHitListingDatum GetContextHitListing(HttpSessionState session, string repositoryName, int entryId, string query, int count, int start, string searchHandle)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            LFSearch search;
            // A handle the cache no longer holds counts as none: the query is searched again and
            // the new handle returned.
            if (string.IsNullOrEmpty(searchHandle) || !webAccessSession.SearchCache.HasSearch(searchHandle))
            {
                LFDatabase database = webAccessSession.ConnectionManager.GetRepositoryByName(repositoryName);
                search = NewSearch(database, webAccessSession.ConnectionManager.GetUserSettings(database), query);
                searchHandle = webAccessSession.SearchCache.BeginSearch(search, true, new SearchInfo());
            }
            else
            {
                search = webAccessSession.SearchCache.GetSearch(searchHandle);
            }
            LFContextHitListing hits = search.GetContextHitListing(entryId, 0);
            start = Math.Max(1, start);
            // E.g. start 1, count 10 and 4 lines give rows 1 to 4. A count of 0 or less gives no
            // rows.
            int last = Math.Min(hits.RowCount, start + Math.Max(0, count) - 1);
            List<ContextHitDatum> result = new List<ContextHitDatum>();
            for (int row = start; row <= last; row++)
            {
                LFContextHit hit = hits.get_ContextHit(row);
                result.Add(new ContextHitDatum { page = hit.PageNumber, context = Mark(hit) });
            }
            return new ContextHitListingDatum { start = start, count = result.Count, total = hits.RowCount, searchhandle = searchHandle, result = result.ToArray() };
        }

        /// <summary>
        /// Highlights are applied in offset order and clamped to the line. A second highlight that
        /// overlaps the first starts where the first ended, so no text repeats. All line text is
        /// HTML-encoded; only the span tags are raw. E.g. "alpha beta" with a highlight at 6 of
        /// length 4 gives "alpha &lt;span class="ContextHit"&gt;beta&lt;/span&gt;".
        /// </summary>
        static string Mark(ILFContextHit hit)
        {
            string line = hit.OutputLine ?? "";
            List<Tuple<int, int>> marks = new List<Tuple<int, int>>();
            if (hit.LengthOfFirstHighlight > 0) marks.Add(Tuple.Create(hit.OffsetOfFirstHighlightWithinLine, hit.LengthOfFirstHighlight));
            if (hit.LengthOfSecondHighlight > 0) marks.Add(Tuple.Create(hit.OffsetOfSecondHighlightWithinLine, hit.LengthOfSecondHighlight));
            System.Text.StringBuilder html = new System.Text.StringBuilder();
            int position = 0;
            foreach (Tuple<int, int> mark in marks.OrderBy(m => m.Item1))
            {
                int from = Math.Max(position, Math.Min(line.Length, mark.Item1));
                int to = Math.Min(line.Length, mark.Item1 + mark.Item2);
                html.Append(HttpUtility.HtmlEncode(line.Substring(position, from - position)));
                html.Append("<span class=\"ContextHit\">").Append(HttpUtility.HtmlEncode(line.Substring(from, Math.Max(0, to - from)))).Append("</span>");
                position = Math.Max(position, to);
            }
            html.Append(HttpUtility.HtmlEncode(line.Substring(position)));
            return html.ToString();
        }
    }

    static class ListingIds
    {
        static int s_next;
        /// <summary>
        /// Increment is atomic, so concurrent requests never get the same ID. The first ID is
        /// 1000001.
        /// </summary>
        public static int Next() { return System.Threading.Interlocked.Increment(ref s_next) + 1000000; }
    }
}

namespace Obnevio.WebAccess.Common.Search
{
    /// <summary>A page of the lines where a search found its words in a document.</summary>
    public class ContextHitListingDatum
    {
        public int start;
        public int count;
        public int total;
        public string searchhandle;
        public Util.ContextHitDatum[] result;
    }

    /// <summary>Where a found word is on its page (line, word within the line, length).</summary>
    public class ContextHitLocation
    {
        public int offsetlineonpage;
        public int offsetwordonline;
        public int wordlength;
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>A line where a search found its words (HTML, the words in a "ContextHit" span), and its page.</summary>
    public class ContextHitDatum
    {
        public int page;
        public string context;
    }
}
