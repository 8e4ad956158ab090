/*
 * Turns repository entries, volumes, audit reasons and classification levels from the LFSO91Lib
 * COM library into plain objects the web service can return, and keeps per-session caches for form
 * logic rules and documents. Entry listings come either from one entry looked up by ID or from the
 * rows of a search. Both paths request a fixed set of standard columns plus any caller columns
 * mapped through a short-code table, then read each row into an OPEntryListing with derived flags
 * and one OPColumnValue per requested code. COM objects made along the way are disposed and
 * released in finally blocks, so they are let go on both normal and exception paths. The session
 * caches are read, created when absent and written back to the session under fixed keys.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using LFSO91Lib;

using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.App_Services
{
    public partial class OfficeIntegrationService : System.Web.Services.WebService
    {
        #region data structures

        public partial class OPEntryListing
        {
            /// <summary>
            /// One shared zero-length array is the starting value of every listing's Columns, so a
            /// listing that never gets columns assigned still returns a non-null array; sharing it
            /// is harmless because a zero-length array has no elements to change.
            /// </summary>
            private static OPColumnValue[] NoColumnValue = new OPColumnValue[0];

            /// <summary>
            /// Maps the short codes a caller sends to library column types. Both builder methods
            /// use it twice: once to request the columns and once to read the values back, so each
            /// code must map to the same type in both passes. Lookups use the default string
            /// comparer, so codes are case-sensitive and "n" does not match "N". A code missing
            /// from the table yields OPColumnValue.Default in the results, except for "F_" codes in
            /// CreateSingle, which are read as template fields.
            /// </summary>
            private static readonly Dictionary<string, Column_Type> ColumnCodes = new Dictionary<string, Column_Type>
            {
                {"N", Column_Type.COLTYPE_ENTRY_ENAME},
                {"U", Column_Type.COLTYPE_ENTRY_ECREATOR},
                {"XR", Column_Type.COLTYPE_ENTRY_TEMPLATE_ID},
                {"I", Column_Type.COLTYPE_ENTRY_ID},
                {"Y", Column_Type.COLTYPE_ENTRY_TYPE},
                {"P", Column_Type.COLTYPE_ENTRY_PARENT_ID},
                {"O", Column_Type.COLTYPE_ENTRY_FIELD_COUNT},
                {"D", Column_Type.COLTYPE_ENTRY_ECREATION_TIME},
                {"X", Column_Type.COLTYPE_ENTRY_EXTENSION},
                {"M", Column_Type.COLTYPE_ENTRY_IS_CHECKED_OUT},
                {"Z", Column_Type.COLTYPE_ENTRY_PAGECOUNT},
                {"XS", Column_Type.COLTYPE_ENTRY_MODIFICATION_TIME}, // Electronic document last modified time
                {"C", Column_Type.COLTYPE_ENTRY_ELAST_MODIFIER},
                {"L", Column_Type.COLTYPE_ENTRY_EMODIFICATION_TIME},
                {"B", Column_Type.COLTYPE_ENTRY_WORKFLOW_ID},
                {"XF", Column_Type.COLTYPE_ENTRY_VOLUME_ID}, // Volume ID
                {"V", Column_Type.COLTYPE_ENTRY_DB_VOLUME_NAME}, // Volume Name
                {"T", Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME}, // Template Name
                {"S", Column_Type.COLTYPE_ENTRY_ELONGNAME}, // Windows long name
                {"XW", Column_Type.COLTYPE_ENTRY_TEMPLATE_COLOR},
                {"R", Column_Type.COLTYPE_ENTRY_EFLAGS},
                {"H", Column_Type.COLTYPE_ENTRY_PATH}, // Full path
                {"K", Column_Type.COLTYPE_ENTRY_FIELDS}, // Fields
                {"G", Column_Type.COLTYPE_ENTRY_PROCESS_LIST}, // Process names
                {"E", Column_Type.COLTYPE_FIELD_NAME}, // Field
                {"Q", Column_Type.COLTYPE_ENTRY_SIZE}, // Size
                {"RP", Column_Type.COLTYPE_RENDITION_PAGECOUNT}, // Rendition page count
                {"RD", Column_Type.COLTYPE_RENDITION_LAST_PRINTED_DATE}, // Rendition last printed date
                {"RL", Column_Type.COLTYPE_RENDITION_SIZE},// Rendition size
                {"RG", Column_Type.COLTYPE_PROXY_RENDITION_SIZE}, // Rendition size in a forms & workflow environment
                {"RR", Column_Type.COLTYPE_RENDITION_ID}, // Rendition ID
                {"RN", Column_Type.COLTYPE_RENDITION_NAMESPACE}, // Rendition namespace
                {"RV", Column_Type.COLTYPE_RENDITION_SET_RID}, // Rendition set ID
                {"RC", Column_Type.COLTYPE_RENDITION_CMD_LINE}, // Rendition printing command line
                {"RF", Column_Type.COLTYPE_RENDITION_PRINTER}, // Rendition printer
                {"RA", Column_Type.COLTYPE_RENDITION_EXTENSION}, // Rendition extension
                {"RS", Column_Type.COLTYPE_RENDITION_HASH}, // Rendition hash
                {"RT", Column_Type.COLTYPE_RENDITION_ORIG_SITE}, // Rendition origin site
                {"XV", Column_Type.COLTYPE_ENTRY_ELEC_EXISTS}, // Electronic document exists
                {"XK", Column_Type.COLTYPE_ENTRY_CHECKED_OUT_USER}, // Checked out user
                {"XL", Column_Type.COLTYPE_ENTRY_INDEX_SIZE}, // Index size
                {"XC", Column_Type.COLTYPE_ENTRY_MAX_ACCESS_CLASS_LEVEL}, // Max access classification level
                {"XE", Column_Type.COLTYPE_ENTRY_ELEC_PAGECOUNT}, // Electronic document page count
                {"DS", Column_Type.COLTYPE_ENTRY_MARKUP_SIZE}, // Markup information size
                {"HS", Column_Type.COLTYPE_ENTRY_ELEC_SIZE}, // Size
                {"HI", Column_Type.COLTYPE_CONTENT_DISPOSITION}, // Content disposition
                {"HT", Column_Type.COLTYPE_CONTENT_TYPE} // Content type
            };

            /// <summary>
            /// Builds a one-element list for the entry with the given ID, which matches the list
            /// shape CreateSearch returns. Values are read at row 1 of a single-entry listing. The
            /// Columns array of the result follows the order of the columns argument, which must
            /// not be null because it is enumerated directly.
            /// </summary>
            public static List<OPEntryListing> CreateSingle(Repository repo, int entryId, string[] columns)
            {
                // Declared outside the try block so the finally block can still release the
                // listing if a later step throws.
                ILFObjectListing listing = null;
                LFDatabase db = repo.DB;

                try
                {
                    LFSingleListingParams param = new LFSingleListingParamsClass();

                    // These columns are always requested because the flag and property mapping
                    // below reads them whatever the caller asked for. If a caller code maps to one
                    // of these same types, for example "I" or "H", AddStandardColumn is called a
                    // second time with it.
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_ID);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_PATH);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_ENAME);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_FLAGS);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_TYPE_TARGET);
                    param.AddStandardColumn(Column_Type.COLTYPE_TEMPLATE_ID);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME);
                    param.AddStandardColumn(Column_Type.COLTYPE_TEMPLATE_COLOR);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_CLASS_LEVEL);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_DB_VOLUME_NAME);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_EXTENSION);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_ELEC_EXISTS);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_CHECKED_OUT_BY);

                    // Caller columns are added after the fixed set. A code found in the table adds
                    // that standard column; a code starting with "F_" adds a template field named
                    // by the rest of the code, so "F_Amount" requests the field "Amount". Any
                    // other code requests nothing here and becomes OPColumnValue.Default in the
                    // value loop below.
                    foreach (string colCode in columns)
                    {
                        if (ColumnCodes.ContainsKey(colCode))
                        {
                            param.AddStandardColumn(ColumnCodes[colCode]);
                        }
                        else if (colCode.StartsWith("F_")) // "F_" identifies template field columns
                        {
                            param.AddTemplateFieldColumn(colCode.Substring(2));
                        }
                    }

                    // Every read below uses row index 1, since the single-entry listing is read as
                    // its first row.
                    listing = db.GetSingleEntryListingByID(entryId, param);

                    OPEntryListing entryListing = new OPEntryListing();

                    Entry_Type entryType;
                    Entry_Type searchEntryType;
                    Entry_Flag entryFlags;
                    OPEntryFlags entryFlagsResult;


                    // The casts unbox the returned object directly, so a value that is not a boxed
                    // int, or an enum type, throws InvalidCastException and the finally block
                    // still releases the listing.
                    entryListing.Id = (int)listing.get_DatumByColType(1, Column_Type.COLTYPE_ENTRY_ID);
                    entryListing.DisplayName = listing.get_DatumByColTypeAsString(1, Column_Type.COLTYPE_ENTRY_ENAME);
                    string path = listing.get_DatumByColTypeAsString(1, Column_Type.COLTYPE_ENTRY_PATH);
                    // Joins the parent path and the name without doubling the separator at the
                    // root: a path of "\" and the name "Docs" give "\Docs", while "\Folder" and
                    // "Docs" give "\Folder\Docs".
                    entryListing.Path = path == "\\" ? path + entryListing.DisplayName : path + "\\" + entryListing.DisplayName;
                    entryType = (Entry_Type)listing.get_DatumByColType(1, Column_Type.COLTYPE_ENTRY_TYPE);
                    // Starts as the entry's own type and is replaced by the target's type only for
                    // shortcuts, so the type tests below describe what the entry leads to.
                    searchEntryType = entryType;
                    entryFlags = (Entry_Flag)listing.get_DatumByColType(1, Column_Type.COLTYPE_ENTRY_FLAGS);

                    // The library's flag word is tested bit by bit and only the
                    // electronic-document and record-folder bits are carried over; other bits set
                    // in it are dropped.
                    entryFlagsResult = OPEntryFlags.None;
                    if (((int)entryFlags & (int)Entry_Flag.ENTRY_FLAG_ELECTRONIC_DOCUMENT) != 0)
                    {
                        entryFlagsResult |= OPEntryFlags.IsElectDocument;
                    }
                    if (((int)entryFlags & (int)Entry_Flag.ENTRY_FLAG_RECORD_FOLDER) != 0)
                    {
                        entryFlagsResult |= OPEntryFlags.IsRecordFolder;
                    }

                    // A shortcut gets IsShortcut plus the type flags of its target, so a shortcut
                    // to a record series reports IsShortcut, IsFolder and IsRecordSeries. A series
                    // counts as a folder in both branches, so IsRecordSeries never appears without
                    // IsFolder.
                    if (entryType == Entry_Type.ENTRY_TYPE_SHORTCUT)
                    {
                        entryFlagsResult |= OPEntryFlags.IsShortcut;
                        searchEntryType = (Entry_Type)listing.get_DatumByColType(1, Column_Type.COLTYPE_ENTRY_TYPE_TARGET);
                        if (searchEntryType == Entry_Type.ENTRY_TYPE_FOLDER || searchEntryType == Entry_Type.ENTRY_TYPE_SERIES)
                        {
                            entryFlagsResult |= OPEntryFlags.IsFolder;
                        }
                        if (searchEntryType == Entry_Type.ENTRY_TYPE_SERIES)
                        {
                            entryFlagsResult |= OPEntryFlags.IsRecordSeries;
                        }
                        if (searchEntryType == Entry_Type.ENTRY_TYPE_DOCUMENT)
                        {
                            entryFlagsResult |= OPEntryFlags.IsDocument;
                        }
                    }
                    else
                    {
                        if (entryType == Entry_Type.ENTRY_TYPE_FOLDER || entryType == Entry_Type.ENTRY_TYPE_SERIES)
                        {
                            entryFlagsResult |= OPEntryFlags.IsFolder;
                        }
                        if (entryType == Entry_Type.ENTRY_TYPE_SERIES)
                        {
                            entryFlagsResult |= OPEntryFlags.IsRecordSeries;
                        }
                        if (entryType == Entry_Type.ENTRY_TYPE_DOCUMENT)
                        {
                            entryFlagsResult |= OPEntryFlags.IsDocument;
                        }
                    }

                    // Any non-empty checked-out value sets IsCheckedOut. IsCheckedOutByMe is added
                    // only when that value equals the SID of the repository's connection, so it
                    // never appears without IsCheckedOut.
                    string checkedOutUser = listing.get_DatumByColTypeAsString(1, Column_Type.COLTYPE_ENTRY_CHECKED_OUT_BY);
                    if (!string.IsNullOrEmpty(checkedOutUser))
                    {
                        entryFlagsResult |= OPEntryFlags.IsCheckedOut;
                        if(repo.Conn.SID.Equals(checkedOutUser))
                        {
                            entryFlagsResult |= OPEntryFlags.IsCheckedOutByMe;
                        }
                    }

                    // IsVersioned is set only when the value is a boxed bool that is true; null,
                    // false or any other type leaves the flag unset.
                    object versionFlag = listing.get_DatumByColType(1, Column_Type.COLTYPE_ENTRY_ELEC_EXISTS);
                    if(versionFlag != null && versionFlag is bool && ((bool)versionFlag))
                    {
                        entryFlagsResult |= OPEntryFlags.IsVersioned;
                    }

                    // The classification level is copied only when the value is a boxed int;
                    // otherwise the property keeps whatever value it already had.
                    object classLevel = listing.get_DatumByColType(1, Column_Type.COLTYPE_ENTRY_CLASS_LEVEL);
                    if(classLevel != null && classLevel is int)
                    {
                        entryListing.ClassificationLevel = (int)classLevel;
                    }

                    entryListing.Extension = listing.get_DatumByColTypeAsString(1, Column_Type.COLTYPE_ENTRY_EXTENSION);
                    entryListing.VolumeName = listing.get_DatumByColTypeAsString(1, Column_Type.COLTYPE_ENTRY_DB_VOLUME_NAME);
                    entryListing.Template = listing.get_DatumByColTypeAsString(1, Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME);

                    // Same guarded unboxing as the classification level: a null or non-int
                    // template ID leaves TemplateId as it was.
                    object templateId = listing.get_DatumByColType(1, Column_Type.COLTYPE_TEMPLATE_ID);
                    if(templateId != null && templateId is int)
                    {
                        entryListing.TemplateId = (int)templateId;
                    }

                    // The color may come back as either uint or int. A uint is reinterpreted with
                    // an unchecked cast, so values with the high bit set wrap negative: 0xFFFF0000
                    // (4294901760) becomes -65536. Values of any other type leave TemplateColor
                    // unchanged.
                    object templateColor = listing.get_DatumByColType(1, Column_Type.COLTYPE_TEMPLATE_COLOR);
                    if(templateColor != null)
                    {
                        if(templateColor is uint || templateColor is int)
                        {
                            entryListing.TemplateColor = templateColor is uint ? unchecked((int)(uint)templateColor) : (int)templateColor;
                        }
                    }

                    // The array has the same length and order as the columns argument, so a caller
                    // can match results by index. Each value also carries its Code.
                    OPColumnValue[] cols = new OPColumnValue[columns.Length];
                    for (int i = 0; i < columns.Length; i++)
                    {
                        string col = columns[i];
                        //we always fetch id for all return values
                        if (ColumnCodes.ContainsKey(col))
                        {
                            // Both the raw object and the library's string form are stored, so a
                            // client can format the value itself or show the string as it is.
                            cols[i] = new OPColumnValue { Code = col, RawValue = listing.get_DatumByColType(1, ColumnCodes[col]), StringValue = listing.get_DatumByColTypeAsString(1, ColumnCodes[col]) };
                        }
                        else if (col.StartsWith("F_")) // "F_" identifies template field columns
                        {
                            string templateColumn = col.Substring(2);
                            // The template field name is the code without its "F_" prefix,
                            // matching the name requested from param above.
                            cols[i] = new OPColumnValue { Code = col, RawValue = listing.get_DatumByTemplateField(1, templateColumn), StringValue = listing.get_DatumByTemplateFieldAsString(1, templateColumn) };
                        }
                        else
                        {
                            // Unknown codes still take their slot with a default value, which
                            // keeps every later column at the same index as in the request.
                            cols[i] = OPColumnValue.Default;
                        }
                    }

                    entryListing.Columns = cols;
                    entryListing.Flags = entryFlagsResult;

                    // Disposed here on the normal path. The finally block then releases the COM
                    // reference, and on the exception path it releases it without this Dispose
                    // having run.
                    listing.Dispose();
                    
                    List<OPEntryListing> resultListing = new List<OPEntryListing>() {entryListing};
                    return resultListing;
                }
                finally
                {
                    if (listing != null)
                    {
                        // Releases this runtime-callable wrapper's reference to the COM object now
                        // instead of waiting for garbage collection.
                        Marshal.ReleaseComObject(listing);
                    }
                }
            }

            /// <summary>
            /// Runs the search term as a search command and returns one listing per result row. A
            /// null or empty term returns an empty list without touching the database. Unlike
            /// CreateSingle, "F_" codes are not requested and come back as OPColumnValue.Default,
            /// and ClassificationLevel and VolumeName are not assigned, so they keep their initial
            /// values. The columns argument must not be null.
            /// </summary>
            public static List<OPEntryListing> CreateSearch(Repository repo, string term, string[] columns)
            {
                if(string.IsNullOrEmpty(term))
                {
                    return new List<OPEntryListing>();
                }

                // Both COM objects are declared before the try block so the finally block can
                // dispose and release whichever of them was created.
                LFSearch search = null;
                LFSearchResultListing result = null;
                LFDatabase db = repo.DB;
                try
                {
                    List<OPEntryListing> entryListing = new List<OPEntryListing>();

                    // The order here is: create the search, set its command, begin it, and only
                    // then request the result listing below.
                    search = db.CreateSearch();
                    search.Command = term;
                    search.BeginSearch(true);

                    // Same fixed columns as in CreateSingle, for the same reason: the row mapping
                    // below reads them for every result.
                    LFSearchListingParams param = new LFSearchListingParamsClass();

                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_ID);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_PATH);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_ENAME);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_FLAGS);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_TYPE_TARGET);
                    param.AddStandardColumn(Column_Type.COLTYPE_TEMPLATE_ID);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME);
                    param.AddStandardColumn(Column_Type.COLTYPE_TEMPLATE_COLOR);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_CLASS_LEVEL);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_DB_VOLUME_NAME);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_EXTENSION);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_ELEC_EXISTS);
                    param.AddStandardColumn(Column_Type.COLTYPE_ENTRY_CHECKED_OUT_BY);

                    // Only codes found in the table add columns here; there is no "F_" branch in
                    // this method.
                    foreach (string colCode in columns)
                    {
                        if (ColumnCodes.ContainsKey(colCode))
                        {
                            param.AddStandardColumn(ColumnCodes[colCode]);
                        }
                    }

                    // The rows read below run from 1 to RowCount of the listing returned here.
                    result = search.GetSearchResultListing(param, 200);

                    // Rows are one-based, so the loop runs from 1 up to and including RowCount; a
                    // listing with zero rows adds nothing and an empty list is returned.
                    for (int i = 1; i <= result.RowCount; i++)
                    {
                        OPEntryListing listing = new OPEntryListing();

                        Entry_Type entryType;
                        Entry_Type searchEntryType;
                        Entry_Flag entryFlags;
                        OPEntryFlags entryFlagsResult;

                        // Each row is mapped the same way CreateSingle maps its single row, with i
                        // in place of 1.
                        listing.Id = (int)result.get_DatumByColType(i, Column_Type.COLTYPE_ENTRY_ID);
                        listing.DisplayName = result.get_DatumByColTypeAsString(i, Column_Type.COLTYPE_ENTRY_ENAME);
                        string path = result.get_DatumByColTypeAsString(i, Column_Type.COLTYPE_ENTRY_PATH);
                        // Same root rule as in CreateSingle: "\" plus "Docs" gives "\Docs", and
                        // any other parent path gets a separator added.
                        listing.Path = (path == "\\") ? path + listing.DisplayName : path + "\\" + listing.DisplayName;
                        entryType = (Entry_Type)result.get_DatumByColType(i, Column_Type.COLTYPE_ENTRY_TYPE);
                        searchEntryType = entryType;
                        entryFlags = (Entry_Flag)result.get_DatumByColType(i, Column_Type.COLTYPE_ENTRY_FLAGS);

                        entryFlagsResult = OPEntryFlags.None;
                        if (((int)entryFlags & (int)Entry_Flag.ENTRY_FLAG_ELECTRONIC_DOCUMENT) != 0)
                        {
                            entryFlagsResult |= OPEntryFlags.IsElectDocument;
                        }
                        if (((int)entryFlags & (int)Entry_Flag.ENTRY_FLAG_RECORD_FOLDER) != 0)
                        {
                            entryFlagsResult |= OPEntryFlags.IsRecordFolder;
                        }

                        // Shortcut rows take their type flags from the target type, exactly as in
                        // CreateSingle.
                        if (entryType == Entry_Type.ENTRY_TYPE_SHORTCUT)
                        {
                            entryFlagsResult |= OPEntryFlags.IsShortcut;
                            searchEntryType = (Entry_Type)result.get_DatumByColType(i, Column_Type.COLTYPE_ENTRY_TYPE_TARGET);
                            if (searchEntryType == Entry_Type.ENTRY_TYPE_FOLDER || searchEntryType == Entry_Type.ENTRY_TYPE_SERIES)
                            {
                                entryFlagsResult |= OPEntryFlags.IsFolder;
                            }
                            if (searchEntryType == Entry_Type.ENTRY_TYPE_SERIES)
                            {
                                entryFlagsResult |= OPEntryFlags.IsRecordSeries;
                            }
                            if (searchEntryType == Entry_Type.ENTRY_TYPE_DOCUMENT)
                            {
                                entryFlagsResult |= OPEntryFlags.IsDocument;
                            }
                        }
                        else
                        {
                            if (entryType == Entry_Type.ENTRY_TYPE_FOLDER || entryType == Entry_Type.ENTRY_TYPE_SERIES)
                            {
                                entryFlagsResult |= OPEntryFlags.IsFolder;
                            }
                            if (entryType == Entry_Type.ENTRY_TYPE_SERIES)
                            {
                                entryFlagsResult |= OPEntryFlags.IsRecordSeries;
                            }
                            if (entryType == Entry_Type.ENTRY_TYPE_DOCUMENT)
                            {
                                entryFlagsResult |= OPEntryFlags.IsDocument;
                            }
                        }

                        // IsCheckedOutByMe again depends on an exact Equals match against the
                        // connection's SID.
                        string checkedOutUser = result.get_DatumByColTypeAsString(i, Column_Type.COLTYPE_ENTRY_CHECKED_OUT_BY);
                        if(!string.IsNullOrEmpty(checkedOutUser))
                        {
                            entryFlagsResult |= OPEntryFlags.IsCheckedOut;
                            if(repo.Conn.SID.Equals(checkedOutUser))
                            {
                                entryFlagsResult |= OPEntryFlags.IsCheckedOutByMe;
                            }
                        }

                        object versionFlag = result.get_DatumByColType(i, Column_Type.COLTYPE_ENTRY_ELEC_EXISTS);
                        if(versionFlag != null && versionFlag is bool && ((bool)versionFlag))
                        {
                            entryFlagsResult |= OPEntryFlags.IsVersioned;
                        }

                        listing.Extension = result.get_DatumByColTypeAsString(i, Column_Type.COLTYPE_ENTRY_EXTENSION);
                        listing.Template = result.get_DatumByColTypeAsString(i, Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME);

                        object templateId = result.get_DatumByColType(i, Column_Type.COLTYPE_TEMPLATE_ID);
                        if(templateId != null && templateId is int)
                        {
                            listing.TemplateId = (int)templateId;
                        }

                        // The uint and int handling of the template color matches CreateSingle, so
                        // the same stored color gives the same int in both paths.
                        object templateColor = result.get_DatumByColType(i, Column_Type.COLTYPE_TEMPLATE_COLOR);
                        if(templateColor != null)
                        {
                            if(templateColor is uint || templateColor is int)
                            {
                                listing.TemplateColor = templateColor is uint ? unchecked((int)(uint)templateColor) : (int)templateColor;
                            }
                        }

                        // Every code not found in the table, "F_" codes included, gives
                        // OPColumnValue.Default at its index, so the array still lines up with the
                        // request.
                        OPColumnValue[] cols = new OPColumnValue[columns.Length];
                        for (int j = 0; j < columns.Length; j++)
                        {
                            string col = columns[j];
                            //we always fetch id for all return values
                            if (ColumnCodes.ContainsKey(col))
                            {
                                cols[j] = new OPColumnValue { Code = col, RawValue = result.get_DatumByColType(i, ColumnCodes[col]), StringValue = result.get_DatumByColTypeAsString(i, ColumnCodes[col]) };
                            }
                            else
                            {
                                cols[j] = OPColumnValue.Default;
                            }
                        }

                        listing.Columns = cols;

                        listing.Flags = entryFlagsResult;
                        entryListing.Add(listing);
                    }

                    return entryListing;

                }
                finally
                {
                    // The result listing is disposed and released before the search that produced
                    // it. Each is skipped when it was never created, for example when CreateSearch
                    // or BeginSearch threw.
                    if (result != null)
                    {
                        result.Dispose();
                        Marshal.ReleaseComObject(result);
                    }
                    if (search != null)
                    {
                        search.Dispose();
                        Marshal.ReleaseComObject(search);
                    }
                }
            }

            public int Id { get { return id; } set { id = value; } }
            /// <summary>
            /// A new listing starts with an empty Columns array, empty strings, the root path "\"
            /// and no flags, so these properties are non-null unless a caller assigns null.
            /// </summary>
            private OPColumnValue[] colValues = NoColumnValue;
            private string displayName = string.Empty;
            private string template = string.Empty;
            private string extension = string.Empty;
            private string volumeName = string.Empty;
            private OPEntryFlags flags = OPEntryFlags.None;
            private string path = "\\";

            public string Path { get { return path; } set { path = value; } }
            public string DisplayName { get { return displayName; } set { displayName = value; } }
            public string Template { get { return template; } set { template = value; } }
            public int TemplateId { get { return templateId; } set { templateId = value; } }
            public int TemplateColor { get { return templateColor; } set { templateColor = value; } }
            public string Extension { get { return extension; } set { extension = value; } }
            public int ClassificationLevel { get { return classificationLevel; } set { classificationLevel = value; } }
            public string VolumeName { get { return volumeName; } set { volumeName = value; } }
            public OPColumnValue[] Columns { get { return colValues; } set { colValues = value; } }
            public OPEntryFlags Flags { get { return flags; } set { flags = value; } }
        }

        /// <summary>
        /// Structure that represents an volume
        /// </summary>
        public class OPVolume
        {


            /// <summary>
            /// Lists only physical volumes and keeps only those on which the current user has the
            /// import right. The list capacity is preset to the full volume count, so it may have
            /// spare capacity after filtering.
            /// </summary>
            public static List<OPVolume> CreateVolumeCollection(LFDatabase db)
            {
                ILFCollection damnedCOMCollection = db.GetAllVolumesEx(Volume_Listing_Type.VL_TYPE_PHYSICAL_ONLY);

                List<OPVolume> volumes = new List<OPVolume>(damnedCOMCollection.Count);

                foreach (LFVolume volume in damnedCOMCollection)
                {
                    ILFEffectiveRights rights = volume.EffectiveRights;
                    if (rights.get_HasRight(Access_Right.ACCESS_RIGHT_IMPORT))
                    {
                        volumes.Add(CreateVolume(volume));
                    }
                }

                return volumes;
            }

            /// <summary>
            /// A null volume gives an empty OPVolume with Id 0, a null Name and SourceLogicId -1
            /// instead of throwing.
            /// </summary>
            public static OPVolume CreateVolume(LFVolume volume)
            {
                OPVolume newVol = new OPVolume();
                if (volume != null)
                {
                    newVol.Id = volume.ID;
                    newVol.Name = volume.Name;
                    // Volumes with no source logical volume keep SourceLogicId at -1.
                    if (volume.SourceLogicalVolume != null)
                    {
                        newVol.SourceLogicId = volume.SourceLogicalVolume.ID;
                    }
                }
                return newVol;
            }

            public string Name { get; set; }
            public int Id { get; set; }
            /// <summary>
            /// -1 marks a volume with no source logical volume; CreateVolume replaces it only when
            /// one exists.
            /// </summary>
            private int sourceLogicalId = -1;
            public int SourceLogicId { get { return sourceLogicalId; } set { sourceLogicalId = value; } }

            /// <summary>
            /// The constructors are private, so instances are created only through the static
            /// factory methods.
            /// </summary>
            private OPVolume()
            {
            }

            private OPVolume(int id, string name)
            {
                this.Id = id;
                this.Name = name;
            }
        }

        ///
        /// Structure that represents an audit reason which users
        /// could pick from during certain operations - at the moment export only.
        ///

        public class OPAuditReason
        {
            private string comment = string.Empty;
            private string reasonText = string.Empty;

            #region public properties

            /// <summary>
            /// A unique ID for this audit reason.
            /// </summary>
            public int Id
            {
                get;
                set;
            }

            /// <summary>
            /// A comment on this audit reason. This is typically just left blank.
            /// </summary>
            public string Comment
            {
                get { return comment; }
                set { comment = value; }
            }

            /// <summary>
            /// The actual text of the reason to be logged. 
            /// </summary>
            public string ReasonText
            {
                get { return reasonText; }
                set { reasonText = value; }
            }

            #endregion public properties

            #region public static methods

            /// <summary>
            /// Returns the audit reasons the connection offers for the export event, converted one
            /// by one in the collection's order. An empty collection gives an empty list.
            /// </summary>
            public static List<OPAuditReason> CreateExportReasons(Repository repo)
            {
                ILFCollection reasons = repo.Conn.GetAvailableAuditReasons(Audit_Event.G2_AUDIT_EVENT_EXPORT);
                List<OPAuditReason> resultList = new List<OPAuditReason>();

                foreach (LFAuditReason reason in reasons)
                {
                    resultList.Add(CreateAuditReason(reason));
                }

                return resultList;
            }

            /// <summary>
            /// Creates an instance of AuditReason based on a COM structure.
            /// </summary>

            public static OPAuditReason CreateAuditReason(LFAuditReason reason)
            {
               // Comment is always set to an empty string here; only the ID and reason text are
               // copied from the COM object.
               return new OPAuditReason 
                {
                    Id = reason.ID, 
                    ReasonText = reason.ReasonText,
                    Comment = "" 
                };
            }

            #endregion
        }

        ///
        /// Structure that represents an classification level which users
        /// could pick from during certain operations - at the moment export only.
        ///

        public class OPClassificationLevel
        {
            /// <summary>
            /// Returns every classification level the database lists, with no rights filtering, in
            /// the collection's order.
            /// </summary>
            public static List<OPClassificationLevel> CreateClassificationCollection(LFDatabase db)
            {
                ILFCollection levels = db.GetAllClassificationLevels();

                List<OPClassificationLevel> resultList = new List<OPClassificationLevel>();

                foreach (LFClassificationLevel level in levels)
                {
                    resultList.Add(CreateClassification(level));
                }

                return resultList;
            }

            /// <summary>
            /// A null level gives an instance with Level 0 and a null Name instead of throwing.
            /// </summary>
            public static OPClassificationLevel CreateClassification(LFClassificationLevel level)
            {
                if (level == null)
                {
                    return new OPClassificationLevel();
                }
                return new OPClassificationLevel(level.LevelNumber, level.Name);
            }

            #region public properties

            public string Name { get; set; }

            public int Level { get; set; }

            #endregion

            #region initializers

            /// <summary>
            /// Instances are created only through the static factory methods, since both
            /// constructors are private.
            /// </summary>
            private OPClassificationLevel()
            {
            }

            private OPClassificationLevel(int level, string name)
            {
                this.Level = level;
                this.Name = name;
            }

            #endregion
        }

        /// <summary>
        /// Holds an electronic file's bytes, its extension and text data. Defaults are empty
        /// strings, an empty byte array and HasText true, so a new instance reports text present
        /// until HasText is set to false.
        /// </summary>
        public class OPElectFile
        {
            private string textData = string.Empty;
            private string efileExt = string.Empty;
            private byte[] efileData = new byte[0];
            private bool hasText = true;

            public string TextData { get { return textData; } set { textData = value; } }

            public string ElectFileExt { get { return efileExt; } set { efileExt = value; } }

            public byte[] ElectFileData { get { return efileData; } set { efileData = value; } }

            public bool HasText { get { return hasText; } set { hasText = value; } }
        }

        #endregion data structures

        public static partial class OfficeIntegrationManager
        {
            /// <summary>
            /// Session keys under which the document cache and the form logic rule cache live;
            /// every method below reads and writes the session through these keys only.
            /// </summary>
            private const string DocumentCacheKey = "DEFAULT_OFFICEPLUGIN_DOCUMENT";
            private const string FormLogicRuleCacheKey = "DEFAUL_OFFICEPLUGIN_FORMLOGICRULE";

            /// <summary>
            /// Gets the session's rule cache, creating one if absent or of another type, asks it
            /// for the template's rule and writes the cache back, so a newly created cache is
            /// reused by later calls in the same session. It needs a current HTTP request with
            /// session state.
            /// </summary>
            public static OfficeIntegrationTemplateFormLogicRule GetTemplateFormLogicRule(LFTemplate template)
            {
                OfficeIntegrationFormLogicRuleCache cache = HttpContext.Current.Session[FormLogicRuleCacheKey] as OfficeIntegrationFormLogicRuleCache;

                if(cache == null)
                {
                    cache = new OfficeIntegrationFormLogicRuleCache();
                }

                OfficeIntegrationTemplateFormLogicRule result = cache.GetTemplateFormLogicRule(template);

                HttpContext.Current.Session[FormLogicRuleCacheKey] = cache;

                return result;
            }

            /// <summary>
            /// Uses the current request's session; the overload below serves callers that already
            /// hold a session object.
            /// </summary>
            public static void ClearCachedFormLogicRule()
            {
                ClearCachedFormLogicRule(HttpContext.Current.Session);
            }

            /// <summary>
            /// Empties the cache if one exists, then sets the session entry to null, so the next
            /// GetTemplateFormLogicRule call starts a new cache. With no cache present only the
            /// null assignment runs.
            /// </summary>
            public static void ClearCachedFormLogicRule(System.Web.SessionState.HttpSessionState session)
            {
                OfficeIntegrationFormLogicRuleCache cache = session[FormLogicRuleCacheKey] as OfficeIntegrationFormLogicRuleCache;

                if(cache != null)
                {
                    cache.Clear();
                }

                session[FormLogicRuleCacheKey] = null;
            }

            /// <summary>
            /// Same get-or-create pattern as the rule cache: the document is added to the session's
            /// document cache, which is then stored back under its key.
            /// </summary>
            public static void CacheDocument(LFDatabase database, LFDocument document)
            {
                OfficeIntegrationDocumentCache cache = HttpContext.Current.Session[DocumentCacheKey] as OfficeIntegrationDocumentCache;
                
                if (cache == null)
                {
                    cache = new OfficeIntegrationDocumentCache();
                }

                cache.AddDocument(database, document);

                HttpContext.Current.Session[DocumentCacheKey] = cache;
            }
        }
    }
}
