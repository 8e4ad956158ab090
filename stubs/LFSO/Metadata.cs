// Stands in for LFSO91Lib's metadata objects: templates, template fields, an entry's field data and
// tag data, tags, link types and entry links, volumes, form-logic rules and tag watermark listings.
// Field and tag data are edited on a copy and written to the entry by Update().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace LFSO91Lib
{
    public class ILFTemplate : ILFObject, System.Collections.IEnumerable
    {
        internal STemplate T;
        public int ID { get { return T.Id; } }
        public string Name { get { return T.Name; } }
        public string Description { get { return T.Description; } }
        public object Color { get { return T.Color; } }
        public int Count { get { return T.Fields.Count; } }
        public LFTemplateField this[int index] { get { return new LFTemplateField(Db, Db.R.Fields[T.Fields[index - 1]]); } }
        public System.Collections.IEnumerator GetEnumerator() { return T.Fields.Select(f => new LFTemplateField(Db, Db.R.Fields[f])).ToList().GetEnumerator(); }
        /// <summary>
        /// This stub always gives null and an empty rule collection, while the library gives the
        /// form-logic rules set on the template's fields.
        /// </summary>
        public LFFormLogicRule GetFieldFormLogicRule(int index) { return null; }
        public LFFormLogicRuleCollection GetAllFieldFormLogicRules() { return new LFFormLogicRuleCollection(); }
    }
    public class LFTemplate : ILFTemplate { internal LFTemplate(LFDatabase db, STemplate t) { Db = db; T = t; } }

    public class ILFTemplateField : ILFObject, System.Collections.IEnumerable
    {
        internal SField F;
        public int ID { get { return F.Id; } }
        public string Name { get { return F.Name; } }
        public Field_Type Type { get { return F.Type; } }
        public int Size { get { return F.Size; } }
        public bool Required { get { return F.Required; } }
        public bool MultiValued { get { return F.MultiValued; } }
        public bool Indexed { get { return F.Indexed; } }
        public string Regex { get { return F.Regex; } }
        public string RegexError { get { return ""; } }
        public object Default { get { return string.IsNullOrEmpty(F.Default) ? null : F.Default; } }
        public Field_Format Format { get { return F.FieldFormat; } }
        public string FormatPattern { get { return F.Format; } }
        public string Currency { get { return F.Currency; } }
        public LFEffectiveRights EffectiveRights { get { return new LFEffectiveRights(Db.User.Admin || !Db.User.ReadOnly ? SRepo.AllRights : (int)Access_Right.FFFieldReadAccess); } }
        public int Count { get { return F.Items.Count; } }
        public string this[int index] { get { return F.Items[index - 1]; } }
        public System.Collections.IEnumerator GetEnumerator() { return F.Items.GetEnumerator(); }
        public bool ValidateRegex(string value) { return string.IsNullOrEmpty(F.Regex) || System.Text.RegularExpressions.Regex.IsMatch(value ?? "", "^(?:" + F.Regex + ")$"); }

        /// <summary>Converts a value given as text or object to the field's type; a bad value raises INVALID_PARAMETER.</summary>
        internal object Convert(object v)
        {
            if (v == null || v is DBNull) return null;
            if (v is object[] && F.MultiValued) return ((object[])v).Select(Convert).Where(x => x != null).ToArray();
            if (v is string[] && F.MultiValued) return ((string[])v).Select(x => Convert(x)).Where(x => x != null).ToArray();
            // a single-valued field given as a list of values takes the first
            if (v is object[] && !F.MultiValued) return ((object[])v).Length == 0 ? null : Convert(((object[])v)[0]);
            var s = v as string;
            if (s == "") return null;
            try
            {
                switch (F.Type)
                {
                    case Field_Type.FIELD_TYPE_DATE: case Field_Type.FIELD_TYPE_TIME: case Field_Type.FIELD_TYPE_DATE_TIME:
                        return s != null ? DateTime.Parse(s, CultureInfo.CurrentCulture) : System.Convert.ToDateTime(v);
                    case Field_Type.FIELD_TYPE_NUMERIC: return s != null ? double.Parse(s, CultureInfo.CurrentCulture) : System.Convert.ToDouble(v);
                    case Field_Type.FIELD_TYPE_LONG_INTEGER: return s != null ? int.Parse(s, CultureInfo.CurrentCulture) : System.Convert.ToInt32(v);
                    case Field_Type.FIELD_TYPE_SHORT_INTEGER: return s != null ? short.Parse(s, CultureInfo.CurrentCulture) : System.Convert.ToInt16(v);
                    default:
                        var text = System.Convert.ToString(v, CultureInfo.CurrentCulture);
                        if (F.Type == Field_Type.FIELD_TYPE_STRING && text.Length > F.Size) throw Err.Make(LFError.INVALID_PARAMETER, "The field is too long.");
                        if (F.Type == Field_Type.FIELD_TYPE_LIST && F.Items.Count > 0 && !F.Items.Contains(text)) throw Err.Make(LFError.INVALID_PARAMETER, "'" + text + "' is not in the list of " + F.Name + ".");
                        return text;
                }
            }
            catch (FormatException) { throw Err.Make(LFError.INVALID_PARAMETER, "'" + v + "' is not a valid value for " + F.Name + "."); }
            catch (OverflowException) { throw Err.Make(LFError.INVALID_PARAMETER, "'" + v + "' is out of range for " + F.Name + "."); }
        }
    }
    public class LFTemplateField : ILFTemplateField { internal LFTemplateField(LFDatabase db, SField f) { Db = db; F = f; } }

    public class ILFFieldData : ILFObject
    {
        internal ILFHasTemplate Entry; internal Dictionary<int, object> F = new Dictionary<int, object>(); internal int TemplateId;
        internal SRepo R { get { return Db.R; } }
        internal void Load(ILFHasTemplate e) { Entry = e; Db = e.Db; F = new Dictionary<int, object>(e.N.Fields); TemplateId = e.N.TemplateId; }
        public void CreateEx(LFDatabase db) { Db = db; }
        public void Create(LFDatabase db) { Db = db; }

        List<int> Order()
        {
            STemplate t; var ids = R.Templates.TryGetValue(TemplateId, out t) ? t.Fields.ToList() : new List<int>();
            ids.AddRange(F.Keys.Where(k => !ids.Contains(k)).OrderBy(k => R.Fields[k].Name));
            return ids;
        }
        SField ByName(string name)
        {
            var f = R.Fields.Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (f == null) throw Err.Make(LFError.ENTRY_NOT_FOUND, "The field '" + name + "' was not found."); return f;
        }
        SField ByIndex(int i) { var o = Order(); if (i < 1 || i > o.Count) throw Err.Make(LFError.INVALID_PARAMETER, "Invalid field index."); return R.Fields[o[i - 1]]; }
        object Value(SField f) { object v; return F.TryGetValue(f.Id, out v) ? v : (f.MultiValued ? (object)new object[0] : null); }
        void Set(SField f, object v)
        {
            var c = new LFTemplateField(Db, f).Convert(v);
            if (c == null || (c is object[] && ((object[])c).Length == 0)) F.Remove(f.Id); else F[f.Id] = c;
        }

        public LFTemplate Template
        {
            get { STemplate t; return R.Templates.TryGetValue(TemplateId, out t) ? new LFTemplate(Db, t) : null; }
            set
            {
                int old = TemplateId; TemplateId = value == null ? 0 : value.T.Id;
                STemplate t; if (R.Templates.TryGetValue(old, out t) && TemplateId != old) foreach (var id in t.Fields) F.Remove(id);
            }
        }
        public int FieldCount { get { return Order().Count; } }
        public int SupplementalFieldCount { get { return Order().Count(id => !InTemplate(id)); } }
        bool InTemplate(int id) { STemplate t; return R.Templates.TryGetValue(TemplateId, out t) && t.Fields.Contains(id); }
        public object get_Field(string name) { return Value(ByName(name)); }
        public void set_Field(string name, object value) { Set(ByName(name), value); }
        public object get_FieldByIndex(int index) { return Value(ByIndex(index)); }
        public void set_FieldByIndex(int index, object value) { Set(ByIndex(index), value); }
        public void set_FieldByObject(ILFTemplateField field, object value) { Set(field.F, value); }
        public string get_FieldByIndexAsString(int index) { return AsString(Value(ByIndex(index))); }
        public string get_FieldAsString(string name) { return AsString(get_Field(name)); }
        internal static string AsString(object v)
        {
            if (v == null) return "";
            if (v is object[]) return string.Join("; ", ((object[])v).Select(AsString));
            if (v is DateTime) return ((DateTime)v).TimeOfDay == TimeSpan.Zero ? ((DateTime)v).ToShortDateString() : ((DateTime)v).ToString(CultureInfo.CurrentCulture);
            return System.Convert.ToString(v, CultureInfo.CurrentCulture);
        }
        public string get_FieldName(int index) { return ByIndex(index).Name; }
        public LFTemplateField get_FieldObject(string name) { return new LFTemplateField(Db, ByName(name)); }
        public LFTemplateField get_FieldObjectByIndex(int index) { return new LFTemplateField(Db, ByIndex(index)); }
        public Field_Type get_FieldType(string name) { return ByName(name).Type; }
        public Field_Type get_FieldTypeByIndex(int index) { return ByIndex(index).Type; }
        public bool get_IsSupplementalField(string name) { return !InTemplate(ByName(name).Id); }
        public void RemoveField(string name) { F.Remove(ByName(name).Id); }
        public void RemoveFieldByIndex(int index) { F.Remove(ByIndex(index).Id); }
        public void AddField(string name) { var f = ByName(name); if (!F.ContainsKey(f.Id)) F[f.Id] = f.MultiValued ? (object)new object[0] : ""; }

        /// <summary>Writes the values to the entry; required template fields must have a value.</summary>
        public void Update()
        {
            if (Entry == null) return;
            Entry.Need(Access_Right.WriteMetadata); Entry.CheckLock();
            STemplate t;
            if (R.Templates.TryGetValue(TemplateId, out t))
                foreach (var id in t.Fields.Where(id => R.Fields[id].Required && !F.ContainsKey(id)))
                    throw Err.Make(LFError.INVALID_PARAMETER, "The field '" + R.Fields[id].Name + "' is required.");
            Entry.N.Fields = new Dictionary<int, object>(F); Entry.N.TemplateId = TemplateId; Entry.Touch();
        }
    }
    public class LFFieldData : ILFFieldData { internal LFFieldData(ILFHasTemplate e) { Load(e); } public LFFieldData() { } }
    public class LFFieldDataClass : LFFieldData { }

    public class ILFTag : ILFObject
    {
        internal STag T = new STag();
        public int ID { get { return T.Id; } }
        public string Name { get { return T.Name; } set { T.Name = value; } }
        public string Description { get { return T.Description; } set { T.Description = value ?? ""; } }
        public bool IsSecure { get { return T.Secure; } set { T.Secure = value; } }
        public string WatermarkText { get { return T.Watermark; } set { T.Watermark = value ?? ""; } }
        public void Create(LFDatabase db, string name)
        {
            if (!db.CurrentConnection.HasPrivilege(Privilege.ManageTags)) throw Err.Denied();
            if (db.R.Tags.Values.Any(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))) throw Err.Make(LFError.NAME_CONFLICT, "A tag named '" + name + "' already exists.");
            Db = db; T.Name = name; T.Id = db.R.NextId(); db.R.Tags[T.Id] = T;
        }
        /// <summary>
        /// Update does nothing in this stub, because the setters above already change the stored
        /// tag; in the library, tag changes reach the repository only through Update.
        /// </summary>
        public void Update() { }
        public void Delete() { Db.R.Tags.Remove(T.Id); foreach (var n in Db.R.AllNodes()) n.Tags.Remove(T.Id); }
    }
    public class LFTag : ILFTag { public LFTag() { } internal LFTag(LFDatabase db, STag t) { Db = db; T = t; } }
    public class LFTagClass : LFTag { }

    public class LFTagData : ILFCollection, System.Collections.IEnumerable
    {
        internal ILFEntry Entry; Dictionary<int, string> tags;
        internal LFTagData(ILFEntry e) : base(new object[0]) { Entry = e; Db = e.Db; tags = new Dictionary<int, string>(e.N.Tags.Where(t => e.R.Tags.ContainsKey(t.Key)).ToDictionary(t => t.Key, t => t.Value)); }
        List<LFTag> List() { return tags.Keys.Select(k => new LFTag(Db, Db.R.Tags[k])).OrderBy(t => t.Name).ToList(); }
        public new int Count { get { return tags.Count; } }
        [System.Runtime.CompilerServices.IndexerName("Member")]
        public new LFTag this[int index] { get { return List()[index - 1]; } }
        public LFTag get_Item(int index) { return List()[index - 1]; }
        public new System.Collections.IEnumerator GetEnumerator() { return List().GetEnumerator(); }
        public void AddTag(ILFTag tag, string notes) { tags[tag.T.Id] = notes ?? ""; }
        public void RemoveTag(ILFTag tag) { tags.Remove(tag.T.Id); }
        public string get_Notes(ILFTag tag) { string n; return tags.TryGetValue(tag.T.Id, out n) ? n : ""; }
        public void set_Notes(ILFTag tag, string notes) { if (tags.ContainsKey(tag.T.Id)) tags[tag.T.Id] = notes ?? ""; }
        public void Update() { Entry.Need(Access_Right.WriteMetadata); Entry.N.Tags = new Dictionary<int, string>(tags); Entry.Touch(); }
    }

    public class ILFTagWatermarkListing : ILFObject
    {
        internal List<STag> Rows;
        public int RowCount { get { return Rows.Count; } }
        public object get_DatumByColType(int row, Tag_Column column) { var t = Rows[row - 1]; return column == Tag_Column.COL_TAR_ID || column == Tag_Column.Tag_Column_From_Tag_ID ? (object)t.Id : t.Watermark; }
    }
    public class LFTagWatermarkListing : ILFTagWatermarkListing { internal LFTagWatermarkListing(List<STag> rows) { Rows = rows; } }

    public class ILFLinkType : ILFObject
    {
        internal SLinkType T;
        public int ID { get { return T.Id; } }
        public string SourceName { get { return T.Source; } }
        public string TargetName { get { return T.Target; } }
        public string Description { get { return T.Description; } }
    }
    public class LFLinkType : ILFLinkType { }

    public class ILFEntryLink : ILFObject
    {
        internal SLink L;
        public LFEntry Source { get { return (LFEntry)LFEntry.Wrap(Db, Db.R.Node(L.Source)); } }
        public LFEntry Target { get { return (LFEntry)LFEntry.Wrap(Db, Db.R.Node(L.Target)); } }
        public LFLinkType LinkType { get { return new LFLinkType { Db = Db, T = Db.R.LinkTypes[L.Type] }; } }
        public string Notes { get { return L.Notes; } set { L.Notes = value ?? ""; } }
        public int ID { get { return L == null ? 0 : L.Id; } }
        public void Create(ILFEntry source, ILFEntry target, ILFLinkType type)
        {
            source.Need(Access_Right.WriteMetadata); Db = source.Db;
            L = new SLink { Id = Db.R.NextId(), Source = source.N.Id, Target = target.N.Id, Type = type.T.Id };
            lock (Db.R.Links) Db.R.Links.Add(L);
        }
        /// <summary>
        /// Update does nothing in this stub, because setting Notes already changes the stored link;
        /// in the library, link changes are saved only by Update.
        /// </summary>
        public void Update() { }
        public void Delete() { lock (Db.R.Links) Db.R.Links.Remove(L); }
    }
    public class LFEntryLink : ILFEntryLink { }
    public class LFEntryLinkClass : LFEntryLink { }

    public class ILFVolume : ILFObject
    {
        internal SVolume V;
        public int ID { get { return V.Id; } }
        public string Name { get { return V.Name; } }
        public bool IsLocked { get { return V.ReadOnly; } }
        public bool Encrypted { get { return V.Encrypted; } }
        public LFEffectiveRights EffectiveRights { get { return new LFEffectiveRights(Db.User.Admin || !V.ReadOnly ? (Db.User.ReadOnly ? (int)Access_Right.Read : SRepo.AllRights) : (int)Access_Right.Read); } }
        public LFVolume SourceLogicalVolume { get { return null; } }
    }
    public class LFVolume : ILFVolume { }

    public class ILFFormLogicRule : ILFObject
    {
        public int TemplateFieldID { get; internal set; }
        public int[] ParentFieldIDs { get; internal set; } = new int[0];
        public bool ValueRequired { get; internal set; }
        public bool Validate { get; internal set; }
        public object BoundTable { get; internal set; } = new ILFQueryExternalDB();
        public string BoundColumn { get; internal set; } = "";
        public string SortColumn { get; internal set; } = "";
        public Sort_Direction SortOrder { get; internal set; }
        public LFDatabase Database { get { return Db; } }
        public ILFCollection GetRelatedFields(Form_Logic_Rule_Relationship relationship) { return new LFCollection(); }
        public LFQuery GetQuery(ILFFieldData fieldData) { return new LFQuery { Db = Db }; }
    }
    public class LFFormLogicRule : ILFFormLogicRule { }
    public class LFFormLogicRuleCollection : ILFObject
    {
        internal List<LFFormLogicRule> Rules = new List<LFFormLogicRule>();
        public int Count { get { return Rules.Count; } }
        public LFFormLogicRule GetRule(int index) { return Rules[index - 1]; }
    }
}
