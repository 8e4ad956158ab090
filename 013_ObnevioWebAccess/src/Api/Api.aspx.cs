/*
 * Serves a JSON endpoint driven by the query string over a repository. OnLoad reads the
 * parameters, checks the session's connection through CheckConnected, and then picks one of four
 * lookups in a fixed order: entry ID, folder, LFQL text, advanced search. GetEntryInfo and
 * GetFolderSearch only build an advanced-search string and hand it to RunASQuery, which pages
 * through a search listing; RunLFQLQuery runs its query directly. Both runners serialize a list of
 * per-entry dictionaries, adding icon, Web Access link and thumbnail URLs that start with the url
 * field. A failure leaves datastring null and sets errorCode, which OnLoad passes to the optional
 * error callback.
 */
using System;
using Server = LFSO91Lib.LFServer;
using Database = LFSO91Lib.LFDatabase;
using Query = LFSO91Lib.LFQuery;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Resources;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Text.RegularExpressions;
using LFSO91Lib;
using System.Web;


namespace Obnevio.WebAccess.Api
{
    public partial class Api : System.Web.UI.Page
    {
        /// <summary>
        /// The response body for the page. It stays null when no lookup ran or one failed, and
        /// OnLoad treats that as the error case.
        /// </summary>
        protected string datastring;
        /// <summary>
        /// The application base URL, ending just before Api/Api.aspx. It is put in front of every
        /// iconPath, WALink and thumbnail value.
        /// </summary>
        protected string url;
        /// <summary>
        /// CheckConnected and the query runners set this before they return false or null, and
        /// OnLoad reports it through the error callback. It starts at 0, so a request that names no
        /// lookup reports 0.
        /// </summary>
        protected int errorCode;
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            url = Request.Url.ToString();
            // Keeps the scheme, host and application path that come before the handler's own path,
            // so built links such as Thumbnail.aspx resolve beside it.
            url = url.Substring(0, url.IndexOf("Api/Api.aspx", StringComparison.OrdinalIgnoreCase));

            string repository = Request.QueryString.Get("db");
            int entryId = 0;

            string columns = Request.QueryString.Get("columns");
            string callback = Request.QueryString.Get("callback");
            // Callback names are written verbatim into the response text. A name that is not a
            // dotted identifier is dropped, and the reply is then bare JSON.
            if (!IsCallbackName(callback))
                callback = null;

            string errorcallback = Request.QueryString.Get("error");
            if (!IsCallbackName(errorcallback))
                errorcallback = null;

            string advanced_query = Request.QueryString.Get("advanced");
            string lfql_query = Request.QueryString.Get("lfql");

            string listingId = Request.QueryString.Get("listingid");

            int start = 0;
            int count = 0;
            bool ascending = true;
            int lid = 0;

            try
            {
                // One try covers all four conversions. An absent value converts to 0, but a
                // non-numeric value throws and leaves itself and every later value at 0; for
                // example, id=abc also leaves start, count and listingid at 0.
                entryId = Convert.ToInt32(Request.QueryString.Get("id"));
                start = Convert.ToInt32(Request.QueryString.Get("start"));
                count = Convert.ToInt32(Request.QueryString.Get("count"));
                lid = Convert.ToInt32(listingId);
            }
            catch (Exception) { }



            string folderId = Request.QueryString.Get("folder");
            string sortBy = Request.QueryString.Get("sortby");
            if (string.IsNullOrEmpty(sortBy))
                sortBy = "Name";
            string sortDirection = Request.QueryString.Get("sortdir");
            string folderType = Request.QueryString.Get("foldertype");

            // Only a case-insensitive "desc" reverses the order; any other value, or none, sorts
            // ascending.
            if (!string.IsNullOrEmpty(sortDirection) && sortDirection.ToLower().Equals("desc"))
                ascending = false;



            // Zero or negative listing IDs are set to -1, the same value GetFolderSearch passes.
            if (lid <= 0)
                lid = -1;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            // Callback requests skip the connection check. Otherwise a failed check ends the
            // request with only the error callback, or with an empty body when no error callback
            // was given.
            if (!this.Page.IsCallback && !CheckConnected(Session, Request, Response, repository))
            {
                if (errorcallback != null)
                    datastring = String.Format(errorcallback + "({0});", this.errorCode);
                return;
            }

            WebAccessSession wa = WebAccessSession.GetSessionObject();
            Database database = wa.ConnectionManager.GetRepositoryByName(repository);

            // Paging defaults: start is 1-based, so a value of 0 or less becomes 1, and a missing
            // or non-positive count becomes 100.
            if (start <= 0)
                start = 1;
            if (count <= 0)
                count = 100;

            // The first matching parameter wins: an id above 0 outranks folder, folder outranks
            // lfql, and lfql outranks advanced. If none is set, datastring stays null.
            if (entryId > 0)
                datastring = GetEntryInfo(repository, entryId, columns, lid);
            else if (!String.IsNullOrEmpty(folderId))
                datastring = GetFolderSearch(repository, folderId, columns, folderType, start, count, sortBy, ascending);
            else if (!String.IsNullOrEmpty(lfql_query))
                datastring = RunLFQLQuery(repository, lfql_query);
            else if (!String.IsNullOrEmpty(advanced_query))
                datastring = RunASQuery(repository, advanced_query, columns, start, count, sortBy, ascending, lid);

            // Success wraps the JSON as callback(json);, so cb with {"results":[]} gives
            // cb({"results":[]});. A null result with an error callback gives err(code);. Without
            // a callback a result stays plain JSON, and a null result with no error callback stays
            // null.
            if (!String.IsNullOrEmpty(callback) && datastring != null)
                datastring = String.Format(callback + "({0});", datastring);
            else if (datastring == null && errorcallback != null)
                datastring = String.Format(errorcallback + "({0});", this.errorCode);
        }



        /// <summary>
        /// Accepts one or more JavaScript identifier parts joined by dots, such as app.onData.
        /// Empty strings and any name with spaces, brackets or parentheses fail.
        /// </summary>
        private static bool IsCallbackName(string name)
        {
            return !String.IsNullOrEmpty(name)
                && Regex.IsMatch(name, @"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$");
        }

        private string GetEntryInfo(string repository, int entryId, string columninput, int listingid)
        {
            // Builds an ID search: entryId 42 gives {LF:id="42"}. It asks for one row starting at
            // row 1, sorted by name.
            String advanced_query = String.Format("{{LF:id=\"{0}\"}}", entryId);

            return RunASQuery(repository, advanced_query, columninput, 1, 1, "Name", true, listingid);
        }

        /// <summary>
        /// Lists what a folder holds, as a search in it: the folder is given by its ID, or by its path
        /// when <paramref name="folderType"/> is "path".
        /// </summary>
        private string GetFolderSearch(string repository, string folderId, string columninput, string folderType, int start, int count, string sortBy, bool ascending)
        {
            string path = folderId;
            // Any value other than "path" (case-insensitive) treats folderId as a numeric entry ID
            // and resolves it to that entry's full path.
            if (!String.Equals(folderType, "path", StringComparison.OrdinalIgnoreCase))
            {
                WebAccessSession wa = WebAccessSession.GetSessionObject();
                Database database = wa.ConnectionManager.GetRepositoryByName(repository);
                path = ((ILFEntry)database.GetEntryByID(Convert.ToInt32(folderId))).FullPath;
            }
            // Embedded quotes are doubled so the path stays one quoted LOOKIN value; for example,
            // a"b becomes a""b. The listing ID passed on is always -1, whatever listingid the
            // request carried.
            String advanced_query = String.Format("{{LF:LOOKIN=\"{0}\", SUBFOLDERS=0}}", path.Replace("\"", "\"\""));

            return RunASQuery(repository, advanced_query, columninput, start, count, sortBy, ascending, -1);
        }



        private string RunLFQLQuery(string repository, string command)
        {
            WebAccessSession wa = WebAccessSession.GetSessionObject();
            Database database = wa.ConnectionManager.GetRepositoryByName(repository);

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            List<Dictionary<string, object>> Folders = new List<Dictionary<string, object>>();

            // The SELECT test is a case-insensitive substring check anywhere in the text. A miss
            // returns null with errorCode 4 before any query object is created.
            int selectPosition = command.ToLower().IndexOf("select");
            if (selectPosition < 0)
            {
                // LFQL query is missing SELECT key word
                errorCode = 4;
                return null;
            }

            LFQuery query = database.CreateQuery();
            query.Command = command;

            try
            {
                // A command that is rejected when the search starts also maps to errorCode 4.
                query.BeginSearch(true);
            }
            catch (Exception)
            {
                errorCode = 4;
                return null;
            }

            Search_Status searchStatus = query.SearchStatus;
            // Polls until the status leaves PENDING. Any end state other than COMPLETED gives
            // errorCode 6.
            while (searchStatus == Search_Status.PENDING)
                searchStatus = query.UpdateSearchStatus();

            if (searchStatus != Search_Status.COMPLETED)
            {
                // search failed to complete
                errorCode = 6;
                return null;
            }

            LFQueryResult q_result = query.GetResult();
            while (q_result.Next())
            {
                Dictionary<string, object> results_list = new Dictionary<string, object>();

                int ColumnNum = q_result.ColumnCount;
                // Result columns are 1-based, so i runs from 1 to ColumnCount inclusive.
                for (int i = 1; i <= ColumnNum; i++)
                {
                    LFQueryColumn q_column = (LFQueryColumn)q_result.GetColumnByIndex(i);
                    string name = q_result.GetColumnNameByIndex(i);

                    // Any column whose name contains entry_id is stored as an integer and also
                    // drives the extra link fields, as the id column does in RunASQuery.
                    if (name.IndexOf("entry_id") >= 0)
                    {
                        results_list[name] = q_column.Int;
                        // add "path" and "WALink" for the entry

                        results_list["iconPath"] = url + EntryHelper.GetIconPathFromEntry(q_column.Int, database, Server);
                        results_list["WALink"] = url + String.Format("#id={0};db={1};view=pages", q_column.Int, repository);

                        // add "thumbnail" if it is a document with pages
                        ILFEntry entry = (ILFEntry)database.GetEntryByID(q_column.Int);
                        // Only documents with at least one page get a thumbnail URL, and it points
                        // at page 1; other entry types get none.
                        if ((int)entry.EntryType == (int)EntryType.ETDocument)
                        {
                            LFDocumentPageStats page_status = ((LFDocument)entry).PageStats;
                            if (page_status.PageCount > 0)
                            {
                                results_list["thumbnail"] = url + String.Format("Thumbnail.aspx?repoName={0}&documentId={1}&pageNum=1", repository, q_column.Int);
                            }
                        }
                    }
                    else if (q_column.GetType() == typeof(int))
                    {
                        results_list[name] = q_column.Int;
                    }
                    else if (name.IndexOf("created_date") >= 0 || name.IndexOf("last_modified") >= 0)
                    {
                        // Names containing created_date or last_modified are read as dates; every
                        // other column falls through to its string value.
                        results_list[name] = q_column.Date;
                    }
                    else
                    {
                        results_list[name] = q_column.String;
                    }
                }
                Folders.Add(results_list);
            }

            query.Dispose();
            // Unlike RunASQuery, this reply holds only a results array, with no listingid or
            // total.
            Dictionary<string, object> return_object = new Dictionary<string, object>();
            return_object["results"] = Folders;
            return serializer.Serialize(return_object);
        }



        private string RunASQuery(string repository, string command, string columninput, int start, int count, string sortBy, bool ascending, int listingid)
        {
            WebAccessSession wa = WebAccessSession.GetSessionObject();
            Database database = wa.ConnectionManager.GetRepositoryByName(repository);
            database.CreateSearch();
            SearchCache search_cache = wa.SearchCache;

            wa.ConnectionManager.GetUserSettings(database);

            Dictionary<string, object> retmap = new Dictionary<string, object>();
            List<Dictionary<string, object>> Folders = new List<Dictionary<string, object>>();
            JavaScriptSerializer serializer = new JavaScriptSerializer();



            // use the optional "columns" parameter to specify a columns configuration
            bool entryIdSpecifiedInColumns = false;
            // Columns are requested by name, as in columns=name, id. Each trimmed name gets the
            // COLUMN_TYPE_ prefix and is parsed case-insensitively, and a name that matches no
            // Column_Type is skipped without error.
            List<Column> columns = new List<Column>();

            if (!String.IsNullOrEmpty(columninput))
            {
                char[] col_delimiter = { ',' };
                string[] cols = columninput.Split(col_delimiter);
                for (int i = 0; i < cols.Length; i++)
                {
                    string systemTypeString = "COLUMN_TYPE_" + cols[i].Trim();
                    if (cols[i].Trim().ToLower().Equals("id"))
                        entryIdSpecifiedInColumns = true;
                    
                    try
                    {
                        Column_Type type = (Column_Type)Enum.Parse(typeof(Column_Type), systemTypeString, true);

                        columns.Add(new Column(type, 0));
                    }
                    catch (Exception) { }
                }
            }

            // The ID column is appended when it was not requested, because the row loop reads the
            // entry ID from it to build the link fields.
            if (!entryIdSpecifiedInColumns)
            {
                columns.Add(new Column(Column_Type.COLUMN_TYPE_ID, 0));
            }

            SortColumn sortColumn = null;
            // "name" picks the display-name column directly. Any other value is compared with each
            // requested system column in three ways: its localized title, that title with &nbsp;
            // read as a space, or its enum name without the prefix. Field columns match on their
            // exact name. The last matching column wins, and no match adds no sort column.
            if (sortBy.Equals("name", StringComparison.OrdinalIgnoreCase))
            {
                sortColumn = new SortColumn(Column_Type.COLUMN_TYPE_DISPLAYNAME, ascending);
            }
            else
            {
                foreach (Column column in columns)
                {
                    if (column.Type == ColType.SystemColumn)
                    {
                        if (StringTable.Localize(column.SystemType).Equals(sortBy)
                            || StringTable.Localize(column.SystemType).Equals(sortBy == null ? "" : sortBy.Replace("&nbsp;"," "))
                            || sortBy.Equals(column.SystemType.ToString().Substring("COLUMN_TYPE_".Length), System.StringComparison.OrdinalIgnoreCase))
                        {
                            sortColumn = new SortColumn(column.SystemType, ascending);
                        }
                    }
                    else if (column.FieldName.Equals(sortBy))
                    {
                        sortColumn = new SortColumn(sortBy, ascending);
                    }
                }
            }

            List<SortColumn> sortColumns = new List<SortColumn>();
            if (sortColumn != null)
                sortColumns.Add(sortColumn);

            SearchListingDatum searchListingDatum = null;
            try
            {
                // Any exception while the listing is built or fetched returns null with errorCode
                // 5.
                searchListingDatum = SearchListings.GetSearchResultListing(Page.Session, repository, null, command, count, start, null, listingid, sortColumns, true, columns, false, false);
            }
            catch (Exception)
            {
                errorCode = 5;
                return null;
            }

            for (int i = 0; i < searchListingDatum.result.Length; i++)
            {
                Dictionary<string, object> results_list = new Dictionary<string, object>();

                // Every listing row starts with display name and hit count, so the requested
                // columns begin at cell 2.
                results_list["displayname"] = searchListingDatum.result[i][0];    // this is the first column
                results_list["hitcount"] = searchListingDatum.result[i][1];       // this is the second column
                
                // A remark column is put in front once, on the first row, so that columns[j - 1]
                // lines up with row cell j. With requested [name, id] the list becomes [remark,
                // name, id]; cell 2 then maps to name and cell 3 to id.
                if (columns[0].SystemType != Column_Type.COLUMN_TYPE_REMARK)
                {
                    columns.Insert(0, new Column(Column_Type.COLUMN_TYPE_REMARK, 0));
                }

                int entryid = 0;
                for (int j = 2; j < columns.Count + 1; j++)
                {
                    Column current_column = columns[j - 1];
                    string column_type = current_column.SystemType.ToString();
                    // The key is the lower-case enum name without its prefix; for example,
                    // COLUMN_TYPE_ID becomes id.
                    column_type = column_type.Substring("COLUMN_TYPE_".Length, column_type.Length - "COLUMN_TYPE_".Length).ToLower();

                    // get the entry id
                    if (column_type.Equals("id"))
                    {
                        entryid = Convert.ToInt32(searchListingDatum.result[i][j]);
                        results_list[column_type] = Convert.ToInt32(searchListingDatum.result[i][j]);
                    }
                    else
                    {
                        results_list[column_type] = searchListingDatum.result[i][j];
                    }
                }

                // add "path" and "WALink" for the entry
                if (entryid > 0)
                {
                    results_list["iconPath"] = url + EntryHelper.GetIconPathFromEntry(entryid, database, Server);
                    results_list["WALink"] = url + String.Format("#id={0};db={1};view=pages", entryid, repository);

                    // add "thumbnail" if it is a document with pages
                    ILFEntry entry = (ILFEntry)database.GetEntryByID(entryid);
                    if ((int)entry.EntryType == (int)EntryType.ETDocument)
                    {
                        LFDocumentPageStats page_status = ((LFDocument)entry).PageStats;
                        if (page_status.PageCount > 0)
                        {
                            results_list["thumbnail"] = url + String.Format("Thumbnail.aspx?repoName={0}&documentId={1}&pageNum=1", repository, entryid);
                        }
                    }
                }
                Folders.Add(results_list);
            }
            retmap["results"] = Folders;
            // The returned listingid can be sent back as the listingid parameter, which OnLoad
            // passes through to the listing call.
            retmap["listingid"] = searchListingDatum.listingid;
            retmap["total"] = searchListingDatum.total;
            return serializer.Serialize(retmap);
        }



        //
        // check to see if we need to ask for password
        //
        private bool CheckConnected(System.Web.SessionState.HttpSessionState Session, HttpRequest Request, HttpResponse Response, string repository)
        {
            // Error code 0 covers two cases: the session has no repositories, or the repository
            // name is unknown. Code 1 means the repository was found but neither an existing login
            // nor AutoLogon succeeded.
            ConnectionManager cn_mgr = ConnectionManager.GetConnectionManager(Session);
            if (!cn_mgr.HasRepositories())
            {
                errorCode = 0;
                return false;
            }

            // First, check to see if we are still connected to server
            Database database = cn_mgr.GetRepositoryByName(repository, false);

            if (database == null)
            {
                errorCode = 0;
                return false;
            }

            // Replaces the requested name with the repository's own Name before AutoLogon is
            // tried.
            repository = database.Name;

            if (!ConnectionManager.IsLoggedIn(database) && !cn_mgr.AutoLogon(repository, null, Request, Response))
            {
                errorCode = 1;
                return false;
            }

            return true;
        }
    }
}
