using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>What a listing column shows.</summary>
    public enum ColType
    {
        /// <summary>A column of the repository (name, pages, dates...).</summary>
        SystemColumn,
        /// <summary>A template field.</summary>
        Field,
        /// <summary>A column of the recycle bin.</summary>
        RecycleBinColumn
    }
}

namespace Obnevio.WebAccess.Common.UserSettings
{
    /// <summary>
    /// A listing column. Its encoding (the browser's name for it) is the code of a repository
    /// column (e.g. "M" for the modification date), "F:" and a field name, or "R:" and a recycle
    /// bin column number.
    /// </summary>
    public class Column
    {
        /// <summary>
        /// Codes match case-insensitively. A repository column with no code here is encoded by its
        /// enum number, and a saved number still parses after a code is added for it.
        /// </summary>
        static readonly Dictionary<string, Column_Type> s_codes = new Dictionary<string, Column_Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "N", Column_Type.Name }, { "ID", Column_Type.ID }, { "P", Column_Type.FullPath }, { "FP", Column_Type.COLUMN_TYPE_FOLDER_PATH },
            { "T", Column_Type.COLTYPE_ENTRY_TYPE }, { "PC", Column_Type.COLTYPE_ENTRY_PAGECOUNT }, { "TN", Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME },
            { "CR", Column_Type.COL_ENTRY_CREATOR }, { "O", Column_Type.COL_ENTRY_OWNER }, { "C", Column_Type.COLTYPE_ENTRY_ECREATION_TIME },
            { "M", Column_Type.COLTYPE_ENTRY_MODIFICATION_TIME }, { "E", Column_Type.COLTYPE_ENTRY_EXTENSION }, { "ES", Column_Type.COLTYPE_ENTRY_ELEC_SIZE },
            { "V", Column_Type.COLTYPE_ENTRY_DB_VOLUME_NAME }, { "CO", Column_Type.COLTYPE_ENTRY_CHECKED_OUT_BY }, { "VC", Column_Type.COL_IS_VC },
            { "L", Column_Type.CT_PLLOCKOWNER }, { "CM", Column_Type.COL_COMMENT }, { "CL", Column_Type.COLTYPE_ENTRY_CLASS_LEVEL },
            { "H", Column_Type.ctHITS }, { "R", Column_Type.ctRANK }, { "XR", Column_Type.szT_HasContentHits }, { "U", Column_Type.ctSCORE }
        };

        public Column(Column_Type systemType, int width)
        {
            Type = ColType.SystemColumn;
            SystemType = systemType;
            Width = width;
        }

        public Column(string fieldName, int width)
        {
            Type = ColType.Field;
            FieldName = fieldName;
            Width = width;
        }

        public Column(Recycle_Bin_Column recycleBinType, int width)
        {
            Type = ColType.RecycleBinColumn;
            RecycleBinType = recycleBinType;
            Width = width;
        }

        public ColType Type { get; private set; }
        public Column_Type SystemType { get; private set; }
        public string FieldName { get; private set; }
        public Recycle_Bin_Column RecycleBinType { get; private set; }
        public int Width { get; set; }

        internal static string CodeOf(Column_Type type)
        {
            foreach (KeyValuePair<string, Column_Type> code in s_codes)
            {
                if (code.Value == type)
                {
                    return code.Key;
                }
            }
            // A type with no code is written as its number, e.g. a value of 42 gives "42".
            // TryParseCode reads it back.
            return ((int)type).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The repository column of a code (or of its number).</summary>
        internal static bool TryParseCode(string code, out Column_Type type)
        {
            int number;
            // code must not be null, because the dictionary lookup throws on null. Callers check
            // for empty first.
            if (s_codes.TryGetValue(code, out type))
            {
                return true;
            }
            // Any integer is taken, whether or not Column_Type defines it.
            if (int.TryParse(code, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                type = (Column_Type)number;
                return true;
            }
            return false;
        }

        public string GetColEncoding()
        {
            switch (Type)
            {
                case ColType.Field: return "F:" + FieldName;
                case ColType.RecycleBinColumn: return "R:" + (int)RecycleBinType;
                default: return CodeOf(SystemType);
            }
        }

        /// <summary>A column from its encoding; null when the encoding names no column.</summary>
        internal static Column Parse(string encoding)
        {
            if (string.IsNullOrEmpty(encoding))
            {
                return null;
            }
            // The prefixes are case-sensitive and tested before the codes. So "F:Amount" is the
            // field Amount, while "f:Amount" is looked up as a code and gives null. "F:" alone
            // gives a field with an empty name.
            if (encoding.StartsWith("F:", StringComparison.Ordinal))
            {
                // Encodings carry no width; parsed columns start at width 0.
                return new Column(encoding.Substring(2), 0);
            }
            if (encoding.StartsWith("R:", StringComparison.Ordinal))
            {
                return new Column((Recycle_Bin_Column)int.Parse(encoding.Substring(2), CultureInfo.InvariantCulture), 0);
            }
            Column_Type type;
            return TryParseCode(encoding, out type) ? new Column(type, 0) : null;
        }

        /// <summary>The title of the column in the listing.</summary>
        internal string Title
        {
            get
            {
                switch (Type)
                {
                    // A field's title is its own name and is not localized.
                    case ColType.Field: return FieldName;
                    case ColType.RecycleBinColumn: return StringTable.Localize(RecycleBinType);
                    default: return StringTable.Localize(SystemType);
                }
            }
        }
    }

    /// <summary>A column a listing is sorted by, and the direction.</summary>
    public class SortColumn
    {
        public SortColumn(Column_Type systemType, bool ascending)
        {
            Column = new Column(systemType, 0);
            SortAscending = ascending;
        }

        public SortColumn(string fieldName, bool ascending)
        {
            Column = new Column(fieldName, 0);
            SortAscending = ascending;
        }

        SortColumn(Column column, bool ascending)
        {
            Column = column;
            SortAscending = ascending;
        }

        internal Column Column { get; private set; }
        public bool SortAscending { get; private set; }
        public ColType Type { get { return Column.Type; } }
        public Column_Type SystemType { get { return Column.SystemType; } }
        public string FieldName { get { return Column.FieldName; } }

        public string GetColEncoding()
        {
            return Column.GetColEncoding();
        }

        /// <summary>
        /// A sort column from a column encoding, a repository column name (e.g. "name") or its
        /// title; with <paramref name="fieldsAllowed"/> false an unknown name is not taken as a field.
        /// </summary>
        public static bool TryParseNameString(string name, bool ascending, bool fieldsAllowed, out SortColumn sortColumn)
        {
            sortColumn = null;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            // This order settles ambiguous names. An encoding wins over an enum member name, which
            // wins over a localized title, and a field comes last. So a field named "M" sorts by
            // modification date.
            Column column = Column.Parse(name);
            Column_Type type;
            if (column == null && Enum.TryParse(name, true, out type))
            {
                column = new Column(type, 0);
            }
            if (column == null)
            {
                foreach (Column_Type candidate in Enum.GetValues(typeof(Column_Type)))
                {
                    // Titles are compared in the current culture, so the same name can match in
                    // one UI language and not in another.
                    if (string.Equals(StringTable.Localize(candidate), name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        column = new Column(candidate, 0);
                        break;
                    }
                }
            }
            if (column == null && fieldsAllowed)
            {
                column = new Column(name, 0);
            }
            if (column == null)
            {
                return false;
            }
            sortColumn = new SortColumn(column, ascending);
            return true;
        }
    }

    /// <summary>The columns of folder listings: the user's layout (one for all folders, or the folder's own).</summary>
    public class DisplayColumnListing
    {
        internal static readonly Column_Type[] DefaultColumns =
        {
            Column_Type.Name, Column_Type.COLTYPE_ENTRY_PAGECOUNT, Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME, Column_Type.COLTYPE_ENTRY_MODIFICATION_TIME
        };

        readonly int m_folderId;

        public DisplayColumnListing()
            : this(0)
        {
        }

        protected DisplayColumnListing(int folderId)
        {
            m_folderId = folderId;
        }

        public List<Column> GetColumnListing(UserSettings settings, WebAccessSession session)
        {
            // Folder ID 0 means the all-folders layout. A positive ID must name a folder, or the
            // cast throws.
            LFFolder folder = m_folderId > 0 ? (LFFolder)session.ConnectionManager.GetRepositoryByName(settings.RepositoryName).GetEntryByID(m_folderId) : null;
            return Columns(session, settings, folder);
        }

        /// <summary>The columns of the folder's listing.</summary>
        public List<Column> GetFolderColumnListing(UserSettings settings, LFFolder folder)
        {
            return Columns(WebAccessSession.GetSessionObject(), settings, folder);
        }

        static List<Column> Columns(WebAccessSession session, UserSettings settings, LFFolder folder)
        {
            // A folder's own layout is used only when the user's UniqueFolderColumns setting is
            // yes, true or one; otherwise every folder shares one layout.
            XmlLayout layout = folder != null && StringUtil.IsYesTrueOrOne(settings["[SETTINGS]UniqueFolderColumns"])
                ? session.ColumnDisplay.GetEffectiveLayoutByLFFolder(folder) : session.ColumnDisplay.GetAllFolders();
            // Layout columns that ToColumn can't map are dropped. If none are left the defaults
            // apply, so a listing always has columns.
            List<Column> columns = layout.Columns.Select(c => c.ToColumn()).Where(c => c != null).ToList();
            return columns.Count > 0 ? columns : DefaultColumns.Select(c => new Column(c, 0)).ToList();
        }
    }

    /// <summary>The columns of one folder's listing.</summary>
    public class FolderDisplayColumnListing : DisplayColumnListing
    {
        public FolderDisplayColumnListing(int folderId)
            : base(folderId)
        {
        }
    }

    /// <summary>The columns of search result listings.</summary>
    public class SearchColumnListing
    {
        public List<Column> GetColumnListing(UserSettings settings, WebAccessSession session)
        {
            List<Column> columns = session.ColumnDisplay.GetSearch().Columns.Select(c => c.ToColumn()).Where(c => c != null).ToList();
            return columns.Count > 0 ? columns : new List<Column>
            {
                new Column(Column_Type.Name, 0), new Column(Column_Type.COLUMN_TYPE_FOLDER_PATH, 0), new Column(Column_Type.COLTYPE_ENTRY_MODIFICATION_TIME, 0)
            };
        }
    }

    /// <summary>The columns of the recycle bin listing ("[SETTINGS]RecycleBinColumns": recycle bin column numbers).</summary>
    public class RecycleBinColumnListing
    {
        public List<Column> GetColumnListing(UserSettings settings, WebAccessSession session)
        {
            string saved = settings["[SETTINGS]RecycleBinColumns"];
            IEnumerable<Recycle_Bin_Column> columns = string.IsNullOrEmpty(saved)
                ? new[] { Recycle_Bin_Column.RCBCOL_ENTRY_NAME, Recycle_Bin_Column.RCBCOL_ENTRY_PATH, Recycle_Bin_Column.RCBCOL_RECYCLE_TIME, Recycle_Bin_Column.RCBCOL_RECYCLE_USER }
                : saved.Split(',').Select(c => (Recycle_Bin_Column)int.Parse(c, CultureInfo.InvariantCulture));
            return columns.Select(c => new Column(c, 0)).ToList();
        }
    }

    /// <summary>What folder listings are sorted by.</summary>
    public class DisplayListingSortColumns
    {
        /// <summary>The folder's sort (from its layout), else by name.</summary>
        public List<SortColumn> GetFolderListingSortColumns(UserSettings settings, WebAccessSession session, LFFolder folder)
        {
            XmlLayout layout = folder != null && StringUtil.IsYesTrueOrOne(settings["[SETTINGS]UniqueFolderColumns"])
                ? session.ColumnDisplay.GetEffectiveLayoutByLFFolder(folder) : session.ColumnDisplay.GetAllFolders();
            return SortOf(layout, Column_Type.Name, true);
        }

        internal static List<SortColumn> SortOf(XmlLayout layout, Column_Type defaultColumn, bool defaultAscending)
        {
            List<SortColumn> sort = new List<SortColumn>();
            // Only columns with a positive SortPriority sort, lowest first (1 before 2). OrderBy
            // is stable, so equal priorities keep their layout order.
            foreach (XmlSingleColumnInfo column in layout.Columns.Where(c => c.SortPriority > 0).OrderBy(c => c.SortPriority))
            {
                SortColumn sortColumn;
                // Fields are allowed here. An encoding that still can't be parsed is skipped
                // instead of failing the sort.
                if (SortColumn.TryParseNameString(column.Encoding, column.SortAscending, true, out sortColumn))
                {
                    sort.Add(sortColumn);
                }
            }
            // With no usable sort column the default is used, so the list is never empty.
            if (sort.Count == 0)
            {
                sort.Add(new SortColumn(defaultColumn, defaultAscending));
            }
            return sort;
        }
    }

    /// <summary>What search result listings are sorted by (best score first when not set).</summary>
    public class SearchListingSortColumns
    {
        public List<SortColumn> GetListingSortColumns(UserSettings settings, WebAccessSession session)
        {
            // Without a set sort, search results sort by score, best first.
            return DisplayListingSortColumns.SortOf(session.ColumnDisplay.GetSearch(), Column_Type.ctSCORE, false);
        }
    }
}
