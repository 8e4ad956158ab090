// Stands in for LFSO91Lib's listings and searches: folder and single-entry listings by column type,
// LFSearch (the repository search syntax: {LF:name="..", Type=".."}, {[]:[field]=".."},
// {LF:modified>=".."}, {LF:tags=".."}, {LF:ext=".."}, {LF:templateid=n}, {LF:id=n},
// {LF:LOOKIN="folder path", SUBFOLDERS=0|1}, annotation
// text, quoted full-text words, combined with & | - and parentheses), context hits, and LFQuery
// (a small LFQL: SELECT [DISTINCT] cols FROM lf.entry|lf.pset|lf.pset_props|lf.prop_def
// [WHERE ...] [ORDER BY col [DESC]]).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LFSO91Lib
{
    /// <summary>Reads one column of one entry, as every listing does.</summary>
    internal static class Columns
    {
        public static object Datum(LFDatabase db, SNode n, Column_Type c, int row)
        {
            var r = db.R;
            STemplate t; r.Templates.TryGetValue(n.TemplateId, out t);
            var target = n.Type == Entry_Type.Shortcut ? r.Node(n.TargetId) : null;
            bool elect = n.Elect != null && n.Elect.Data != null;
            switch (c)
            {
                case Column_Type.Name: return n.Id == 1 ? r.Name : n.Name;
                case Column_Type.COL_DISPLAY_NAME: return n.Id == 1 ? r.Name : n.Name;
                case Column_Type.ID: return n.Id;
                case Column_Type.FullPath: return r.PathOf(n);
                case Column_Type.COLUMN_TYPE_FOLDER_PATH: return r.PathOf(r.Node(n.ParentId));
                case Column_Type.COLTYPE_ENTRY_TYPE: return n.Series ? Entry_Type.Series : n.Type;
                case Column_Type.COLTYPE_ENTRY_PARENT_ID: return n.ParentId;
                case Column_Type.COLTYPE_ENTRY_PAGECOUNT: return n.Type == Entry_Type.Document ? (object)n.Pages.Count : DBNull.Value;
                case Column_Type.COLTYPE_ENTRY_TEMPLATE_NAME: return t == null ? (object)DBNull.Value : t.Name;
                case Column_Type.COLTYPE_ENTRY_TEMPLATE_ID: return t == null ? 0 : t.Id;
                case Column_Type.COLTYPE_ENTRY_TEMPLATE_COLOR: return t == null ? (object)DBNull.Value : t.Color;
                case Column_Type.COL_ENTRY_CREATOR: return Name(r, n.CreatorId);
                case Column_Type.COL_ENTRY_OWNER: return Name(r, n.OwnerId);
                case Column_Type.COLTYPE_ENTRY_ECREATION_TIME: return n.Created;
                case Column_Type.COLTYPE_ENTRY_MODIFICATION_TIME: return n.Changed;
                case Column_Type.COLTYPE_ENTRY_ELEC_EXISTS: return elect ? 1 : 0;
                case Column_Type.COLTYPE_ENTRY_EXTENSION: return elect ? n.Elect.Extension : (object)DBNull.Value;
                case Column_Type.COLTYPE_ENTRY_ELEC_SIZE: return elect ? (object)(long)n.Elect.Data.Length : DBNull.Value;
                case Column_Type.COL_TYPE_NUMERIC_WITH_UNITS: return elect ? (object)(long)n.Elect.Data.Length : DBNull.Value;
                case Column_Type.MIME_TYPE: return elect ? n.Elect.MimeType : (object)DBNull.Value;
                case Column_Type.COLTYPE_ENTRY_FLAGS: return (elect ? (int)Entry_Flag.EF_ED : 0) | (n.RecordFolder ? (int)Entry_Flag.EF_RECORD_FOLDER : 0) | (n.Type == Entry_Type.Folder ? (int)Entry_Flag.EF_FOLDER : 0) | n.Flags;
                case Column_Type.ENTRY_Locator_Flags: return (db.Rights(n) & (int)Access_Right.Browse) != 0 ? 1 : 0;
                case Column_Type.COLTYPE_ENTRY_DB_VOLUME_NAME: SVolume v; return r.Volumes.TryGetValue(n.VolumeId, out v) ? v.Name : (object)DBNull.Value;
                case Column_Type.COLTYPE_ENTRY_VOLUME_ID: return n.VolumeId;
                case Column_Type.COLTYPE_ENTRY_CHECKED_OUT_BY: return n.CheckedOutBy == 0 ? (object)DBNull.Value : Name(r, n.CheckedOutBy);
                case Column_Type.COLTYPE_ENTRY_IS_CHECKED_OUT: return n.CheckedOutBy != 0 ? 1 : 0;
                case Column_Type.COL_IS_VC: return n.VersionControlled ? 1 : 0;
                case Column_Type.CT_ISLOCKED: return n.LockOwner != 0 || n.PLockOwner != 0 ? Name(r, n.LockOwner != 0 ? n.LockOwner : n.PLockOwner) : DBNull.Value;
                case Column_Type.CT_LOCK: return n.PLockOwner == 0 ? (object)DBNull.Value : r.Trustees[n.PLockOwner].Sid;
                case Column_Type.CT_ELECTPATH: return elect ? r.PathOf(n) + "." + n.Elect.Extension : (object)DBNull.Value;
                case Column_Type.CT_PLLOCKOWNER: return n.PLockOwner == 0 ? (object)DBNull.Value : Name(r, n.PLockOwner);
                case Column_Type.ENTRY_Shortcut_Target_ID: return target == null ? (object)DBNull.Value : target.Id;
                case Column_Type.COLTYPE_ENTRY_TYPE_TARGET: return target == null ? (object)DBNull.Value : target.Type;
                case Column_Type.COLTYPE_ENTRY_CLASS_LEVEL: return n.ClassLevel;
                case Column_Type.COL_COMMENT: return n.Comment;
                case Column_Type.LFCT_ENTRY_EFFECTIVE_RIGHTS: return new LFEffectiveRights(db.Rights(n));
                case Column_Type.VERSION_NUMBER: return n.Versions.Count;
                case Column_Type.Column_HasEmbeddedImage: return n.Pages.Any(p => p.Image != null) ? 1 : 0;
                case Column_Type.AssociatedImageCount: return n.Pages.Count(p => p.Image != null);
                case Column_Type.ROW_NUMBER: return row;
                case Column_Type.COL_ENTRY_UUID: return n.Guid.ToString("B").ToUpperInvariant();
                case Column_Type.COL_TYPE_STRING: return n.Type == Entry_Type.Document && elect && n.Pages.Count == 0 ? "Electronic Document" : n.Type.ToString();
                case Column_Type.COLTYPE_ENTRY_FIELD_COUNT: return n.Fields.Count;
                case Column_Type.COLTYPE_ENTRY_SIZE: return (long)(elect ? n.Elect.Data.Length : 0) + n.Pages.Sum(p => (long)(p.Image == null ? 0 : p.Image.Length) + p.Text.Length);
                case Column_Type.COLUMN_TYPE_SHORTCUT_PATH: return target == null ? (object)DBNull.Value : r.PathOf(target);
                case Column_Type.ENTRY_Shortcut_Target_Repo: return target == null ? (object)DBNull.Value : r.Name;
                case Column_Type.COL_TYPE: return n.Type;
                case Column_Type.COLUMN_TYPE_DISPACTION: var rs = n.Record == null ? null : r.Retention.FirstOrDefault(x => x.Id == n.Record.RetentionId); return rs == null ? (object)DBNull.Value : (Disposition_Action)rs.Kind;
                case Column_Type.COLUMN_TYPE_DISPTYPE: return n.Record == null || n.Record.CutoffId == 0 ? (object)DBNull.Value : Disposition_Type.DISPOSITION_TIME;
            }
            return DBNull.Value;
        }
        static object Name(SRepo r, int id) { STrustee t; return r.Trustees.TryGetValue(id, out t) ? t.Name : (object)DBNull.Value; }
        public static string AsString(object v)
        {
            if (v == null || v is DBNull) return "";
            if (v is DateTime) return ((DateTime)v).ToString(CultureInfo.CurrentCulture);
            return Convert.ToString(v, CultureInfo.CurrentCulture);
        }
        public static object FieldDatum(SRepo r, SNode n, string field)
        {
            var f = r.Fields.Values.FirstOrDefault(x => string.Equals(x.Name, field, StringComparison.OrdinalIgnoreCase));
            object v; return f != null && n.Fields.TryGetValue(f.Id, out v) ? v : DBNull.Value;
        }
    }

    public class ILFSingleListingParams : ILFObject
    {
        internal List<Column_Type> Cols = new List<Column_Type>(); internal List<string> FieldCols = new List<string>();
        public void AddStandardColumn(Column_Type c) { Cols.Add(c); }
        public void AddTemplateFieldColumn(string name) { FieldCols.Add(name); }
    }
    public class LFSingleListingParams : ILFSingleListingParams { }
    public class LFSingleListingParamsClass : LFSingleListingParams { }

    /// <summary>Rows of entries read by column type; rows are one-based.</summary>
    public class ILFObjectListing : ILFObject
    {
        internal List<SNode> Rows = new List<SNode>();
        public int RowCount { get { return Rows.Count; } }
        public virtual object get_DatumByColType(int row, Column_Type c) { return Columns.Datum(Db, Rows[row - 1], c, row); }
        public string get_DatumByColTypeAsString(int row, Column_Type c) { return Columns.AsString(get_DatumByColType(row, c)); }
        public object get_DatumByTemplateField(int row, string field) { return Columns.FieldDatum(Db.R, Rows[row - 1], field); }
        public string get_DatumByTemplateFieldAsString(int row, string field) { return ILFFieldData.AsString(get_DatumByTemplateField(row, field) is DBNull ? null : get_DatumByTemplateField(row, field)); }
        public int get_EntryID(int row) { return Rows[row - 1].Id; }
    }
    public class LFSingleEntryListing : ILFObjectListing
    {
        internal LFSingleEntryListing(LFDatabase db, SNode n, ILFSingleListingParams p) { Db = db; Rows.Add(n); }
        /// <summary>
        /// The dataset argument is ignored in this stub, and the value always comes from the single
        /// row of the listing.
        /// </summary>
        public object get_DatumByColType(LFDataset_EnumName set, Column_Type c) { return get_DatumByColType(1, c); }
        public LFSingleEntryListing() { }
    }

    public class ILFEntryListingParams : ILFObject
    {
        internal List<Column_Type> Cols = new List<Column_Type>(); internal List<KeyValuePair<Column_Type, Sort_Direction>> Sort = new List<KeyValuePair<Column_Type, Sort_Direction>>();
        public void AddStandardColumn(Column_Type c) { Cols.Add(c); }
        /// <summary>
        /// The name is ignored here, so entry listings get no template field columns; in LFSO91Lib
        /// this adds a column for that field to the listing.
        /// </summary>
        public void AddTemplateFieldColumn(string name) { }
        public void AddColumnTypeToSortBy(Column_Type c, Sort_Direction d) { Sort.Add(new KeyValuePair<Column_Type, Sort_Direction>(c, d)); }
        public bool IncludeShortcuts { get; set; } = true;
        public Entry_Filter TocTypeFilter { get; set; }
    }
    public class LFEntryListingParams : ILFEntryListingParams { }
    public class LFEntryListingParamsClass : LFEntryListingParams { }

    public class LFEntryListing : ILFObjectListing
    {
        internal LFEntryListing(ILFFolder folder, ILFEntryListingParams p)
        {
            Db = folder.Db;
            IEnumerable<SNode> rows = Db.R.Children(folder.N.Id).Where(c => (Db.Rights(c) & (int)Access_Right.Browse) != 0);
            if (p != null && !p.IncludeShortcuts) rows = rows.Where(c => c.Type != Entry_Type.Shortcut);
            // Folders first, then by the requested sort columns (name by default).
            var ordered = rows.OrderBy(c => c.Type == Entry_Type.Folder ? 0 : 1);
            foreach (var s in p == null || p.Sort.Count == 0 ? new[] { new KeyValuePair<Column_Type, Sort_Direction>(Column_Type.Name, Sort_Direction.SortAscending) } : p.Sort.ToArray())
            {
                var col = s.Key;
                Func<SNode, object> key = c => { var v = Columns.Datum(Db, c, col, 0); return v is string ? ((string)v).ToLowerInvariant() : v is DBNull ? null : v; };
                ordered = s.Value == Sort_Direction.SD_DESCENDING ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default);
            }
            Rows = ordered.ToList();
        }
        public int GetRowNumberForName(string name, int start)
        {
            for (int i = Math.Max(1, start); i <= Rows.Count; i++) if (string.Compare(Rows[i - 1].Name, name, StringComparison.OrdinalIgnoreCase) >= 0) return i;
            return Rows.Count;
        }
    }

    public class LFSearchListingParams : ILFEntryListingParams { public bool Refresh { get; set; } }
    public class LFSearchListingParamsClass : LFSearchListingParams { }

    public class LFSearchResultListing : ILFObjectListing
    {
        public LFSearch Search { get; internal set; }
        public int get_HitCount(int row) { return Search.Hits(Rows[row - 1]).Count; }
        public override object get_DatumByColType(int row, Column_Type c) { return c == Column_Type.ctHITS ? get_HitCount(row) : base.get_DatumByColType(row, c); }
    }

    public class ILFContextHit : ILFObject
    {
        public Hit_Type HitType { get; internal set; }
        public int PageNumber { get; internal set; }
        public int OffsetOfOutputLineWithinPage { get; internal set; }
        public int OffsetOfFirstHighlightWithinLine { get; internal set; }
        public int LengthOfFirstHighlight { get; internal set; }
        public int OffsetOfSecondHighlightWithinLine { get; internal set; }
        public int LengthOfSecondHighlight { get; internal set; }
        public string OutputLine { get; internal set; } = "";
    }
    public class LFContextHit : ILFContextHit { }

    public class ILFContextHitListing : ILFObject
    {
        internal List<LFContextHit> Hits = new List<LFContextHit>();
        public int RowCount { get { return Hits.Count; } }
        /// <summary>
        /// This stub does nothing here because every hit is already in memory; in LFSO91Lib it
        /// fetches the given range of rows ahead of time.
        /// </summary>
        public void PreloadData(int firstRow, int count) { }
        public LFContextHit get_ContextHit(int row) { return Hits[row - 1]; }
    }
    public class LFContextHitListing : ILFContextHitListing { }

    public class LFWordFound : ILFObject { public int Offset { get; internal set; } public int Len { get; internal set; } }
    public class LFSearchHit : ILFObject
    {
        internal LFSearch Search; internal SNode N;
        public ILFCollection GetWordsFound(object page)
        {
            var p = ((ILFPage)page).P;
            return new LFCollection(Search.WordHits(p.Text).Select(h => new LFWordFound { Offset = h.Key, Len = h.Value }));
        }
    }

    public class ILFSearch : ILFObject
    {
        internal List<SNode> Found; internal List<string> Words = new List<string>();
        public string Command { get; set; } = "";
        public string ComparisonCollation { get; set; }
        public string DateFormat { get; set; }
        /// <summary>
        /// Fuzzy, FuzzyLetterNum, FuzzyPercent, EnableStemming, ComparisonCollation and DateFormat
        /// are only stored in this stub and never change how a search matches; in LFSO91Lib they
        /// change which words and dates match.
        /// </summary>
        public Fuzzy_Type Fuzzy { get; set; }
        public int FuzzyLetterNum { get; set; }
        public int FuzzyPercent { get; set; }
        public bool IncludeShortcut { get; set; }
        public bool EnableStemming { get; set; }
        public Search_Status SearchStatus { get; internal set; }
        /// <summary>
        /// This stub does not poll for progress, so once BeginSearch has run the status is always
        /// COMPLETED; in LFSO91Lib this asks the server how far the search has got.
        /// </summary>
        public Search_Status UpdateSearchStatus() { return SearchStatus; }

        /// <summary>Runs the search at once (the wait flag changes nothing); a syntax error raises INVALID_PARAMETER.</summary>
        public void BeginSearch(bool wait)
        {
            Words.Clear(); var q = new SearchParser(Db, Command, this);
            var pred = q.Parse();
            Found = Db.R.AllNodes().Where(n => n.Id != 1 && (Db.Rights(n) & (int)Access_Right.Browse) != 0 && (IncludeShortcut || n.Type != Entry_Type.Shortcut) && pred(n))
                .OrderBy(n => n.Name, StringComparer.OrdinalIgnoreCase).ToList();
            SearchStatus = Search_Status.COMPLETED;
        }
        void Ran() { if (Found == null) throw Err.Make(LFError.INVALID_PARAMETER, "The search has not been run."); }
        public LFSearchResultListing GetSearchResultListing(ILFEntryListingParams p, int prefetch)
        {
            var sp = p as LFSearchListingParams; if (sp != null && sp.Refresh) BeginSearch(true);
            Ran(); var l = new LFSearchResultListing { Db = Db, Search = (LFSearch)this, Rows = Found.ToList() };
            if (p != null) foreach (var s in p.Sort)
                {
                    var col = s.Key; var rows = l.Rows.OrderBy(c => Columns.Datum(Db, c, col, 0) as IComparable, Comparer<IComparable>.Default).ToList();
                    if (s.Value == Sort_Direction.SD_DESCENDING) rows.Reverse(); l.Rows = rows;
                }
            return l;
        }
        public int TotalHits { get { Ran(); return Found.Sum(n => Hits(n).Count); } }
        public int TotalFullTextSearchHits { get { return TotalHits; } }
        internal List<LFContextHit> Hits(SNode n)
        {
            var list = new List<LFContextHit>();
            if (Words.Count == 0) return list;
            for (int i = 0; i < n.Pages.Count; i++)
            {
                var text = n.Pages[i].Text ?? "";
                foreach (var h in WordHits(text))
                {
                    int lineStart = text.LastIndexOf('\n', Math.Max(0, h.Key - 1)) + 1;
                    int lineEnd = text.IndexOf('\n', h.Key); if (lineEnd < 0) lineEnd = text.Length;
                    list.Add(new LFContextHit
                    {
                        HitType = Hit_Type.HIT, PageNumber = i + 1, OffsetOfOutputLineWithinPage = lineStart,
                        OffsetOfFirstHighlightWithinLine = h.Key - lineStart, LengthOfFirstHighlight = h.Value, OutputLine = text.Substring(lineStart, lineEnd - lineStart)
                    });
                }
            }
            return list;
        }
        internal IEnumerable<KeyValuePair<int, int>> WordHits(string text)
        {
            foreach (var w in Words)
                foreach (Match m in Regex.Matches(text ?? "", @"\b" + SearchParser.Wild(w) + @"\b", RegexOptions.IgnoreCase))
                    yield return new KeyValuePair<int, int>(m.Index, m.Length);
        }
        public LFContextHitListing GetContextHitListing(int entryId, int attributes)
        {
            Ran(); var n = Found.FirstOrDefault(x => x.Id == entryId) ?? Db.R.Node(entryId);
            return new LFContextHitListing { Db = Db, Hits = n == null ? new List<LFContextHit>() : Hits(n) };
        }
        public LFSearchHit GetSearchHit(object document) { return new LFSearchHit { Search = (LFSearch)this, N = ((ILFEntry)document).N }; }
    }
    public class LFSearch : ILFSearch { }
    public class LFSearchClass : LFSearch { }

    /// <summary>Parses the search syntax into a predicate over entries.</summary>
    internal class SearchParser
    {
        readonly string s; int i; readonly LFDatabase db; readonly ILFSearch search;
        public SearchParser(LFDatabase db, string command, ILFSearch search) { this.db = db; s = command ?? ""; this.search = search; }
        Exception Bad() { return Err.Make(LFError.INVALID_PARAMETER, "Invalid search syntax at position " + i + ": " + s); }
        void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
        bool Eat(char c) { Ws(); if (i < s.Length && s[i] == c) { i++; return true; } return false; }

        public Func<SNode, bool> Parse() { var p = Or(); Ws(); if (i < s.Length) throw Bad(); return p; }
        Func<SNode, bool> Or()
        {
            var a = And();
            while (Eat('|')) { var l = a; var r = And(); a = n => l(n) || r(n); }
            return a;
        }
        Func<SNode, bool> And()
        {
            var a = Unary();
            while (true)
            {
                Ws(); if (i >= s.Length || s[i] == '|' || s[i] == ')') return a;
                Eat('&'); var l = a; var r = Unary(); a = n => l(n) && r(n);
            }
        }
        Func<SNode, bool> Unary()
        {
            Ws();
            if (Eat('-')) { var x = Unary(); return n => !x(n); }
            if (Eat('(')) { var x = Or(); if (!Eat(')')) throw Bad(); return x; }
            if (i < s.Length && s[i] == '{') return Braces();
            if (i < s.Length && s[i] == '"') { var words = Quoted(); return FullText(words); }
            int st = i; while (i < s.Length && !char.IsWhiteSpace(s[i]) && "(){}|&\"".IndexOf(s[i]) < 0) i++;
            if (st == i) throw Bad();
            return FullText(s.Substring(st, i - st));
        }
        Func<SNode, bool> FullText(string words)
        {
            var list = Splitter.Words(words);
            search.Words.AddRange(list);
            return n => list.All(w => n.Pages.Any(p => Regex.IsMatch(p.Text ?? "", @"\b" + Wild(w) + @"\b", RegexOptions.IgnoreCase)) || Like(n.Elect != null && n.Elect.Data != null && n.Elect.MimeType.StartsWith("text") ? Encoding.UTF8.GetString(n.Elect.Data) : "", "*" + w + "*"));
        }
        string Quoted()
        {
            if (!Eat('"')) throw Bad();
            var sb = new StringBuilder();
            while (true)
            {
                if (i >= s.Length) throw Bad();
                if (s[i] == '"') { if (i + 1 < s.Length && s[i + 1] == '"') { sb.Append('"'); i += 2; continue; } i++; break; }
                sb.Append(s[i++]);
            }
            return sb.ToString();
        }
        string Bracketed() { if (!Eat('[')) throw Bad(); int st = i; while (i < s.Length && s[i] != ']') i++; if (i >= s.Length) throw Bad(); return s.Substring(st, i++ - st); }

        Func<SNode, bool> Braces()
        {
            Eat('{'); Ws();
            string template = null; bool lf = false, deep = true;
            if (s.Substring(i).StartsWith("LF:", StringComparison.OrdinalIgnoreCase)) { lf = true; i += 3; }
            else if (s[i] == '[') { template = Bracketed(); if (!Eat(':')) throw Bad(); }
            var conds = new List<Func<SNode, bool>>();
            do
            {
                Ws(); string key = s[i] == '[' ? "[" + Bracketed() + "]" : Ident();
                Ws(); string op = Op(); Ws();
                string value; if (i < s.Length && s[i] == '"') value = Quoted(); else { int st = i; while (i < s.Length && s[i] != ',' && s[i] != '}') i++; value = s.Substring(st, i - st).Trim(); }
                if (lf && key.Equals("subfolders", StringComparison.OrdinalIgnoreCase)) deep = value != "0" && !value.Equals("false", StringComparison.OrdinalIgnoreCase);
                else if (lf && key.Equals("lookin", StringComparison.OrdinalIgnoreCase)) { var path = value; conds.Add(n => { var f = db.R.ByPath(path); return f != null && (n.ParentId == f.Id || deep && db.R.IsAncestor(f.Id, n.Id)); }); }
                else conds.Add(lf ? LfCond(key, op, value) : FieldCond(template, key, op, value));
            } while (Eat(','));
            if (!Eat('}')) throw Bad();
            return n => conds.All(c => c(n));
        }
        string Ident() { int st = i; while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++; if (st == i) throw Bad(); return s.Substring(st, i - st); }
        string Op() { foreach (var o in new[] { ">=", "<=", "<>", "!=", "~=", "=", ">", "<" }) if (string.CompareOrdinal(s, i, o, 0, o.Length) == 0) { i += o.Length; return o; } throw Bad(); }

        internal static string Wild(string pattern) { return Regex.Escape(pattern).Replace(@"\*", @"\w*").Replace(@"\?", @"\w"); }
        internal static bool Like(string text, string pattern) { return Regex.IsMatch(text ?? "", "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline); }
        static bool Compare(object v, string op, string value)
        {
            if (v == null) return op == "<>" || op == "!=";
            int c;
            if (v is DateTime)
            {
                DateTime d; if (!DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) return false;
                var dv = (DateTime)v; c = value.Contains(":") ? dv.CompareTo(d) : dv.Date.CompareTo(d.Date);
            }
            else if (v is int || v is double || v is short || v is long)
            {
                double d; if (!double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out d)) return false; c = Convert.ToDouble(v).CompareTo(d);
            }
            else
            {
                var t = Convert.ToString(v, CultureInfo.CurrentCulture);
                if (op == "=" || op == "~=") return value.Contains("*") || value.Contains("?") ? Like(t, value) : op == "~=" ? t.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0 : string.Equals(t, value, StringComparison.OrdinalIgnoreCase);
                c = string.Compare(t, value, StringComparison.OrdinalIgnoreCase);
            }
            switch (op) { case "=": case "~=": return c == 0; case "<>": case "!=": return c != 0; case ">": return c > 0; case "<": return c < 0; case ">=": return c >= 0; default: return c <= 0; }
        }
        Func<SNode, bool> LfCond(string key, string op, string value)
        {
            var r = db.R;
            switch (key.ToLowerInvariant())
            {
                case "name": return n => Compare(n.Name, op, value);
                case "type": return n => value.IndexOf(n.Type == Entry_Type.Folder ? 'F' : n.Type == Entry_Type.Shortcut ? 'S' : 'D') >= 0 || (n.Type == Entry_Type.Document && value.Contains("E") && n.Elect != null);
                case "modified": return n => Compare(n.Changed, op, value);
                case "created": return n => Compare(n.Created, op, value);
                case "id": return n => Compare(n.Id, op, value);
                case "templateid": return n => Compare(n.TemplateId, op, value);
                case "template": return n => { STemplate t; return r.Templates.TryGetValue(n.TemplateId, out t) && Compare(t.Name, op, value); };
                case "ext": return n => n.Elect != null && n.Elect.Data != null && Compare(n.Elect.Extension, op, value);
                case "tags": return n => n.Tags.Keys.Any(k => r.Tags.ContainsKey(k) && Compare(r.Tags[k].Name, op, value));
                case "sticky": return Ann(Annotation_Type.ANN_STICKYNOTE, op, value);
                case "callout": return Ann(Annotation_Type.ANN_CALLOUT, op, value);
                case "textbox": return Ann(Annotation_Type.ANN_TEXTBOX, op, value);
                case "owner": return n => { STrustee t; return r.Trustees.TryGetValue(n.OwnerId, out t) && Compare(t.Name, op, value); };
                case "creator": return n => { STrustee t; return r.Trustees.TryGetValue(n.CreatorId, out t) && Compare(t.Name, op, value); };
                case "pagecount": return n => Compare(n.Pages.Count, op, value);
                case "volume": return n => { SVolume v; return r.Volumes.TryGetValue(n.VolumeId, out v) && Compare(v.Name, op, value); };
            }
            throw Err.Make(LFError.INVALID_PARAMETER, "Unknown search attribute LF:" + key + ".");
        }
        Func<SNode, bool> Ann(Annotation_Type type, string op, string value) { return n => n.Pages.Any(p => p.Anns.Any(a => a.Type == type && Compare(a.Text, op, value))); }
        Func<SNode, bool> FieldCond(string template, string key, string op, string value)
        {
            var r = db.R; string field = key.Trim('[', ']');
            return n =>
            {
                if (!string.IsNullOrEmpty(template)) { STemplate t; if (!r.Templates.TryGetValue(n.TemplateId, out t) || !string.Equals(t.Name, template, StringComparison.OrdinalIgnoreCase)) return false; }
                foreach (var kv in n.Fields)
                {
                    if (field != "" && !string.Equals(r.Fields[kv.Key].Name, field, StringComparison.OrdinalIgnoreCase)) continue;
                    var values = kv.Value is object[] ? (object[])kv.Value : new[] { kv.Value };
                    if (values.Any(v => Compare(v, op, value))) return true;
                }
                return false;
            };
        }
    }

    // ---- LFQL ----
    public class ILFQueryColumn : ILFObject
    {
        internal object V;
        public bool IsNull { get { return V == null || V is DBNull; } }
        public string String { get { return IsNull ? "" : Convert.ToString(V, CultureInfo.InvariantCulture); } }
        public int Int { get { return IsNull ? 0 : Convert.ToInt32(V); } }
        public DateTime Date { get { return IsNull ? DateTime.MinValue : Convert.ToDateTime(V); } }
        public object Value { get { return V; } }
    }
    public class LFQueryColumn : ILFQueryColumn { }

    public class ILFQueryResult : ILFObject
    {
        internal List<string> Names; internal List<object[]> Rows; int pos = -1;
        public int ColumnCount { get { return Names.Count; } }
        public bool Next() { return ++pos < Rows.Count; }
        public object GetColumnByIndex(int index) { return new LFQueryColumn { V = Rows[pos][index - 1] }; }
        public string GetColumnNameByIndex(int index) { return Names[index - 1]; }
    }
    public class LFQueryResult : ILFQueryResult { }

    public class ILFQuery : ILFObject
    {
        internal LFQueryResult Result;
        public string Command { get; set; } = "";
        public Search_Status SearchStatus { get; internal set; }
        public Search_Status UpdateSearchStatus() { return SearchStatus; }
        /// <summary>
        /// The wait flag is ignored in this stub and the query always runs to completion before
        /// returning; in LFSO91Lib passing false starts the query in the background.
        /// </summary>
        public void BeginSearch(bool wait) { Result = Lfql.Run(Db, Command); SearchStatus = Search_Status.COMPLETED; }
        public LFQueryResult GetResult() { if (Result == null) BeginSearch(true); return Result; }
    }
    public class LFQuery : ILFQuery { }
    public class ILFQueryExternalDB : ILFObject { public string Name { get; internal set; } = ""; }

    internal static class Lfql
    {
        static Exception Bad(string cmd) { return Err.Make(LFError.INVALID_PARAMETER, "Invalid LFQL query: " + cmd); }
        static IEnumerable<Dictionary<string, object>> Table(LFDatabase db, string name)
        {
            var r = db.R;
            switch (name.ToLowerInvariant().Replace("\"", ""))
            {
                case "lf.entry":
                    return r.AllNodes().Where(n => (db.Rights(n) & (int)Access_Right.Browse) != 0).Select(n => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                    {
                        ["entry_id"] = n.Id, ["entry_name"] = n.Name, ["parent_id"] = n.ParentId, ["path"] = r.PathOf(n), ["entry_type"] = (int)n.Type,
                        ["extension"] = n.Elect?.Extension, ["pset_id"] = n.TemplateId, ["template_id"] = n.TemplateId, ["create_date"] = n.Created, ["modify_date"] = n.Changed,
                        ["page_count"] = n.Pages.Count, ["toc_uuid"] = n.Guid.ToString("B").ToUpperInvariant()
                    });
                case "lf.pset": return r.Templates.Values.Select(t => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { ["pset_id"] = t.Id, ["pset_name"] = t.Name });
                case "lf.pset_props": return r.Templates.Values.SelectMany(t => t.Fields.Select((f, k) => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { ["pset_id"] = t.Id, ["prop_id"] = f, ["pos"] = k + 1 }));
                case "lf.prop_def":
                    return r.Fields.Values.Select(f => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                    { ["prop_id"] = f.Id, ["prop_name"] = f.Name, ["prop_type"] = f.Type == Field_Type.FIELD_TYPE_BLOB ? "B" : f.Type.ToString().Substring(11, 1) });
            }
            return null;
        }

        public static LFQueryResult Run(LFDatabase db, string cmd)
        {
            var m = Regex.Match(cmd ?? "", @"^\s*select\s+(distinct\s+)?(?<cols>.+?)\s+from\s+(?<table>[\w.""]+)(\s+(?<alias>(?!where\b|order\b)\w+))?(\s+where\s+(?<where>.+?))?(\s+order\s+by\s+(?<order>[\w."" ]+?)(?<desc>\s+desc)?(\s+asc)?)?\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success) throw Bad(cmd);
            var rows = Table(db, m.Groups["table"].Value);
            if (rows == null) throw Bad(cmd);
            string alias = m.Groups["alias"].Value;
            Func<string, string> col = c => { c = c.Trim().Replace("\"", ""); int dot = c.IndexOf('.'); return dot >= 0 ? c.Substring(dot + 1) : c; };
            if (m.Groups["where"].Success) { var w = new Where(m.Groups["where"].Value, col); rows = rows.Where(w.Eval).ToList(); }
            var cols = m.Groups["cols"].Value.Split(',').Select(c => col(c)).ToList();
            var list = rows.ToList();
            if (cols.Count == 1 && cols[0] == "*") cols = list.Count > 0 ? list[0].Keys.ToList() : new List<string>();
            if (m.Groups["order"].Success)
            {
                var o = col(m.Groups["order"].Value);
                list = (m.Groups["desc"].Success ? list.OrderByDescending(x => Get(x, o) as IComparable) : list.OrderBy(x => Get(x, o) as IComparable)).ToList();
            }
            var result = list.Select(x => cols.Select(c => Get(x, c)).ToArray()).ToList();
            if (m.Groups[1].Success) result = result.GroupBy(x => string.Join("\u0001", x.Select(Convert.ToString))).Select(g => g.First()).ToList();
            return new LFQueryResult { Db = db, Names = cols, Rows = result };
        }
        static object Get(Dictionary<string, object> row, string c) { object v; return row.TryGetValue(c, out v) ? v : null; }

        /// <summary>WHERE: comparisons, LIKE, is_descendantof(path,'p') = 1, AND, OR, NOT, parentheses.</summary>
        class Where
        {
            readonly List<string> t = new List<string>(); int i; readonly Func<string, string> col;
            public Where(string text, Func<string, string> col)
            {
                this.col = col;
                foreach (Match m in Regex.Matches(text, @"'(?:[^']|'')*'|<>|!=|<=|>=|[=<>(),]|[\w.""$]+")) t.Add(m.Value);
            }
            Dictionary<string, object> row;
            public bool Eval(Dictionary<string, object> r) { row = r; i = 0; return Or(); }
            string Peek { get { return i < t.Count ? t[i] : ""; } }
            bool Is(string w) { if (string.Equals(Peek, w, StringComparison.OrdinalIgnoreCase)) { i++; return true; } return false; }
            bool Or() { var a = And(); while (Is("or")) a = And() | a; return a; }
            bool And() { var a = Not(); while (Is("and")) a = Not() & a; return a; }
            bool Not() { if (Is("not")) return !Not(); if (Is("(")) { var x = Or(); Is(")"); return x; } return Cmp(); }
            object Operand()
            {
                var tok = t[i++];
                if (tok.StartsWith("'")) return tok.Substring(1, tok.Length - 2).Replace("''", "'");
                double d; if (double.TryParse(tok, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d;
                if (string.Equals(tok, "is_descendantof", StringComparison.OrdinalIgnoreCase))
                {
                    Is("("); var p = Convert.ToString(Operand()); Is(","); var anc = Convert.ToString(Operand()); Is(")");
                    return p.StartsWith(anc.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase) ? 1d : 0d;
                }
                if (string.Equals(tok, "null", StringComparison.OrdinalIgnoreCase)) return null;
                object v; return row.TryGetValue(col(tok), out v) ? v : null;
            }
            bool Cmp()
            {
                var a = Operand();
                if (Is("is")) { bool neg = Is("not"); Is("null"); return (a == null) != neg; }
                bool like = Is("like"); string op = like ? "like" : t[i++]; var b = Operand();
                if (like) return a != null && Regex.IsMatch(Convert.ToString(a), "^" + Regex.Escape(Convert.ToString(b)).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase);
                if (a == null || b == null) return op == "<>" || op == "!=" ? (a == null) != (b == null) : false;
                int c = a is string || b is string ? string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) : Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
                switch (op) { case "=": return c == 0; case "<>": case "!=": return c != 0; case "<": return c < 0; case ">": return c > 0; case "<=": return c <= 0; case ">=": return c >= 0; }
                return false;
            }
        }
    }

    public class ILFPLockListing : ILFObject
    {
        internal List<SNode> Rows;
        public int RowCount { get { return Rows.Count; } }
        public object get_DatumByColType(int row, PLock_Column c) { var n = Rows[row - 1]; return c == PLock_Column.PLock_PATH ? (object)Db.R.PathOf(n) : n.Id; }
    }
    public class LFPLockListing : ILFPLockListing { }
}
