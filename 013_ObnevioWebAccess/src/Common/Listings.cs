using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common
{
    /// <summary>A page of a folder or recycle bin listing for the browser.</summary>
    public class EntryListingDatum
    {
        /// <summary>The listing's ID: paging it again with this ID reuses it.</summary>
        public int listingid;
        /// <summary>The first row of the page (1-based), the rows sent and the rows in all.</summary>
        public int start;
        public int count;
        public int total;
        public string[] columnNames;
        public string[][] result;
        public RequiredColumnIndices requiredColumnIndices;
        public bool ColorByVolume;
        public bool DisableEdocIcons;
    }

    /// <summary>A whole listing for printing.</summary>
    public class ListingDatum
    {
        public string[] columnNames;
        public bool[] isNumeric;
        public List<string[]> result;
    }

    /// <summary>The subfolders of a folder for the folder tree.</summary>
    public class FolderListingDatum
    {
        public int start;
        public int count;
        public int total;
        public object[] result;
    }

    /// <summary>
    /// Folder, recycle bin and page listings: the rows the browser pages through, kept in the
    /// session by listing ID so paging and "next document" reuse them.
    /// </summary>
    public static class Listings
    {
        /// <summary>The columns every row carries, after the shown ones.</summary>
        static readonly Column_Type[] Required =
        {
            Column_Type.ID, Column_Type.COLTYPE_ENTRY_TYPE, Column_Type.COLTYPE_ENTRY_EXTENSION, Column_Type.COLTYPE_ENTRY_FLAGS,
            Column_Type.COLTYPE_ENTRY_DB_VOLUME_NAME, Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME, Column_Type.COLTYPE_ENTRY_TEMPLATE_COLOR,
            Column_Type.COLUMN_TYPE_SHORTCUT_PATH, Column_Type.CT_LOCK, Column_Type.CT_PLLOCKOWNER, Column_Type.COLTYPE_ENTRY_PAGECOUNT,
            Column_Type.COLTYPE_ENTRY_ELEC_SIZE, Column_Type.COLUMN_TYPE_DISPACTION, Column_Type.COLUMN_TYPE_DISPTYPE
        };

        /// <summary>
        /// Columns in order: Name (added first when it is not shown), the shown columns, then any
        /// required column not already shown. The indices point at these positions.
        /// </summary>
        internal class Layout
        {
            public List<Column> Columns = new List<Column>();
            public RequiredColumnIndices Indices = new RequiredColumnIndices();

            public static Layout Of(IEnumerable<Column> shown)
            {
                Layout layout = new Layout();
                layout.Columns.AddRange(shown);
                if (!layout.Columns.Any(c => c.Type == ColType.SystemColumn && c.SystemType == Column_Type.Name))
                {
                    layout.Columns.Insert(0, new Column(Column_Type.Name, 0));
                }
                foreach (Column_Type type in Required)
                {
                    // A required column that is already shown is not added again, so its index is
                    // its shown position.
                    if (!layout.Columns.Any(c => c.Type == ColType.SystemColumn && c.SystemType == type))
                    {
                        layout.Columns.Add(new Column(type, 0));
                    }
                }
                Func<Column_Type, int> at = t => layout.Columns.FindIndex(c => c.Type == ColType.SystemColumn && c.SystemType == t);
                RequiredColumnIndices i = layout.Indices;
                i.nameIndex = at(Column_Type.Name);
                i.idIndex = at(Column_Type.ID);
                i.typeIndex = at(Column_Type.COLTYPE_ENTRY_TYPE);
                i.extIndex = at(Column_Type.COLTYPE_ENTRY_EXTENSION);
                i.flagIndex = at(Column_Type.COLTYPE_ENTRY_FLAGS);
                i.volIndex = at(Column_Type.COLTYPE_ENTRY_DB_VOLUME_NAME);
                i.templateIndex = at(Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME);
                i.entryColorIndex = at(Column_Type.COLTYPE_ENTRY_TEMPLATE_COLOR);
                i.linkToIndex = at(Column_Type.COLUMN_TYPE_SHORTCUT_PATH);
                i.lockOwnerIndex = at(Column_Type.CT_LOCK);
                i.plockOwnerIndex = at(Column_Type.CT_PLLOCKOWNER);
                i.numPagesIndex = at(Column_Type.COLTYPE_ENTRY_PAGECOUNT);
                i.elecSizeIndex = at(Column_Type.COLTYPE_ENTRY_ELEC_SIZE);
                i.dispDateIndex = at(Column_Type.COLUMN_TYPE_DISPACTION);
                i.isDispIndex = at(Column_Type.COLUMN_TYPE_DISPTYPE);
                // ctHITS is not required, so this index is -1 unless the column is shown.
                i.hitCountIndex = at(Column_Type.ctHITS);
                return layout;
            }

            public string[] Names { get { return Columns.Select(c => c.Title).ToArray(); } }
        }

        /// <summary>The text of one cell of a listing.</summary>
        internal static string Cell(ILFObjectListing listing, int row, Column column)
        {
            if (column.Type == ColType.Field)
            {
                return listing.get_DatumByTemplateFieldAsString(row, column.FieldName);
            }
            object datum = listing.get_DatumByColType(row, column.SystemType);
            if (column.SystemType == Column_Type.ID || column.SystemType == Column_Type.COLTYPE_ENTRY_FLAGS)
            {
                // IDs and flags are sent as invariant integers. DBNull becomes an empty string.
                return datum is DBNull ? "" : Convert.ToInt32(datum, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            return StringTable.ColumnToStringByDatum(datum, listing.get_DatumByColTypeAsString(row, column.SystemType), column.SystemType) ?? "";
        }

        internal static string[][] Rows(ILFObjectListing listing, Layout layout, int start, int count)
        {
            // Rows are 1-based. A count of 0 or less gives no rows. For example, start 11 and
            // count 10 in 15 rows gives rows 11 to 15.
            int first = Math.Max(1, start);
            int last = Math.Min(listing.RowCount, first + Math.Max(0, count) - 1);
            List<string[]> rows = new List<string[]>();
            for (int row = first; row <= last; row++)
            {
                rows.Add(layout.Columns.Select(c => Cell(listing, row, c)).ToArray());
            }
            return rows.ToArray();
        }

        class FolderListing
        {
            public string RepositoryName;
            public int FolderId;
            public LFEntryListing Listing;
            public Layout Layout;
            public List<int> Rows;
        }

        static readonly object s_lock = new object();
        /// <summary>
        /// Shared by all sessions, so a listing ID is unique within the process. The first ID is 1.
        /// </summary>
        static int s_nextListingId;

        static int NextListingId()
        {
            lock (s_lock)
            {
                return ++s_nextListingId;
            }
        }

        /// <summary>
        /// The session's dictionary also serves as the lock for reading and storing listings.
        /// </summary>
        static Dictionary<int, object> Kept(WebAccessSession session)
        {
            return session.Listings;
        }

        /// <summary>The folder's entries as the listing shows them (folders first, then by the sort), masked kinds left out.</summary>
        static LFEntryListing ReadFolder(LFDatabase database, int folderId, IEnumerable<SortColumn> sort)
        {
            ILFEntry entry = (ILFEntry)database.GetEntryByID(folderId);
            if (entry is ILFShortcut)
            {
                // A shortcut is listed as the folder it points to.
                entry = (ILFEntry)((ILFShortcut)entry).EntryReferenced;
            }
            LFEntryListingParams parameters = new LFEntryListingParamsClass();
            // Only system columns are passed as sorts. Field sorts are dropped here.
            foreach (SortColumn column in sort.Where(s => s.Type == ColType.SystemColumn))
            {
                parameters.AddColumnTypeToSortBy(column.SystemType, column.SortAscending ? Sort_Direction.SortAscending : Sort_Direction.SD_DESCENDING);
            }
            return ((ILFFolder)entry).GetEntryListing(parameters, 0);
        }

        public static EntryListingDatum GetEntryListing(HttpSessionState session, string repositoryName, int folderId, int count, int start, int listingId,
            int focusEntryId, string sortColumnName, bool sortAscending, bool maskDocuments, bool maskFolders, bool maskShortcuts,
            DisplayColumnListing displayColumns, List<Column> columns = null)
        {
            SortColumn sort;
            // When the sort name does not parse, the sort comes from the display sort settings.
            List<SortColumn> sortColumns = SortColumn.TryParseNameString(sortColumnName, sortAscending, true, out sort) ? new List<SortColumn> { sort } : null;
            return GetEntryListing(session, repositoryName, folderId, count, start, listingId, focusEntryId, new DisplayListingSortColumns(), sortColumns,
                maskDocuments, maskFolders, maskShortcuts, displayColumns, columns);
        }

        /// <summary>
        /// A page of a folder listing. A listing ID the session holds is paged again; otherwise the
        /// folder is read with the user's columns (or <paramref name="columns"/>) and sort. With a
        /// focus entry, the page is the one holding it.
        /// </summary>
        public static EntryListingDatum GetEntryListing(HttpSessionState session, string repositoryName, int folderId, int count, int start, int listingId,
            int focusEntryId, DisplayListingSortColumns sortColumns, List<SortColumn> customSort, bool maskDocuments, bool maskFolders, bool maskShortcuts,
            DisplayColumnListing displayColumns, List<Column> columns = null)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            LFDatabase database = webAccessSession.ConnectionManager.GetRepositoryByName(repositoryName);
            UserSettings.UserSettings settings = webAccessSession.ConnectionManager.GetUserSettings(database);
            FolderListing kept;
            lock (Kept(webAccessSession))
            {
                object found;
                Kept(webAccessSession).TryGetValue(listingId, out found);
                kept = found as FolderListing;
            }
            // A kept listing is reused only for the same folder and repository, the repository
            // name compared without regard to case. Its sort, columns and masks stay those it was
            // read with, and those passed in later calls are ignored.
            if (kept == null || kept.FolderId != folderId || !string.Equals(kept.RepositoryName, repositoryName, StringComparison.OrdinalIgnoreCase))
            {
                LFFolder folder = (LFFolder)database.GetEntryByID(folderId);
                List<SortColumn> sort = customSort ?? (sortColumns ?? new DisplayListingSortColumns()).GetFolderListingSortColumns(settings, webAccessSession, folder);
                kept = new FolderListing
                {
                    RepositoryName = repositoryName,
                    FolderId = folderId,
                    Listing = ReadFolder(database, folderId, sort),
                    Layout = Layout.Of(columns ?? (displayColumns ?? new DisplayColumnListing()).GetFolderColumnListing(settings, folder))
                };
                // Listing row numbers (1-based) of the entries not masked. Paging and focus work
                // on positions in this list, not on listing rows.
                kept.Rows = Enumerable.Range(1, kept.Listing.RowCount).Where(row =>
                {
                    Entry_Type type = (Entry_Type)Convert.ToInt32(kept.Listing.get_DatumByColType(row, Column_Type.COLTYPE_ENTRY_TYPE));
                    return !(maskDocuments && type == Entry_Type.ENTRY_TYPE_DOCUMENT) && !(maskFolders && type == Entry_Type.ENTRY_TYPE_FOLDER)
                        && !(maskShortcuts && type == Entry_Type.ENTRY_TYPE_SHORTCUT);
                }).ToList();
                // A new read gets a new ID, which the caller must use for further pages.
                listingId = NextListingId();
                lock (Kept(webAccessSession))
                {
                    Kept(webAccessSession)[listingId] = kept;
                }
            }
            // Set on every call, including when a kept listing is reused.
            webAccessSession.CurrentActiveListingObject = new ActiveListingObject
            {
                ActiveListingID = listingId,
                ActiveListing = kept.Listing,
                ActiveListingIndices = kept.Layout.Indices,
                ActiveListingNumCols = kept.Layout.Columns.Count
            };
            if (focusEntryId > 0)
            {
                int position = kept.Rows.FindIndex(row => kept.Listing.get_EntryID(row) == focusEntryId);
                if (position >= 0 && count > 0)
                {
                    // Start of the page holding the focus entry: position 23 (0-based) with count
                    // 10 gives start 21. Without a positive count, or when the entry is absent,
                    // start is left as given.
                    start = position / count * count + 1;
                }
            }
            start = Math.Max(1, start);
            // Start is 1-based into the rows not masked.
            List<string[]> rows = kept.Rows.Skip(start - 1).Take(Math.Max(0, count)).Select(row => kept.Layout.Columns.Select(c => Cell(kept.Listing, row, c)).ToArray()).ToList();
            return new EntryListingDatum
            {
                listingid = listingId,
                start = start,
                count = rows.Count,
                total = kept.Rows.Count,
                columnNames = kept.Layout.Names,
                result = rows.ToArray(),
                requiredColumnIndices = kept.Layout.Indices,
                ColorByVolume = string.Equals(settings["[SETTINGS]DocumentIconType"], "2"),
                DisableEdocIcons = string.Equals(settings["[SETTINGS]UseDocumentIcons"], "Yes")
            };
        }

        /// <summary>A whole folder listing for printing.</summary>
        public static ListingDatum GetEntryListingToPrint(HttpSessionState session, string repositoryName, int folderId, string sortColumnName, bool sortAscending, DisplayColumnListing displayColumns)
        {
            // Listing ID -1 is never a key, since IDs count up from 1. Each print reads the folder
            // again and stores a new listing.
            EntryListingDatum listing = GetEntryListing(session, repositoryName, folderId, int.MaxValue, 1, -1, -1, sortColumnName, sortAscending, false, false, false, displayColumns);
            int shown = listing.columnNames.Length - Required.Length;
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            UserSettings.UserSettings settings = webAccessSession.ConnectionManager.GetUserSettings(webAccessSession.ConnectionManager.GetRepositoryByName(repositoryName));
            List<Column> columns = (displayColumns ?? new DisplayColumnListing()).GetColumnListing(settings, webAccessSession);
            // The shown columns, plus Name when it was added in front, capped at the listing's
            // width and at least 1. For example, three shown columns without Name give 4.
            int visible = Math.Max(1, Math.Min(listing.columnNames.Length, columns.Count + (columns.Any(c => c.Type == ColType.SystemColumn && c.SystemType == Column_Type.Name) ? 0 : 1)));
            return new ListingDatum
            {
                columnNames = listing.columnNames.Take(visible).ToArray(),
                isNumeric = listing.columnNames.Take(visible).Select((n, i) => listing.result.All(r => r[i].Length == 0 || double.TryParse(r[i], out double _))).ToArray(),
                result = listing.result.Select(r => r.Take(visible).ToArray()).ToList()
            };
        }

        /// <summary>All the results of a search for printing (the shown columns only), sorted by the given column.</summary>
        public static ListingDatum GetSearchListingToPrint(HttpSessionState session, string repositoryName, string searchHandle, string sortColumnName, bool sortAscending, int listingId)
        {
            List<SortColumn> sorts = new List<SortColumn>();
            Column sort = Column.Parse(sortColumnName);
            // Sort columns other than system columns and fields are ignored.
            if (sort != null && sort.Type == ColType.SystemColumn)
            {
                sorts.Add(new SortColumn(sort.SystemType, sortAscending));
            }
            else if (sort != null && sort.Type == ColType.Field)
            {
                sorts.Add(new SortColumn(sort.FieldName, sortAscending));
            }
            SearchListingDatum listing = SearchListings.GetSearchResultListing(session, repositoryName, null, null, int.MaxValue, 1, searchHandle, listingId, sorts, false);
            // The last Required.Length columns are taken as the required ones and dropped. The
            // count never goes below 0.
            int visible = Math.Max(0, listing.columnNames.Length - Required.Length);
            return new ListingDatum
            {
                columnNames = listing.columnNames.Take(visible).ToArray(),
                isNumeric = listing.columnNames.Take(visible).Select((n, i) => listing.result.All(r => r[i].Length == 0 || double.TryParse(r[i], out double _))).ToArray(),
                result = listing.result.Select(r => r.Take(visible).ToArray()).ToList()
            };
        }

        #region Recycle bin

        class RecycleBinListing
        {
            public LFRecycleBinListing Listing;
            public List<Column> Columns;
        }

        static RecycleBinListing ReadRecycleBin(WebAccessSession session, LFDatabase database, string sortColumnName, bool sortAscending)
        {
            UserSettings.UserSettings settings = session.ConnectionManager.GetUserSettings(database);
            List<Column> columns = new RecycleBinColumnListing().GetColumnListing(settings, session);
            Column sort = Column.Parse(sortColumnName);
            // Falls back to the recycle time when the name is not a recycle bin column.
            Recycle_Bin_Column sortColumn = sort != null && sort.Type == ColType.RecycleBinColumn ? sort.RecycleBinType : Recycle_Bin_Column.RCBCOL_RECYCLE_TIME;
            LFRecycleBinListing listing = database.GetRecycleBin(false).GetListing(0, sortColumn, sortAscending ? Sort_Direction.SortAscending : Sort_Direction.SD_DESCENDING);
            return new RecycleBinListing { Listing = listing, Columns = columns };
        }

        static string RecycleCell(LFRecycleBinListing listing, int row, Recycle_Bin_Column column)
        {
            object datum = listing.get_DatumByColType(row, column);
            // Null and DBNull become an empty string. Other values are formatted by column and
            // entry kind.
            return datum == null || datum is DBNull ? "" : StringTable.ColumnToString(datum, column, listing.get_RecycleBinEntry(row).Type);
        }

        /// <summary>A page of the recycle bin (of one volume, when given): the chosen columns, then the entry ID and kind.</summary>
        public static EntryListingDatum GetRecyclebinEntryListing(HttpSessionState session, string repositoryName, int count, int start, int listingId,
            string sortColumnName, bool sortAscending, int volumeId = 0)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            LFDatabase database = webAccessSession.ConnectionManager.GetRepositoryByName(repositoryName);
            RecycleBinListing kept;
            lock (Kept(webAccessSession))
            {
                object found;
                Kept(webAccessSession).TryGetValue(listingId, out found);
                kept = found as RecycleBinListing;
            }
            // A kept recycle bin listing is reused whatever the sort passed in later calls.
            if (kept == null)
            {
                kept = ReadRecycleBin(webAccessSession, database, sortColumnName, sortAscending);
                listingId = NextListingId();
                lock (Kept(webAccessSession))
                {
                    Kept(webAccessSession)[listingId] = kept;
                }
            }
            start = Math.Max(1, start);
            int last = Math.Min(kept.Listing.RowCount, start + Math.Max(0, count) - 1);
            List<string[]> rows = new List<string[]>();
            for (int row = start; row <= last; row++)
            {
                LFRecycleBinEntry entry = kept.Listing.get_RecycleBinEntry(row);
                rows.Add(kept.Columns.Select(c => RecycleCell(kept.Listing, row, c.RecycleBinType))
                    .Concat(new[] { entry.ID.ToString(CultureInfo.InvariantCulture), ((int)entry.Type).ToString(CultureInfo.InvariantCulture) }).ToArray());
            }
            // Name is taken as the first chosen column. The entry ID and kind follow the chosen
            // columns.
            RequiredColumnIndices indices = new RequiredColumnIndices { nameIndex = 0, idIndex = kept.Columns.Count, typeIndex = kept.Columns.Count + 1 };
            return new EntryListingDatum
            {
                listingid = listingId,
                start = start,
                count = rows.Count,
                total = kept.Listing.RowCount,
                columnNames = kept.Columns.Select(c => c.Title).Concat(new[] { StringTable.Localize(Column_Type.ID), StringTable.Localize(Column_Type.COLTYPE_ENTRY_TYPE) }).ToArray(),
                result = rows.ToArray(),
                requiredColumnIndices = indices
            };
        }

        public static ListingDatum GetRecyclebinEntryListingToPrint(HttpSessionState session, string repositoryName, string sortColumnName, bool sortAscending)
        {
            EntryListingDatum listing = GetRecyclebinEntryListing(session, repositoryName, int.MaxValue, 1, -1, sortColumnName, sortAscending);
            // idIndex equals the number of chosen columns, so the ID and kind columns are left
            // out. No column is numeric.
            int visible = listing.requiredColumnIndices.idIndex;
            return new ListingDatum
            {
                columnNames = listing.columnNames.Take(visible).ToArray(),
                isNumeric = new bool[visible],
                result = listing.result.Select(r => r.Take(visible).ToArray()).ToList()
            };
        }

        #endregion

        /// <summary>The subfolders of a folder for the folder tree, from <paramref name="start"/> (1-based), at most <paramref name="max"/>.</summary>
        public static FolderListingDatum GetFolderListing(HttpSessionState session, string repositoryName, int folderId, int listingId, int start, int max)
        {
            LFDatabase database = WebAccessSession.GetSessionObject(session).ConnectionManager.GetRepositoryByName(repositoryName);
            ILFFolder folder = (ILFFolder)database.GetEntryByID(folderId);
            // Only subfolders, ordered by name in the current culture without regard to case.
            // Nothing is kept in the session.
            List<ILFFolder> folders = folder.GetChildren().OfType<ILFFolder>().OrderBy(f => f.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
            start = Math.Max(1, start);
            // A max of 0 or less gives an empty page, while total still counts every subfolder.
            object[] page = folders.Skip(start - 1).Take(max).Select(f => (object)new Dictionary<string, object>
            {
                { "id", f.ID }, { "name", f.Name }, { "hasChildren", f.GetChildren().OfType<ILFFolder>().Any() }, { "isRecordFolder", f.IsRecordFolder }
            }).ToArray();
            return new FolderListingDatum { start = start, count = page.Length, total = folders.Count, result = page };
        }

        /// <summary>Renames an entry of a listing; returns the name it now has.</summary>
        public static string ChangeEntryName(HttpSessionState session, string repositoryName, int entryId, string newName)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            ILFEntry entry = (ILFEntry)webAccessSession.ConnectionManager.GetRepositoryByName(repositoryName).GetEntryByID(entryId);
            string oldName = entry.Name;
            entry.Name = newName;
            entry.Update();
            // The old name is recorded so the rename can be undone.
            webAccessSession.UndoManager.PushUndoEvent(repositoryName, new UndoContents(UndoCommand.RenameEntry, new[] { new UndoEntry(entryId, oldName) }, UndoItemType.Entry));
            // The name is read back after the update.
            return entry.Name;
        }

        /// <summary>The row (1-based) of the named entry in a kept folder listing, searching from the hint; 0 when absent.</summary>
        public static int GetListingRowNumberByName(int listingId, string entryName, string repositoryName, int rowHint)
        {
            FolderListing kept = WebAccessSession.GetSessionObject().Listings.TryGetValue(listingId, out object found) ? found as FolderListing : null;
            if (kept == null)
            {
                return 0;
            }
            // The hint is a 1-based row, clamped into 0..Count. A hint past the end searches
            // nothing, and the whole list is then searched. The result is a position among the
            // rows not masked.
            int index = kept.Rows.FindIndex(Math.Max(0, Math.Min(kept.Rows.Count, rowHint - 1)), r => string.Equals(Cell(kept.Listing, r, new Column(Column_Type.Name, 0)), entryName, StringComparison.CurrentCultureIgnoreCase));
            if (index < 0)
            {
                index = kept.Rows.FindIndex(r => string.Equals(Cell(kept.Listing, r, new Column(Column_Type.Name, 0)), entryName, StringComparison.CurrentCultureIgnoreCase));
            }
            return index + 1;
        }

        /// <summary>The row (1-based) of the named entry in a kept search listing; 0 when absent.</summary>
        public static int GetSearchListingRowNumberByName(int listingId, string entryName, string repositoryName, int rowHint)
        {
            SearchListings.KeptSearch kept = WebAccessSession.GetSessionObject().Listings.TryGetValue(listingId, out object found) ? found as SearchListings.KeptSearch : null;
            if (kept == null)
            {
                return 0;
            }
            // Returns a listing row number, not a position among masked rows.
            for (int row = 1; row <= kept.Listing.RowCount; row++)
            {
                if (string.Equals(Cell(kept.Listing, row, new Column(Column_Type.Name, 0)), entryName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return row;
                }
            }
            return 0;
        }

        /// <summary>
        /// The documents before and after the current one in a kept folder listing:
        /// "previous"/"next" IDs (0 when none) and their rows.
        /// </summary>
        public static Dictionary<string, object> GetNextPreviousDocument(int listingId, int currentRow, string repositoryName, int folderId, int documentId,
            string[] sortColumnNames, bool[] sortAscending)
        {
            FolderListing kept = WebAccessSession.GetSessionObject().Listings.TryGetValue(listingId, out object found) ? found as FolderListing : null;
            if (kept == null)
            {
                throw new KeyNotFoundException("The listing has expired.");
            }
            List<int> ids = kept.Rows.Select(r => kept.Listing.get_EntryID(r)).ToList();
            // Anything that is not a folder counts as a document here, shortcuts included.
            List<bool> isDocument = kept.Rows.Select(r => (Entry_Type)Convert.ToInt32(kept.Listing.get_DatumByColType(r, Column_Type.COLTYPE_ENTRY_TYPE)) != Entry_Type.ENTRY_TYPE_FOLDER).ToList();
            return NextPrevious(ids, isDocument, documentId, currentRow);
        }

        public static Dictionary<string, object> GetNextPreviousDocumentSearch(int listingId, int currentRow, string searchHandle, string repositoryName, int documentId,
            string[] sortColumnNames, bool[] sortAscending)
        {
            SearchListings.KeptSearch kept = WebAccessSession.GetSessionObject().Listings.TryGetValue(listingId, out object found) ? found as SearchListings.KeptSearch : null;
            if (kept == null)
            {
                throw new KeyNotFoundException("The listing has expired.");
            }
            List<int> ids = Enumerable.Range(1, kept.Listing.RowCount).Select(r => kept.Listing.get_EntryID(r)).ToList();
            List<bool> isDocument = Enumerable.Range(1, kept.Listing.RowCount)
                .Select(r => (Entry_Type)Convert.ToInt32(kept.Listing.get_DatumByColType(r, Column_Type.COLTYPE_ENTRY_TYPE)) != Entry_Type.ENTRY_TYPE_FOLDER).ToList();
            return NextPrevious(ids, isDocument, documentId, currentRow);
        }

        static Dictionary<string, object> NextPrevious(List<int> ids, List<bool> isDocument, int documentId, int currentRow)
        {
            // The current row is used only when it still holds the document. Otherwise the first
            // occurrence of the document is used. If the document is absent, the index is -1, and
            // every ID and row in the result is 0.
            int index = currentRow >= 1 && currentRow <= ids.Count && ids[currentRow - 1] == documentId ? currentRow - 1 : ids.IndexOf(documentId);
            int previous = -1, next = -1;
            for (int i = index - 1; i >= 0 && index >= 0; i--)
            {
                if (isDocument[i]) { previous = i; break; }
            }
            for (int i = index + 1; i < ids.Count && index >= 0; i++)
            {
                if (isDocument[i]) { next = i; break; }
            }
            // Example: IDs [5,7,9], kinds [folder, document, document], document 7: previous 0 and
            // row 0, next 9 and row 3, row 2.
            return new Dictionary<string, object>
            {
                { "previous", previous < 0 ? 0 : ids[previous] }, { "previousRow", previous + 1 },
                { "next", next < 0 ? 0 : ids[next] }, { "nextRow", next + 1 }, { "row", index + 1 }, { "total", ids.Count }
            };
        }

        /// <summary>The values of a field of an entry, as text (each value of a multi-value field).</summary>
        public static string[] GetFieldDataArrayFromEntryObject(ILFHasTemplate entry, string fieldName)
        {
            object value = entry.FieldData.get_Field(fieldName);
            if (value == null || value is DBNull)
            {
                return new string[0];
            }
            System.Collections.IEnumerable values = value as System.Collections.IEnumerable;
            // A string is one value even though it is enumerable. Any other collection gives one
            // string per element.
            if (values != null && !(value is string))
            {
                return values.Cast<object>().Select(v => Convert.ToString(v, CultureInfo.CurrentCulture)).ToArray();
            }
            return new[] { Convert.ToString(value, CultureInfo.CurrentCulture) };
        }

        /// <summary>Path, size and text of each page of a document between <paramref name="start"/> and <paramref name="end"/>.</summary>
        public static PageInfoListingDatum GetPageInfoListing(HttpSessionState session, string repositoryName, int documentId, int start, int end)
        {
            LFDocument document = (LFDocument)WebAccessSession.GetSessionObject(session).ConnectionManager.GetRepositoryByName(repositoryName).GetEntryByID(documentId);
            LFDocumentPages pages = document.Pages;
            List<PageInfo> results = new List<PageInfo>();
            // Page numbers are clamped to 1..Count. An end below the start gives no pages.
            for (int number = Math.Max(1, start); number <= Math.Min(end, pages.Count); number++)
            {
                LFPage page = pages[number];
                results.Add(new PageInfo
                {
                    pageID = number,
                    imagePath = page.ImageSize > 0 ? string.Format("{0} {1}", document.FullPath, number) : null,
                    imageSize = page.ImageSize,
                    textPath = page.TextSize > 0 ? string.Format("{0} {1}", document.FullPath, number) : null,
                    textSize = page.TextSize
                });
            }
            return new PageInfoListingDatum { Results = results.ToArray() };
        }

        /// <summary>The history of a sticky note (the repository keeps its current text).</summary>
        public static SNHistoryListingDatum GetSNHistoryListing(HttpSessionState session, string repositoryName, int documentId, int pageNumber, int annotationId)
        {
            LFDocument document = (LFDocument)WebAccessSession.GetSessionObject(session).ConnectionManager.GetRepositoryByName(repositoryName).GetEntryByID(documentId);
            ILFAnnotation note = (ILFAnnotation)document.Pages[pageNumber].GetAnnotationByID(annotationId);
            // A single entry holding the note's current text.
            return new SNHistoryListingDatum { Results = new[] { new Dictionary<string, object> { { "text", note.Text } } } };
        }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>A page of a document as the page information lists it.</summary>
    public class PageInfo
    {
        public int pageID;
        public string imagePath;
        public long imageSize;
        public string textPath;
        public long textSize;
    }

    public class PageInfoListingDatum
    {
        public PageInfo[] Results;
        /// <summary>
        /// Null results count as 0.
        /// </summary>
        public int Length { get { return Results == null ? 0 : Results.Length; } }
    }

    /// <summary>The history of a sticky note.</summary>
    public class SNHistoryListingDatum
    {
        public Dictionary<string, object>[] Results;
    }

    public partial class WebAccessSession
    {
        readonly Dictionary<int, object> m_listings = new Dictionary<int, object>();

        /// <summary>The listings the session pages through, by listing ID.</summary>
        internal Dictionary<int, object> Listings { get { return m_listings; } }
    }
}
