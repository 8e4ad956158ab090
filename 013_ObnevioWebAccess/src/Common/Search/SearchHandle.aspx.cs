/*
 * Runs a repository search for an embedded viewer and hands the outcome to client script as a
 * JavaScript call stored in one of three fields. Without type lfql it either starts a full-text
 * search in the session's search cache and returns its handle for a document or the first 100
 * document and shortcut rows, or, given a handle, turns that search's context hits in one document
 * into page positions. With type lfql it runs the command as a query and returns entry_name and
 * entry_id per row. Errors in the main block are rethrown through ErrorHandler.Standardize.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Util;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common;
using System.Web.Mobile;
using System.Web.Hosting;
using System.Web.Script.Serialization;
using System.Globalization;

namespace Obnevio.WebAccess.Common.Search
{
    public partial class SearchHandle : System.Web.UI.Page
    {
        /// <summary>
        /// Script call strings; a successful request sets exactly one: searchHandle for a new
        /// search on a document, contextHitString for a handle, repositorySearch for a listing or
        /// lfql result.
        /// </summary>
        protected string searchHandle;
        protected string contextHitString;
        protected string repositorySearch;

        /// <summary>
        /// Integer text becomes a bare number literal and anything else a JSON string, so the id is
        /// valid script either way; e.g. " 42" gives 42, "-7" gives -7, "a1" gives a quoted "a1",
        /// and a missing id gives null.
        /// </summary>
        private static string ToScriptValue(string value)
        {
            int number;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return new JavaScriptSerializer().Serialize(value);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // If was in the database repository.
            string repoName = Request.QueryString.Get("db");
            string searchString = Request.QueryString.Get("search");
            string handle = Request.QueryString.Get("handle");
            // Convert.ToInt32 maps a missing docId to 0, which selects the listing rather than the
            // document callback; a non-numeric value throws before the try block.
            int docID = Convert.ToInt32(Request.QueryString.Get("docId"));
            string id = Request.QueryString.Get("id");
            string command = Request.QueryString.Get("command");
            string type = Request.QueryString.Get("type");

            String dateMask = "MDY";
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new JavaScriptSerializer();
			
            bool allowUserToBeConnected = Common.ConnectionManager.CheckConnected(Session, Server, Request, Response, repoName, "DocInfoLogin.aspx?Id=" + id);
            bool isCallback = this.Page.IsCallback;
            // On a callback the transfer is skipped even when not connected, and processing goes
            // on with the session as it is.
            if (!isCallback && !allowUserToBeConnected)
            {
                // Server.Transfer ends the current request, so nothing below runs for an
                // unconnected non-callback request.
                Server.Transfer("DocInfoLogin.aspx?Id=" + id);
            }

            try
            {
                Common.Util.WebAccessSession wasession = Common.Util.WebAccessSession.GetSessionObject();
                SearchCache searchCache = wasession.SearchCache;

                LFDatabase repo = wasession.ConnectionManager.GetRepositoryByName(repoName);
                Common.UserSettings.UserSettings userSettings = wasession.ConnectionManager.GetUserSettings(repo);

                if (String.IsNullOrEmpty(command))
                {
                    // With no explicit command, builds three alternatives joined by |, each with
                    // embedded double quotes doubled; e.g. search tax gives ("tax" |
                    // {[]:[]="*tax*"} | {[]:[]="tax"}). A missing search value makes Replace throw
                    // here.
                    command = "(\"" + searchString.Replace("\"", "\"\"") + "\" | {[]:[]=\"*" + searchString.Replace("\"", "\"\"") + "*\"} | {[]:[]=\"" + searchString.Replace("\"", "\"\"") + "\"})";
                }

                // Any type other than lfql, compared after ToLower, and also no type at all, takes
                // the full-text path.
                if (String.IsNullOrEmpty(type) || !type.ToLower().Equals("lfql"))
                {
                    if (String.IsNullOrEmpty(handle))
                    {
                        // If there was a database search, execute that search.
                        // construct the Obnevio command string
                        LFSearch search = repo.CreateSearch();

                        // The stored option is read as a Fuzzy_Type number; FUZZY_PERCENT applies
                        // only when the setting is absent, since a present but non-numeric value
                        // leaves TryParse's 0 in fuzzyType.
                        String fuzzy = userSettings["[SEARCH]Option"];
                        Int32 fuzzyType = (Int32)Fuzzy_Type.FUZZY_PERCENT; //Fuzzy_Type.FUZZY_PERCENT by default.
                        if (fuzzy != null)
                        {
                            Int32.TryParse(fuzzy, out fuzzyType);
                        }
                        Fuzzy_Type fuzzy_type = (Fuzzy_Type)fuzzyType;
                        search.Fuzzy = fuzzy_type;
                        String fuzzyErrorString = userSettings["[SEARCH]Error"];
                        switch (fuzzy_type)
                        {
                            case Fuzzy_Type.FUZZY_HALF:
                                int fuzzyLetterNum = 1;
                                if (fuzzyErrorString != null)
                                {
                                    // if caller does not specify a preferred such a number we use the default value.
                                    int.TryParse(fuzzyErrorString, out fuzzyLetterNum);
                                }
                                // A non-numeric error setting leaves 0 from TryParse rather than
                                // the default of 1 letter here, or 25 percent in the next case.
                                search.FuzzyLetterNum = fuzzyLetterNum;
                                break;
                            case Fuzzy_Type.FUZZY_PERCENT:
                                int fuzzyPercent = 25;
                                if (fuzzyErrorString != null)
                                {
                                    // if caller does not specify a preferred such a number we use the default value.
                                    int.TryParse(fuzzyErrorString, out fuzzyPercent);
                                }
                                search.FuzzyPercent = fuzzyPercent;
                                break;
                            case Fuzzy_Type.FUZZY_NO:
                            default:
                                break;
                        }

                        if (!String.IsNullOrEmpty(dateMask))
                        {
                            search.DateFormat = dateMask;
                        }

                        //include shortcut based on setting
                        search.IncludeShortcut = String.Equals(userSettings["[SEARCH]IncludeShortcuts"], "Yes");
                        search.Command = command;
                        // A custom collation rule is applied only when the user has turned off the
                        // default collation.
                        if (!userSettings.Search_UseDefaultCollation)
                        {
                            search.ComparisonCollation = userSettings.Search_CollationRule;
                        }

                        // The search is registered in the session cache; the returned handle is
                        // what a later request passes back to reach the context-hit branch below.
                        handle = searchCache.BeginSearch(search, true, new SearchInfo());

                        if (docID > 0) // If they specify a Document we perform a search with the contextual results
                        {
                            // Only the encoded handle and the id go back here; no listing rows are
                            // fetched for a document search.
                            searchHandle = string.Format("LF.EmbedViewController.searchDocCallback(\"{0}\",{1});", HttpUtility.JavaScriptStringEncode(handle), ToScriptValue(id));
                        }
                        else
                        {
                            // get first batch of results
                            SearchListingDatum searchResult = SearchListings.GetSearchResultListing(this.Page.Session, repoName, dateMask, command, 100, 1, handle, -1, new List<SortColumn>() { new SortColumn(Column_Type.SHORTNAME, true) }, true);
                            // The listing holds up to 100 rows starting at row 1 with a shortname
                            // sort column; only rows whose type column reads Document or Shortcut
                            // are kept.
                            List<string[]> results = new List<string[]>();
                            RequiredColumnIndices requiredColumnIndices = searchResult.requiredColumnIndices;
                            int idColumn = requiredColumnIndices.idIndex, typeColumn = requiredColumnIndices.typeIndex;
                            // Rows are filtered only when the type column index is above 0;
                            // otherwise results stays empty and the callback gets [].
                            if (typeColumn > 0)
                            {
                                for (int j = 0; j < searchResult.result.Length; j++)
                                {
                                    String resultType = searchResult.result[j][typeColumn];
                                    if (resultType.Equals("Document") || resultType.Equals("Shortcut"))
                                    {
                                        results.Add(searchResult.result[j]);
                                    }
                                }
                            }
                            string jsonRes = serializer.Serialize(results);
                            // false marks a full-text result, and idColumn gives the client the
                            // index of the id column in each row array.
                            repositorySearch = string.Format("LF.EmbedViewController.searchRepoCallback({0},false,{1},\"{2}\",{3});", jsonRes, ToScriptValue(id), HttpUtility.JavaScriptStringEncode(repoName), idColumn); 
                        }
                    }
                    else
                    {
                        // If there was a handle provides, perform a contextual search.
                        Dictionary<String, Object> res = new Dictionary<string, object>();

                        LFSearch search = searchCache.GetSearch(handle);
                        // Context hits are read from the cached search for this handle, limited to
                        // the document docId.
                        ILFContextHitListing contextHits = search.GetContextHitListing(docID, 0); //We dont need attrib value here.
                        int rowCount = contextHits.RowCount;
                        int firstRow = 1;
                        ContextHitListingDatum returnVal = new ContextHitListingDatum();
                        returnVal.start = firstRow;
                        returnVal.count = rowCount;
                        returnVal.total = rowCount;
                        returnVal.searchhandle = handle;
                        returnVal.result = new ContextHitDatum[rowCount];
                        ArrayList offsetList = new ArrayList();
                        ArrayList pageList = new ArrayList();
                        int i;
                        // Index 0 of all three lists is a placeholder, so the loops can start at
                        // firstRow (1) and numberHits subtracts 1 for it.
                        offsetList.Add(0);
                        pageList.Add(0);
                        ArrayList highlightOffset = new ArrayList();
                        highlightOffset.Add(null);
                        if (rowCount > 0)
                        {
                            contextHits.PreloadData(firstRow, rowCount);
                            // Rows are 1-based; only rows of type HIT add an offset and a page, so
                            // the lists can end up shorter than rowCount.
                            for (i = firstRow; i <= rowCount; i++)
                            {
                                // Go through each hit as an offset into the output.
                                ILFContextHit hit = contextHits.get_ContextHit(i);
                                if (hit.HitType == Hit_Type.HIT)
                                {
                                    offsetList.Add(hit.OffsetOfOutputLineWithinPage);
                                    pageList.Add(hit.PageNumber);
                                }
                            }
                            //if no hits then do not calculate left and top

                            int termlen = searchString.Length;
                            // Each highlight spans from the hit's offset for the length of the raw
                            // search string; e.g. term tax at offset 120 covers offsets 120 to
                            // 123.
                            for (i = firstRow; i <= (offsetList.Count - 1); i++)
                            {
                                int[] hitPair = new int[3]; //{page, left, top};
                                LFDocumentPages pages = wasession.GetPages(repoName, docID);
                                LFPage page = pages[(int)pageList[i]];
                                LFRectangle[] bounding = AnnotationUtil.getRectsFromStartEnd(page, (int)offsetList[i], (int)offsetList[i] + termlen);
                                // Only the first rectangle is converted to display DPI and kept as
                                // {page, left, top}; a hit with no rectangles is dropped.
                                if (bounding.Length > 0)
                                {
                                    RectangleInfo displayBounding = AnnotationUtil.ConvertDisplayDPI(page, bounding[0]);
                                    hitPair[0] = (int)pageList[i];
                                    hitPair[1] = displayBounding.Left;
                                    hitPair[2] = displayBounding.Top;
                                    highlightOffset.Add(hitPair);
                                }
                            }
                        }

                        // Counts the hits that produced a position; e.g. three HIT rows, one of
                        // them without rectangles, give a list of null plus two triples and
                        // numberHits 2.
                        res["numberHits"] = highlightOffset.Count - 1;
                        res["contextHits"] = highlightOffset;
                        String jsonRes = serializer.Serialize(res);
                        // contextHits is serialized with its leading null, so the client finds the
                        // positions from index 1.
                        contextHitString = string.Format("LF.EmbedViewController.contextHitCallback({0},{1}); ", jsonRes, ToScriptValue(id));
                    }
                }
                else
                {
                    // validate the LFQL, if sql: doesn't contain both entry_name and entry_id in the lf.entry table throw an exception
                    int nameIndex = command.IndexOf("entry_name"), idIndex = command.IndexOf("entry_id");
                    // Both names only have to appear somewhere in the command text; the check is a
                    // substring search, not a parse.
                    if (nameIndex < 0 || idIndex < 0)
                    {
                        throw new Exception("Query must contain entry_name and entry_id from lf.entry table");
                    }
                    LFQuery query = repo.CreateQuery();
                    query.Command = command;
                    query.BeginSearch(true);
                    LFSO91Lib.Search_Status status = query.SearchStatus;
                    // Polls until the status leaves SEARCHING, which holds the request for the
                    // whole query.
                    while (status == Search_Status.SEARCHING)
                    {
                        status = query.UpdateSearchStatus();
                    }
                    LFQueryResult qResult = query.GetResult();

                    ArrayList returnItems = new ArrayList();
                    // Each row yields one [name, id] pair; a column is matched when its name
                    // contains entry_name or entry_id, and a slot with no matching column stays
                    // null.
                    while (qResult.Next())
                    {
                        int l, m = qResult.ColumnCount; // m: number of columns
                        object[] returnItem = new object[2]; // returning 2 column based on the requirement: entry_name and entry_id
                        for (l = 1; l <= m; l++)
                        {
                            LFQueryColumn queryColumn = (LFQueryColumn)qResult.GetColumnByIndex(l);
                            string columnName = qResult.GetColumnNameByIndex(l);
                            if (columnName.IndexOf("entry_name") >= 0)
                            {
                                string entry_name = queryColumn.String;
                                returnItem[0] = entry_name;
                            }
                            else if (columnName.IndexOf("entry_id") >= 0)
                            {
                                int entry_id = queryColumn.Int;
                                // The first entry_id column in a row wins, while a later
                                // entry_name column overwrites an earlier one.
                                if (returnItem[1] == null)
                                {
                                    returnItem[1] = entry_id;
                                }
                            }
                        }
                        returnItems.Add(returnItem);
                    }
                    string jsonRes = serializer.Serialize(returnItems);
                    // true marks a query result, and no id column index is passed because each
                    // pair already holds the id at position 1.
                    repositorySearch = String.Format("LF.EmbedViewController.searchRepoCallback({0},true,{1},\"{2}\");", jsonRes, ToScriptValue(id), HttpUtility.JavaScriptStringEncode(repoName));
                    // The query is disposed only after its results have been serialized.
                    query.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Every exception in the block, including the lfql validation failure, is rethrown
                // as whatever ErrorHandler.Standardize returns.
                throw ErrorHandler.Standardize(ex);
            }

        }
    }
}
