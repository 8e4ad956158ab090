/*
 * Serves the browser client's listing requests: folder contents, recycle bins, the folder tree,
 * search results, context hits and SN history listings. Each web method takes its inputs as typed
 * parameters, or in ELC_Callback from a loosely typed dictionary. It picks the kind of listing
 * from the folder ID or a command string, then hands the retrieval to the Listings or
 * SearchListings helpers along with the current session. State shared between requests lives in
 * the ASP.NET session: the tree size cap under "TreeMaxFolders", and the active search listing
 * guarded by its lock. Every web method wraps its body in a try block and rethrows failures
 * through ErrorHandler.Standardize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using Obnevio.DistributedProcessing.Common;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// This class contains the web methods (RWA functions) for the Entry Listing Control.
    /// </summary>
    public class ListingsService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// Cap on folders per tree request, used by FTC_Callback when the session holds no
        /// "TreeMaxFolders" value.
        /// </summary>
        public static readonly int DEFAULT_MAX_FOLDERS = 200;

        #region File Thumb Control
        /// <summary>
        /// Folder ID -1 selects the recycle bin, where focusEntryId and the three mask flags have
        /// no effect; any other ID gets a normal listing. Unlike ELC_Callback, IDs of 0 or below -1
        /// are not routed to a volume recycle bin, and sorting is a single column name plus
        /// direction.
        /// </summary>
        [WAWebMethod]
        public object FolThumbControl_Callback(string dbname, int folderId, int count, int start, int listingid, int focusEntryId, string sortcolumnname, bool sortisasc, bool maskDocuments, bool maskShortcuts, bool maskFolders)
        {
            try
            {
                Obnevio.WebAccess.Common.UserSettings.DisplayColumnListing displayColumn = new DisplayColumnListing();
                Obnevio.WebAccess.Common.EntryListingDatum entryListing;
                if (folderId == -1)
                {
                    entryListing = Listings.GetRecyclebinEntryListing(context.Session, dbname, count, start, listingid, sortcolumnname, sortisasc);
                }
                else
                {

                    entryListing = Listings.GetEntryListing(context.Session, dbname, folderId,
                        count, start, listingid, focusEntryId,
                        sortcolumnname, sortisasc, maskDocuments, maskFolders, maskShortcuts, displayColumn);
                }

                return entryListing;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
        #endregion


        [WAWebMethod]
        public object ELC_Callback(object arguments)
        {
            try
            {
                var displayColumn = new DisplayColumnListing();
                var displayListingSortColumns = new DisplayListingSortColumns();

                // The client payload arrives as a string-keyed dictionary; each value is cast
                // directly, so a value of the wrong runtime type throws and is rethrown through
                // the catch below.
                var args = (IDictionary<string, object>)arguments;
                var dbname = (string)args["dbname"];
                SortColumn sortColumn;
                // A command request never reads the listing arguments. Only "RenameEntry" is
                // handled; any other command returns null.
                if (args.ContainsKey("Command"))
                {
                    string command = (string)args["Command"];

                    switch (command)
                    {
                        case "RenameEntry":

                            String newName = (String)args["NewName"];
                            int entryId = (int)args["EntryID"];

                            return RenameEntry(dbname, entryId, newName);

                        default:
                            return null;
                    }
                }

                // The folder ID may arrive as a number or a string, so it is converted to text and
                // parsed at the line further down; a non-numeric value throws a FormatException.
                var id = args["id"].ToString();
                var count = (int)args["count"];

                // Optional arguments default to start 1, listing 0 and focus entry -1 when their
                // keys are absent.
                int start = 1;
                if (args.ContainsKey("start"))
                {
                    start = (int)args["start"];
                }

                int listingId = 0;
                if (args.ContainsKey("listingid"))
                {
                    listingId = (int)args["listingid"];
                }

                int focusEntryId = -1;
                if (args.ContainsKey("focusentryid"))
                {
                    focusEntryId = (int)args["focusentryid"];
                }

                int folderId = Int32.Parse(id);

                List<SortColumn> customSortColumns = null;
                String sortColumnName = "";
                bool sortIsAsc = true;

                // Multi-column sorting needs both arrays and takes precedence over the single
                // sortcolumnname/sortisasc pair. The deserializer may deliver either an ArrayList
                // or an object[], so both are normalized to object[]. The direction array must be
                // at least as long as the column array.
                if (args.ContainsKey("multisortcolumncode") && args.ContainsKey("multisortisascs"))
                {
                    customSortColumns = new List<SortColumn>();
                    object[] multisortcolumncode = args["multisortcolumncode"] is ArrayList ? ((ArrayList)args["multisortcolumncode"]).ToArray() : (object[])args["multisortcolumncode"];
                    object[] multisortisascs = args["multisortisascs"] is ArrayList ? ((ArrayList)args["multisortisascs"]).ToArray() : (object[])args["multisortisascs"];
                    for (int i = 0; i < multisortcolumncode.Length; i++)
                    {
                        sortColumn = null;
                        // "&nbsp;" in a column name is turned back into a space before parsing;
                        // columns that fail to parse are dropped silently rather than failing the
                        // request.
                        if (Obnevio.WebAccess.Common.UserSettings.SortColumn.TryParseNameString(((string)multisortcolumncode[i]).Replace("&nbsp;", " "), (bool)multisortisascs[i], false, out sortColumn))
                        {
                            customSortColumns.Add(sortColumn);
                        }
                    }
                    // Recycle bin listings take only one sort column, so for folder IDs of 0 or
                    // below the first entry of each array becomes the single sort. An empty array
                    // here throws an index error.
                    if (folderId <= 0)
                    {
                        sortColumnName = multisortcolumncode[0].ToString();
                        sortIsAsc = bool.Parse(multisortisascs[0].ToString());
                    }
                }
                else if (args.ContainsKey("sortcolumnname") && args.ContainsKey("sortisasc"))
                {
                    sortColumnName = (string)args["sortcolumnname"];
                    sortColumnName = sortColumnName.Replace("&nbsp;", " ");
                    sortIsAsc = (bool)args["sortisasc"];
                }

                // Only the presence of a mask key matters, not its value, so {"maskDocuments":
                // false} still masks documents.
                bool maskDocuments = args.ContainsKey("maskDocuments");
                bool maskShortcuts = args.ContainsKey("maskShortcuts");
                bool maskFolders = args.ContainsKey("maskFolders");

                Obnevio.WebAccess.Common.EntryListingDatum entryListing;

                //is this a recycle bin?
                if (folderId == -1)
                {
                    // Plain recycle bin: folder ID -1.
                    entryListing = Listings.GetRecyclebinEntryListing(context.Session, dbname, count, start,
                        listingId, sortColumnName, sortIsAsc);
                }
                else if (folderId < -1 || folderId == 0)
                {
                    // this is a volume recycle bin
                    entryListing = Listings.GetRecyclebinEntryListing(context.Session, dbname, count, start,
                        listingId, sortColumnName, sortIsAsc, folderId * -1);
                }
                else
                {
                    //default, normal entry listing
                    entryListing = Listings.GetEntryListing(context.Session, dbname, folderId,
                       count, start, listingId, focusEntryId,
                       displayListingSortColumns, customSortColumns, maskDocuments, maskFolders, maskShortcuts, displayColumn);
                }

                return entryListing;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        private string RenameEntry(String dbname, int entryId, String newName)
        {
            return Listings.ChangeEntryName(context.Session, dbname,  entryId, newName);
        }

        /// <summary>
        /// Returns the entry IDs from rootid down to entryId, root first. For example, entry 42
        /// inside folder 7 inside root 1, with rootid 1, gives [1, 7, 42].
        /// </summary>
        private int[] GetPathToRoot(string dbname, int entryId, int rootid)
        {
            List<int> pathids = new List<int>();
            // if root id is 1, this is a regular repo
            if (entryId == rootid && entryId == (int)SpecialEntryNumber.RootFolder)
            {
                pathids.Add((int)SpecialEntryNumber.RootFolder);
            }
            else
            {
                // The walk climbs ParentFolder links, adding each ID, until it reaches rootid or a
                // null parent. Each entry it leaves behind is disposed after its parent has been
                // fetched. The collected list is leaf-first and is reversed at the end.
                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                LFSO91Lib.LFDatabase repo = UtilClass.CloneDatabase(cm.GetRepositoryByName(dbname));
                LFSO91Lib.ILFEntry entry = repo.GetEntryByID(entryId);
                while (entry != null)
                {
                    pathids.Add(entry.ID);
                    if (entry.ID == rootid)
                    {
                        break;
                    }
                    LFSO91Lib.ILFEntry toDispose = entry;
                    entry = entry.ParentFolder;
                    toDispose.Dispose();
                }
                pathids.Reverse();
            }
            return pathids.ToArray();
        }
        #region File Tree Control
        /// <summary>
        /// Serves the folder tree in two modes. A non-empty Command only supports "GetPathToRoot",
        /// which reads folderId as the entry to trace; any other command returns null. Without a
        /// command, it returns up to maxFolders child folders starting at start.
        /// </summary>
        [WAWebMethod]
        public object FTC_Callback(string dbname, int folderId, string Command, int start, int rootid)
        {
            try
            {
                if (!String.IsNullOrEmpty(Command))
                {
                    switch (Command)
                    {
                        case "GetPathToRoot":
                            return GetPathToRoot(dbname, folderId, rootid);
                        default:
                            return null;
                    }
                }
                int maxFolders = DEFAULT_MAX_FOLDERS;
                // The cap is written by ListingsServiceW.FTC_SetMaxFolder. That handler has a
                // writable session, while this one only reads it.
                if (context.Session["TreeMaxFolders"] != null)
                {
                    maxFolders = (int)context.Session["TreeMaxFolders"];
                }

                Obnevio.WebAccess.Common.FolderListingDatum folderListing = Listings.GetFolderListing(
                    context.Session, dbname, folderId, 0, start, maxFolders);

                return folderListing;

            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
        #endregion //File Tree Control

        #region Search Listing Control
        /// <summary>
        /// Refreshes, and re-retrieves the active search listing.  Modifies the SessionObject.
        /// </summary>
        /// <param name="dbName">The repository name.</param>
        /// <param name="searchHandle">The handle of the search listing.</param>
        /// <returns>true once the listing has been refreshed.</returns>
        [WAWebMethod]
        public bool RefreshSearchListing(string dbName, string searchHandle)
        {
            try
            {
                var sessionObject = WebAccessSession.GetSessionObject();
                // The session-wide lock keeps concurrent requests from replacing the active search
                // listing halfway through.
                lock (sessionObject.ActiveSearchListingLock)
                {
                    ActiveSearchListingObject activeSearchListingObject = sessionObject.CurrentActiveSearchListingObject;
                    // The stored listing parameters are reused with Refresh set, so the search
                    // re-runs with its original options. If no listing is active, nothing happens
                    // and the method still returns true.
                    if (activeSearchListingObject.ActiveSearchListing != null)
                    {
                        LFSO91Lib.LFSearch search = activeSearchListingObject.ActiveSearchListing.Search;
                        LFSO91Lib.LFSearchListingParams parameters = activeSearchListingObject.ActiveSearchListingParams;
                        parameters.Refresh = true;
                        sessionObject.ActiveSearchListing = search.GetSearchResultListing(parameters, 0);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }

        }

        [WAWebMethod]
        public object SRLC_Callback(string dbname, int entryId, int count, int start, int listingid, string dateFormat, string search, string searchhandle, string[] sortColumnEncs, bool[] sortIsAsc, bool isCancel, bool searchWithin, bool contexthits, bool isSearchWithinRetry)
        {
            try
            {
                Dictionary<string, object> cancelResult = new Dictionary<string, object>();

                // A cancel request only reaches SearchListings.CancelSearch when it has both a
                // real listing ID (not -1) and a non-empty handle. The client always receives
                // {"cancelled": bool}.
                if (isCancel)
                {
                    var cancelled = false;
                    if(listingid != -1 && !String.IsNullOrEmpty(searchhandle))
                    {
                        cancelled = SearchListings.CancelSearch(context.Session, searchhandle, listingid);
                    }
                    cancelResult["cancelled"] = cancelled;

                    return cancelResult;
                }

                List<SortColumn> sortColumns = null;
                // Encoded sort names get "&nbsp;" turned back into spaces, and names that fail to
                // parse are dropped. sortIsAsc must have at least as many items as sortColumnEncs.
                if (sortColumnEncs != null)
                {
                    sortColumns = new List<SortColumn>();
                    for (int i = 0; i < sortColumnEncs.Length; i++)
                    {
                        SortColumn sortColumn = null;
                        if (Obnevio.WebAccess.Common.UserSettings.SortColumn.TryParseNameString(sortColumnEncs[i].Replace("&nbsp;", " "), sortIsAsc[i], false, out sortColumn))
                        {
                            sortColumns.Add(sortColumn);
                        }
                    }
                }

                // The context-hit path does not use the parsed sort columns or the date format. It
                // is the same call that CHLC_Callback makes.
                if (contexthits)
                {
                    return SearchListings.GetContextHitListing(context.Session, dbname, entryId, search, count, start, searchhandle);
                }
                else
                {
                    return SearchListings.GetSearchResultListing(context.Session, dbname, dateFormat, search, count, start, searchhandle, listingid, sortColumns, false, null, searchWithin, isSearchWithinRetry);
                }
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public object CHLC_Callback(string dbname, int entryId, int count, int start, string search, string searchhandle)
        {
            try
            {
                return SearchListings.GetContextHitListing(context.Session, dbname, entryId, search, count, start, searchhandle);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public SNHistoryListingDatum SNHC_Callback(string repoName, int documentId, int pageId, int SNoteID)
        {
            try
            {
                return Listings.GetSNHistoryListing(context.Session, repoName, documentId, pageId, SNoteID);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
        #endregion //Search Listing Control


    }
}
