/*
 * Answers a search request with an RSS 2.0 feed that carries OpenSearch, media and extra property
 * elements. OnLoad reads the query parameters and writes the channel header. It logs on to the
 * named repository when the session is not logged in, runs a basic search, and writes one item per
 * result row; a failure in parameters, logon or search becomes a single error item instead.
 * BuildColumnMap reads the column mapping file once per request, and the same dictionary decides
 * both which extra columns the search requests and which elements each item receives, so its key
 * order ties requested columns to row cells. The finally block disposes the cached search and
 * terminates a connection that this request's logon created.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.SessionState;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Search;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using System.Xml;

namespace Obnevio.WebAccess
{
    // NOTE: This page will be parsed by a RSS parser, that would explain why
    //       we are including surrounding HTML tags via the StringTable 
    public class OpenSearchRSS : ConnectedPage
    {
        //Name of SearchListing object containing search results.
        private string SearchHandle;

        //ID of the listing containing the search results.
        private int ListingID;

        //default number of entries
        private int DEFAULTENTRIES = 100;

        /// <summary>
        /// One mapping entry: the element name written into each item and an optional type, where
        /// only a Type of "Date" changes how the value is formatted.
        /// </summary>
        private class ColumnMapping
        {
            public string PropertyName;
            public string Type;
            public ColumnMapping(string property, string type)
            {
                PropertyName = property;
                Type = type;
            }
        }

        /// <summary>
        /// Reads Config/FederatedSearchColumns.xml into a dictionary keyed by search column. A
        /// Mapping with ObnevioColumn is keyed by the integer value of the matching Column_Type as
        /// a string; otherwise ObnevioField gives the key "f" plus its text, e.g. "f12". The
        /// element name is "win:" plus WindowsColumn, or else RssProperty as written. Mappings with
        /// neither key attribute, or with neither name attribute, are skipped. Any exception, such
        /// as a missing file, an unknown column name or a duplicate key, stops loading and returns
        /// the mappings read so far, possibly none.
        /// </summary>
        private Dictionary<string, ColumnMapping> BuildColumnMap()
        {
            Dictionary<string, ColumnMapping> map = new Dictionary<string, ColumnMapping>();

            try
            {
                string path = this.Page.MapPath("Config/FederatedSearchColumns.xml");

                XmlDocument doc = new XmlDocument();
                doc.Load(path);

                XmlNodeList mappings = doc.SelectNodes("/FederatedSearchColumns/Mapping");
                for (int i = 0; i < mappings.Count; i++)
                {
                    XmlNode n = mappings[i];

                    XmlAttribute attr = null;

                    // Compute the key
                    attr = n.Attributes["ObnevioColumn"];
                    string key = null;
                    if (attr != null)
                    {
                        // Enum.Parse is case-sensitive here, so the attribute text is upper-cased
                        // and prefixed to form a Column_Type member name; an unknown name throws
                        // and ends the whole load.
                        Column_Type col = (Column_Type)Enum.Parse(typeof(Column_Type), "COLUMN_TYPE_" + attr.InnerText.ToUpper());
                        key = ((int)col).ToString();
                    }
                    else
                    {
                        attr = n.Attributes["ObnevioField"];
                        if (attr == null) continue;
                        // The "f" prefix lets OnLoad tell field keys apart from numeric
                        // column-type keys.
                        key = "f" + attr.InnerText;
                    }

                    // Compute the type
                    string type = null;
                    attr = n.Attributes["Type"];
                    if (attr != null)
                    {
                        type = attr.InnerText;
                    }

                    // Calculate the RSS property
                    ColumnMapping item = null;

                    attr = n.Attributes["WindowsColumn"];
                    if (attr != null)
                    {
                        item = new ColumnMapping("win:" + attr.InnerText, type);
                    }
                    else
                    {
                        attr = n.Attributes["RssProperty"];
                        if (attr == null) continue;
                        item = new ColumnMapping(attr.InnerText, type);
                    }

                    // Add throws on a repeated key, which ends loading with the earlier entries
                    // kept.
                    map.Add(key, item);
                }
            }
            catch (Exception) { }
            return map;
        }

        /// <summary>
        /// The feed is built in a single StringBuilder. outputXML works as the error flag: it stays
        /// empty while each step succeeds, and the first message put into it skips the later steps
        /// and becomes the error item's title.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Dictionary<string, ColumnMapping> columnMap = BuildColumnMap();

            //parse url params
            ConnectionManager connMan;
            Obnevio.WebAccess.Common.Repository repository = null;
            LFDatabase db = null;
            LFConnection conn = null;
            string outputXML = "";
            bool connectionCreatedHere = false;
            // form_keyword carries the search terms; it becomes empty when absent.
            string reposname = (Request["form_keyword"] != null) ? Request["form_keyword"] : "";
            // Int32.Parse throws on a non-numeric cnt or start, and because this runs before the
            // try blocks, the exception leaves the page.
            int numEntries = (Request["cnt"] != null) ? Int32.Parse(Request["cnt"]) : DEFAULTENTRIES;
            int startIndex = (Request["start"] != null) ? Int32.Parse(Request["start"]) : 1;
            string serverURL = this.Context.Request.Url.ToString();

            // Chop off the page name from the URL
            serverURL = serverURL.Substring(0, serverURL.LastIndexOf("/"));

            Response.ContentType = "text/xml";

            // RSS Serializer code
            StringBuilder sb = new StringBuilder();

            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.Append("<rss version=\"2.0\" xmlns:win=\"http://schemas.microsoft.com/windows/2008/propertynamespace\" xmlns:media=\"http://search.yahoo.com/mrss/\" xmlns:opensearch=\"http://a9.com/-/spec/opensearch/1.1/\" xmlns:atom=\"http://www.w3.org/2005/Atom\">");
            sb.Append("<channel>");

            // Grab url parameters
            string repositoryName = Request["db"];
            // The profile goes to AutoLogon and is repeated in item links and thumbnail URLs.
            string overridePickupProfile = (Request["profile"] != null) ? Request["profile"] : "";

            //make sure userid and search are valid
            if (repositoryName == "" || reposname == "")
            {
                // An empty db or empty search terms set the error flag, so logon and search are
                // skipped and the feed holds only the error item.
                outputXML = Resources.StringTable.GetString("INVALID_PARAMETERS");
            }

            // Open Search header
            sb.Append(string.Format("<title>QuickSearch: Repository ({0})</title>", EncodeForTransit(repositoryName ?? "")));
            sb.Append(string.Format("<link>{0}/Index.aspx</link>", serverURL));
            sb.Append(string.Format("<description>Search results for QuickSearch on Repository ({0})</description>", EncodeForTransit(repositoryName ?? "")));

            try
            {
                if (outputXML == "")
                {
                    // Check for AutoLogon
                    connMan = ConnectionManager.GetConnectionManager(Session);
                    repository = connMan.GetRepositoryByNameEx(repositoryName, false);
                    db = repository.DB;

                    try
                    {
                        // Any exception from reading Conn is swallowed and leaves conn null; a
                        // successful logon below reads it again.
                        conn = repository.Conn;
                    }
                    catch
                    {
                        conn = null;
                    }

                    if (db == null)
                    {
                        outputXML = Resources.StringTable.GetString("FAILURE_LOCATE_REPO");
                    }
                    else
                    {
                        repositoryName = repository.Name;
                        string autoLogonError = "";

                        //Attempt Login
                        if (!ConnectionManager.IsLoggedIn(repository))
                        {
                            try
                            {
                                connMan.LastLoginError = string.Empty;
                                // AutoLogon reports whether it created a connection. That flag
                                // later decides whether finally terminates conn, so a session that
                                // was already logged in keeps its connection.
                                connectionCreatedHere = connMan.AutoLogon(repositoryName, overridePickupProfile, Request, Response);
                                if (!connectionCreatedHere)
                                {
                                    autoLogonError = string.IsNullOrEmpty(connMan.LastLoginError) ? Resources.StringTable.GetString("FAILURE_TO_AUTOLOGIN") : connMan.LastLoginError;
                                    connMan.LastLoginError = "";
                                }
                                // The repository is fetched again after logon so that db and conn
                                // reflect the new session state.
                                repository = connMan.GetRepositoryByNameEx(repositoryName, false);
                                db = repository.DB;
                                conn = repository.Conn;
                            }
                            catch (System.Runtime.InteropServices.COMException comException)
                            {
                                // The 401 with a localized description is sent only when the logon
                                // path set Context.Items["Send401"]. The return skips the rest of
                                // the feed, but the outer finally still runs.
                                if (this.Context.Items["Send401"] != null)
                                {
                                    Response.StatusCode = 401;
                                    Response.StatusDescription = Resources.StringTable.GetString("UNAUTHORIZED");
                                    return;
                                }
                                else
                                    autoLogonError = Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(comException).Message;
                            }
                            catch (System.Exception ex)
                            {
                                // Any other exception is handled the same way as the COM case: a
                                // 401 if requested, otherwise its standardized message.
                                if (this.Context.Items["Send401"] != null)
                                {
                                    Response.StatusCode = 401;
                                    Response.StatusDescription = Resources.StringTable.GetString("UNAUTHORIZED");
                                    return;
                                }
                                else
                                    autoLogonError = Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(ex).Message;
                            }

                            //detect login error
                            if (!connectionCreatedHere || !string.IsNullOrEmpty(autoLogonError))
                            {
                                // Either a false logon result or any logon error message sets the
                                // error flag, with the message formatted into the localized
                                // template.
                                outputXML = string.Format(Resources.StringTable.GetString("OPEN_SEARCH_FAILED_FORMATTER"), autoLogonError);
                            }
                        }
                    }
                }

                SearchListingDatum searchData = null;

                if (outputXML == "")
                {
                    try
                    {
                        Obnevio.WebAccessHandlers.SearchService searchService = new Obnevio.WebAccessHandlers.SearchService();
                        // Starts from the repository's search definition under an empty name,
                        // replaces its basic text with the request's terms, and converts it to a
                        // query string.
                        SearchDefinition search = searchService.GetSearch(repositoryName, "");
                        search.BasicString = reposname;
                        string searchString = SavedSearches.GetQueryStringFromSearch(repositoryName, search);

                        // Perform the search
                        List<Column> columns = new List<Column>();
                        // We will always want the fullpath, and the date each entry last changed
                        columns.Add(new Column(Column_Type.COLUMN_TYPE_FULLPATH, 0));
                        // Full path and last-changed date come first, and the mapped columns
                        // follow in dictionary order; the per-item loop relies on this order when
                        // it reads cells after the date cell.
                        columns.Add(new Column(Column_Type.COLUMN_TYPE_LASTDATE, 0));

                        foreach (string mapping in columnMap.Keys)
                        {
                            if (mapping.StartsWith("f"))
                            {
                                // Because we do not want to look up field names yet, just search
                                // by ID for now
                                columns.Add(new Column(mapping.Substring(1), 0));
                            }
                            else
                            {
                                // Numeric keys were produced by BuildColumnMap from Column_Type
                                // values, so parsing them restores the column type.
                                columns.Add(new Column((Column_Type)Int32.Parse(mapping), 0));
                            }
                        }

                        // SearchHandle and ListingID start as null and 0 on each page instance.
                        // The values returned here are stored so that thumbnail links, context
                        // hits and the final disposal all use the same cached search.
                        searchData = SearchListings.GetSearchResultListingEx(Session, repositoryName,
                            GetSearchDateFormat(), searchString, numEntries, startIndex, SearchHandle, ListingID,
                            null, true, columns, true, false, false);

                        SearchHandle = searchData.searchhandle;
                        ListingID = searchData.listingid;
                        sb.Append(string.Format("<opensearch:totalResults>{0}</opensearch:totalResults>", searchData.count.ToString()));
                    }
                    catch (Exception ex)
                    {
                        // A search exception's message becomes the error flag and, later, the
                        // error item's title.
                        outputXML = ex.Message;
                    }
                }

                // Append results to template
                sb.Append("<opensearch:startIndex>1</opensearch:startIndex>");
                sb.Append("<opensearch:itemsPerPage>10</opensearch:itemsPerPage>");
                sb.Append(string.Format("<atom:link rel=\"search\" type=\"application/opensearchdescription+xml\" href=\"{0}/Index.aspx?db={1}\"/>", serverURL, EncodeForTransit(repositoryName ?? "")));
                sb.Append("<opensearch:Query role=\"request\" searchTerms=\"QuickSearch\" startPage=\"1\" />");

                // indices gives the cell positions of name, id, flags, type, extension, page
                // count, size and hit count in each result row, read from the session's active
                // search listing.
                RequiredColumnIndices indices = WASession.CurrentActiveSearchListingObject.ActiveSearchListingIndices;

                if (outputXML == "" && searchData != null)
                {
                    // Calculate the date row: the listing gives the columns asked for after the name
                    // and the hit count, and cell k + 1 holds the column named k
                    int dateColumn = 1 + Array.IndexOf(searchData.columnNames, WebAccess.Resources.StringTable.Localize(Column_Type.COLUMN_TYPE_LASTDATE));

                    // The connection's locale converts each listing date to UTC before it is
                    // written with format "R", for pubDate and for Date-typed extra columns.
                    LFLocale locale = conn.Locale;

                    // dateColumn is one past the position of the localized last-date header; e.g.
                    // a header at index 1 gives cell 2, and a missing header makes IndexOf return
                    // -1, which gives cell 0.
                    foreach (string[] row in searchData.result)
                    {
                        // Grab column values
                        string fileName = row[indices.nameIndex];
                        string entryID = row[indices.idIndex];
                        string flags = row[indices.flagIndex];
                        int flag = 0;

                        // A non-numeric flags cell counts as 0, which classifies the entry as a
                        // scan box unless it has an extension.
                        if (!Int32.TryParse(flags, out flag))
                        {
                            flag = 0;
                        }

                        string scanBoxStatus = row[indices.typeIndex];

                        sb.Append("<item>");
                        sb.Append(string.Format("<title>{0}</title>", EncodeForTransit(fileName)));

                        if (overridePickupProfile != "")
                        {
                            // The repository name in the link passes through
                            // XmlConvert.EncodeName, and the entry id goes into the "#id="
                            // fragment; the profile is added only when one was requested.
                            sb.Append(string.Format("<link>{0}/Index.aspx?db={1}&amp;profile={2}#id={3}</link>", serverURL, System.Xml.XmlConvert.EncodeName(repositoryName), EncodeForTransit(overridePickupProfile), entryID));
                        }
                        else
                        {
                            sb.Append(string.Format("<link>{0}/Index.aspx?db={1}#id={2}</link>", serverURL, System.Xml.XmlConvert.EncodeName(repositoryName), entryID));
                        }

                        // The date cell is parsed with DateTime.Parse under the current culture,
                        // then converted to UTC by the locale.
                        sb.Append(string.Format("<pubDate>{0}</pubDate>", Common.Util.DateTimeUtil.GetString(locale.ToUTC(DateTime.Parse(row[dateColumn])), "R")));

                        bool isDocument = false;
                        bool isFolder = false;
                        bool isFLR = false;
                        bool isRS = false;
                        bool isScanBox = false;

                        // Classification order is a non-empty extension first, then the
                        // folder-record flag, then the series-record flag, then the folder flag,
                        // and anything else counts as a scan box. For example, a flag with both
                        // the folder and folder-record bits set is treated as a folder record.
                        string elecType = row[indices.extIndex];
                        if (!string.IsNullOrEmpty(elecType))
                        {
                            // Electronic Document
                            isDocument = true;
                        }
                        else if ((flag & (int)(EntryType.ENTRY_FLAG_FOLDER_RECORD)) > 0)
                        {
                            // Folder or Shortcut Record
                            isFLR = true;
                        }
                        else if ((flag & (int)(EntryType.ENTRY_FLAG_SERIES_RECORD)) > 0)
                        {
                            // Record Series
                            isRS = true;
                        }
                        else if ((flag & (int)(EntryType.ENTRY_FLAG_FOLDER)) > 0)
                        {
                            // Folder or Shortcut
                            isFolder = true;
                        }
                        else
                        {
                            // Document
                            isScanBox = true;
                        }

                        // Scan boxes and documents with at least one page link to a page-1
                        // thumbnail tied to the current search handle. Pageless electronic
                        // documents get an icon named after their extension, and pageless scan
                        // boxes get the generic document icon.
                        if (isScanBox || isDocument)
                        {
                            // Only show scan boxes and documents with pages
                            if (Int32.Parse(row[indices.numPagesIndex]) > 0)
                            {
                                // The n parameter passes the search handle so the thumbnail
                                // request can find the cached search; the profile is escaped even
                                // when empty.
                                sb.Append(string.Format("<media:thumbnail url=\"{0}/Thumbnail.aspx?repoName={1}&amp;documentId={2}&amp;pageNum=1&amp;n={3}&amp;profile={4}\"/>", serverURL, EncodeForTransit(repositoryName ?? ""), entryID, SearchHandle, EncodeForTransit(overridePickupProfile)));
                                sb.Append(string.Format("<win:System.WebPreviewUrl>{0}/Thumbnail.aspx?repoName={1}&amp;documentId={2}&amp;pageNum=1&amp;n={3}&amp;profile={4}</win:System.WebPreviewUrl>", serverURL, EncodeForTransit(repositoryName ?? ""), entryID, SearchHandle, EncodeForTransit(overridePickupProfile)));
                            }
                            else if (isDocument)
                            {
                                // Document won't have a thumbnail, but we should show a specific file format icon
                                sb.Append(string.Format("<media:thumbnail url=\"{0}/Assets/images/icons/thumbnails/edocs/{1}.gif\"/>", serverURL, elecType));
                            }
                            else
                            {
                                // Scan Box should always have a thumbnail
                                sb.Append(string.Format("<media:thumbnail url=\"{0}/Assets/images/icons/thumbnails/Document48.gif\"/>", serverURL));
                            }

                            if (isDocument)
                            {
                                // We won't show the size of a folder or FLR because it is not worthy of being calculated, so we'll
                                // also restrict this to only documents
                                sb.AppendFormat("<win:System.Size>{0}</win:System.Size>", row[indices.elecSizeIndex]);
                            }

                            // The page count is written for both documents and scan boxes,
                            // including those with zero pages.
                            sb.AppendFormat("<win:System.Document.PageCount>{0}</win:System.Document.PageCount>", row[indices.numPagesIndex]);

                            // Context hits are fetched only when the listing supports them and
                            // both the total and this row's hit count are positive; the hit count
                            // cell must hold an integer or Parse throws.
                            if (searchData.ShowContextHits &&
                                searchData.hitcount > 0 && Int32.Parse(row[indices.hitCountIndex]) > 0)
                            {
                                // NOTE: This API tends to run slower than in the normal version of the WA because
                                //       we need to request for a full document's listing, and will return multiple hits
                                //       per document. So when we're searching for the first 10 hits, it will take much longer
                                //       because many of those hits may exist in a single document. This is the only way to 
                                //       really solve this issue though.
                                ContextHitListingDatum choutput = SearchListings.GetContextHitListing(Session, repositoryName,
                                                                  Int32.Parse(entryID), null, 2, 1,
                                                                  SearchHandle);
                                // We do not want to HTML encode this at all
                                string formattedString = "";

                                try
                                {
                                    // Each hit's context has empty ContextHit spans removed before
                                    // it is appended. A hit that still contains a ContextHit
                                    // marker gets "..." appended after it.
                                    for (int i = 0; i < choutput.count; i++)
                                    {
                                        string hit = choutput.result[i].context.Replace("<span class=\"ContextHit\"></span>", "");
                                        formattedString += hit;
                                        if (!string.IsNullOrEmpty(hit) && hit.Contains("class=\"ContextHit\""))
                                        {
                                            // This only happens when the hit did not finish, thus ending in an ellipse
                                            formattedString += "...";
                                        }
                                    }

                                    // With no usable text, the description falls back to a count,
                                    // e.g. "(1 " plus HIT_LOWERCASE plus ")" for one hit, or "(3 "
                                    // plus HITS_LOWERCASE plus ")" for three.
                                    if (string.IsNullOrEmpty(formattedString))
                                    {
                                        // Just show the number of hits instead
                                        if (Int32.Parse(row[indices.hitCountIndex]) == 1)
                                        {
                                            formattedString += string.Format("(1 {0})", Obnevio.WebAccess.Resources.StringTable.GetString("HIT_LOWERCASE"));
                                        }
                                        else
                                        {
                                            formattedString += string.Format("({0} {1})", row[indices.hitCountIndex], Obnevio.WebAccess.Resources.StringTable.GetString("HITS_LOWERCASE"));
                                        }
                                    }
                                    else if (formattedString.Contains("class=\"ContextHit\""))
                                    {
                                        // This only happens when the hit did not finish, thus starting in an ellipse
                                        string hitCount = null;
                                        // When markers remain, the count and " ..." are prefixed
                                        // to the joined text, e.g. "(3 " plus HITS_LOWERCASE plus
                                        // ") ..." followed by the hits.
                                        if (Int32.Parse(row[indices.hitCountIndex]) == 1)
                                        {
                                            hitCount = string.Format("(1 {0})", Obnevio.WebAccess.Resources.StringTable.GetString("HIT_LOWERCASE"));
                                        }
                                        else
                                        {
                                            hitCount = string.Format("({0} {1})", row[indices.hitCountIndex], Obnevio.WebAccess.Resources.StringTable.GetString("HITS_LOWERCASE"));
                                        }
                                        formattedString = hitCount + " ..." + formattedString;
                                    }

                                    // If the result array is longer than count, everything built
                                    // above is replaced by the first raw context.
                                    if (choutput.result != null && choutput.result.Length > choutput.count)
                                    {
                                        // More context hits were returned than counted, only show the first one
                                        formattedString = choutput.result[0].context;
                                    }
                                }
                                catch (Exception ce)
                                {
                                    // On failure, the description shows the standardized,
                                    // HTML-encoded error message followed by the row's hit count.
                                    ce = WebAccess.Common.Util.ErrorHandler.Standardize(ce);
                                    formattedString = string.Format("{0} ({1} {2})", Server.HtmlEncode(ce.Message), row[indices.hitCountIndex], Int32.Parse(row[indices.hitCountIndex]) == 1 ? Obnevio.WebAccess.Resources.StringTable.GetString("HIT_LOWERCASE") : Obnevio.WebAccess.Resources.StringTable.GetString("HITS_LOWERCASE"));
                                }

                                if (!string.IsNullOrEmpty(formattedString))
                                {
                                    sb.AppendFormat("<description>{0}</description>", formattedString);
                                }
                            }
                        }
                        else if (isFolder)
                        {
                            // Small Folder icon
                            sb.Append(string.Format("<media:thumbnail url=\"{0}/Assets/images/icons/thumbnails/Folder48.gif\"/>", serverURL));
                            // Folders, record series and folder records get fixed icons for both
                            // the thumbnail and the preview URL, with no page count or
                            // description.
                            sb.Append(string.Format("<win:System.WebPreviewUrl>{0}/Assets/images/icons/thumbnails/Folder48.gif</win:System.WebPreviewUrl>", serverURL));
                        }
                        else if (isRS)
                        {
                            // Small RS icon
                            sb.Append(string.Format("<media:thumbnail url=\"{0}/Assets/images/icons/thumbnails/RecordSeries32.gif\"/>", serverURL));
                            sb.Append(string.Format("<win:System.WebPreviewUrl>{0}/Assets/images/icons/thumbnails/RecordSeries32.gif</win:System.WebPreviewUrl>", serverURL));
                        }
                        else if (isFLR)
                        {
                            // Small FLR icon
                            sb.Append(string.Format("<media:thumbnail url=\"{0}/Assets/images/icons/thumbnails/RecordFolder32.gif\"/>", serverURL));
                            sb.Append(string.Format("<win:System.WebPreviewUrl>{0}/Assets/images/icons/thumbnails/RecordFolder32.gif</win:System.WebPreviewUrl>", serverURL));
                        }
                        else
                        {
                            // Small error sign
                            sb.Append(string.Format("<win:System.WebPreviewUrl>{0}/Assets/images/icons/thumbnails/Error32.gif</win:System.WebPreviewUrl>", serverURL));
                        }

                        // Begin RSS extensions processing: This is a vender specific (MS Windows 7) specific set of columns we're going to send these
                        // columns can literally be anything that appears in feeds, but usually they come with the apostrophe begin the url, description and title
                        // of the item. Anything that doesn't fit is then discarded at the end of the feed, usually after a description.

                        // We asked for probably more columns than what we needed to actually show up in the Feed, so it's
                        // important we put the index starting at where the extra column information begins, which will be right after date.
                        int extraColumnsStartIndex = dateColumn + 1;
                        // Reads one cell per mapping, starting just after the date cell and in the
                        // same key order used to build the request columns; e.g. with dateColumn 2
                        // and two mappings, cells 3 and 4 are read. An empty cell writes no
                        // element but still advances the index.
                        foreach (string mapping in columnMap.Keys)
                        {
                            ColumnMapping foundMapping = columnMap[mapping];
                            string value = row[extraColumnsStartIndex];
                            if (!string.IsNullOrEmpty(value))
                            {
                                // Date-typed values are parsed and converted to UTC like pubDate,
                                // and other values are escaped by EncodeForTransit; the element
                                // name comes straight from the mapping file.
                                if (foundMapping.Type == "Date")
                                {
                                    sb.Append(string.Format("<{0}>{1}</{0}>", foundMapping.PropertyName, Obnevio.WebAccess.Common.Util.DateTimeUtil.GetString(locale.ToUTC(DateTime.Parse(value)), "R")));
                                }
                                else
                                {
                                    sb.Append(string.Format("<{0}>{1}</{0}>", foundMapping.PropertyName, EncodeForTransit(value)));
                                }
                            }
                            extraColumnsStartIndex++;
                        }
                        sb.Append("</item>");
                    }
                }
                else
                {
                    // Error handle, this will typically only be rendered if we were unable to grab the
                    // search data object
                    sb.Append("<item>");
                    // The localized template is wrapped in title tags before formatting, so its
                    // {0} receives outputXML as it stands.
                    sb.Append(string.Format("<title>" + Obnevio.WebAccess.Resources.StringTable.GetString("FAILURE_TO_FEDERATE") + "</title>", outputXML));

                    if (repositoryName == "")
                    {
                        sb.Append(string.Format("<link>{0}/Index.aspx</link>", serverURL));
                    }
                    else
                    {
                        sb.Append(string.Format("<link>{0}/Index.aspx?db={1}</link>", serverURL, EncodeForTransit(repositoryName ?? "")));
                    }
                    sb.Append(string.Format("<media:thumbnail url=\"{0}/Assets/images/icons/Error32.gif\"/>", serverURL));
                    sb.Append("</item>");
                }
            }
            catch (Exception)
            {
                // Intentionally ignore the exception, we'll send back an empty feed, as no feed is better than an invalid one
            }
            finally
            {
                // Runs after success, after an error and after the 401 return. It disposes the
                // cached search by handle and terminates the connection only when this request's
                // AutoLogon created it.
                if (!string.IsNullOrEmpty(SearchHandle))
                {
                    SearchCache.GetCache(Session).Dispose(SearchHandle); //bye bye search results from memory
                }

                if (connectionCreatedHere)
                {
                    conn.Terminate();
                }
            }

            sb.Append("</channel>");
            sb.Append("</rss>");

            // The channel is closed even after the outer catch swallowed an exception, and
            // Response.End stops the page after the write.
            Response.Write(sb.ToString());
            Response.End();
        }

        /// <summary>
        /// Replaces the five XML special characters with numeric character references, with the
        /// ampersand first so the later references are not escaped again; e.g. a&lt;b&amp;"c"
        /// becomes a&amp;#060;b&amp;#038;&amp;#034;c&amp;#034;. Null input throws, and calls with
        /// repositoryName pass it through ?? "".
        /// </summary>
        private string EncodeForTransit(string original)
        {
            original = original.Replace("&", "&#038;");
            original = original.Replace("\"", "&#034;");
            original = original.Replace("'", "&#039;");
            original = original.Replace("<", "&#060;");
            original = original.Replace(">", "&#062;");
            return original;
        }

        /// <summary>
        /// Reduces the UI culture's short date pattern to its distinct letters, upper-cased and in
        /// first-seen order, dropping separators and repeats; e.g. "M/d/yyyy" gives "MDY" and
        /// "dd.MM.yyyy" gives "DMY".
        /// </summary>
        private string GetSearchDateFormat()
        {
            string searchDateFormat = System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern;

            Dictionary<char, bool> processedCharacters = new Dictionary<char, bool>();
            string trimmedDateFormat = string.Empty;

            for (int i = 0; i < searchDateFormat.Length; i++)
            {
                char currentCharacter = Char.ToUpper(searchDateFormat[i]);

                // Only include date parsing characters
                if (char.IsLetter(currentCharacter) && !processedCharacters.ContainsKey(currentCharacter))
                {
                    trimmedDateFormat += currentCharacter;
                    processedCharacters.Add(currentCharacter, true);
                }
            }

            return trimmedDateFormat;
        }
    }
}
