using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common
{
    /// <summary>
    /// The metadata of one or more entries as the browser shows and edits it at once: template and
    /// fields (a field whose values differ between the entries is "conflicted"), tags, links, the
    /// linked group, version control and digital signatures.
    /// </summary>
    public class PartialMetadataInfo
    {
        public MetadataInfo Fields;
        public List<Dictionary<string, object>> Tags;
        public EntryLinkInfo[] Links;
        public EntryLinkedGroupInfo LinkedGroup;
        public Dictionary<string, object> VersionControl;
        public List<Dictionary<string, object>> DigitalSignatures;
    }

    /// <summary>What the browser asks to change in the metadata of entries.</summary>
    public class MetadataChanges
    {
        /// <summary>When set, the entries get the template <see cref="templateId"/> (0: none).</summary>
        public bool templateChanged;
        public int templateId;
        public FieldChangeInfo[] fieldChanges;
        public TagChangeInfo[] tagChanges;
        public LinkChangeInfo[] linkChanges;
    }

    /// <summary>A field given new values (as text), or taken off the entries.</summary>
    public class FieldChangeInfo
    {
        public int fieldId;
        public string[] values;
        public bool remove;
    }

    /// <summary>A tag put on (with its notes) or taken off the entries.</summary>
    public class TagChangeInfo
    {
        public int tagId;
        public string notes;
        public bool remove;
    }

    /// <summary>Reads and writes the metadata of entries together.</summary>
    public class MetadataWrapper
    {
        readonly ILFHasTemplate[] m_entries;

        public MetadataWrapper(ILFHasTemplate[] entries)
        {
            m_entries = entries.Where(e => e != null).ToArray();
        }

        /// <summary>Which last-modified times are not compared when the entries are summarized (kept for the caller).</summary>
        public int IgnoreLastModifiedTimes { get; set; }

        public PartialMetadataInfo SummarizeMetadata(bool includeFields, bool includeTags, bool includeLinks, bool includeLinkedGroups,
            bool includeVersionControl, bool includeDigitalSignatures, bool onlyLatestVersionSignatures)
        {
            PartialMetadataInfo info = new PartialMetadataInfo();
            if (m_entries.Length == 0)
            {
                return info;
            }
            if (includeFields)
            {
                info.Fields = MetadataUtility.Summarize(m_entries.Select(e => (ILFFieldData)e.FieldData).ToArray(), m_entries[0].Database,
                    m_entries.All(e => e.EffectiveRights.HasRight(Access_Right.WriteMetadata)));
            }
            if (includeTags)
            {
                info.Tags = Tags();
            }
            LFDocument document = m_entries.Length == 1 ? m_entries[0] as LFDocument : null;
            if (includeLinks && document != null)
            {
                LinkWrapper links = new LinkWrapper(null);
                links.Process(document);
                info.Links = links.Links;
            }
            if (includeLinkedGroups && document != null)
            {
                info.LinkedGroup = LinkedGroupsWrapper.GetEntryVersionInfo(document, document.VersionData);
            }
            if (includeVersionControl && document != null)
            {
                LFVersionControlInfo control = document.VersionControlInfo;
                info.VersionControl = new Dictionary<string, object>
                {
                    { "isVersionControlled", control.IsVersionControlled },
                    { "isCheckedOut", control.IsCheckedOut },
                    { "isCheckedOutByMe", control.IsCheckedOutByMe },
                    { "latestVersion", control.IsVersionControlled ? control.VersionHistory.LatestVersionNumber : 0 }
                };
            }
            if (includeDigitalSignatures && document != null)
            {
                int latest = document.VersionControlInfo.IsVersionControlled ? document.VersionControlInfo.VersionHistory.LatestVersionNumber : 0;
                info.DigitalSignatures = Lfso.Items(document.GetSignatures(0))
                    .Where(s => !onlyLatestVersionSignatures || s.DocumentVersion == latest)
                    .Select(s => new Dictionary<string, object>
                    {
                        { "id", s.SignatureID }, { "signer", s.SigningCertificateSubject }, { "version", s.DocumentVersion },
                        { "timestamp", DateTimeUtil.GetString(s.Timestamp) }, { "comments", s.Comments }
                    }).ToList();
            }
            return info;
        }

        List<Dictionary<string, object>> Tags()
        {
            List<LFTagData> data = m_entries.Select(e => e.TagData).ToList();
            return data.SelectMany(Lfso.Items).GroupBy(t => t.ID).Select(g => new Dictionary<string, object>
            {
                { "id", g.Key }, { "name", g.First().Name }, { "isSecure", g.First().IsSecure },
                { "notes", data[0].get_Notes(g.First()) },
                { "isConflicted", g.Count() != m_entries.Length || data.Select(d => d.get_Notes(g.First())).Distinct().Count() > 1 }
            }).ToList();
        }

        public void UpdateMetadata(MetadataChanges changes, SessionCountObj session)
        {
            int rows;
            UpdateMetadata(changes, session, out rows);
        }

        /// <summary>Writes the changes to every entry; <paramref name="rowsAffected"/> counts the entries written.</summary>
        public void UpdateMetadata(MetadataChanges changes, SessionCountObj session, out int rowsAffected)
        {
            rowsAffected = 0;
            if (changes == null)
            {
                return;
            }
            foreach (ILFHasTemplate entry in m_entries)
            {
                LFDatabase database = entry.Database;
                LFFieldData data = entry.FieldData;
                if (changes.templateChanged)
                {
                    data.Template = changes.templateId > 0 ? database.GetTemplateByID(changes.templateId) : null;
                }
                foreach (FieldChangeInfo field in changes.fieldChanges ?? new FieldChangeInfo[0])
                {
                    LFTemplateField definition = database.GetTemplateFieldByID(field.fieldId);
                    if (field.remove)
                    {
                        data.RemoveField(definition.Name);
                    }
                    else
                    {
                        data.set_Field(definition.Name, definition.MultiValued ? (object)(field.values ?? new string[0]) : (field.values == null || field.values.Length == 0 ? null : field.values[0]));
                    }
                }
                if (changes.templateChanged || changes.fieldChanges != null)
                {
                    data.Update();
                }
                if (changes.tagChanges != null && changes.tagChanges.Length > 0)
                {
                    LFTagData tags = entry.TagData;
                    foreach (TagChangeInfo tag in changes.tagChanges)
                    {
                        LFTag definition = database.GetTagByID(tag.tagId);
                        if (tag.remove)
                        {
                            tags.RemoveTag(definition);
                        }
                        else
                        {
                            tags.AddTag(definition, tag.notes);
                        }
                    }
                    tags.Update();
                }
                if (changes.linkChanges != null && changes.linkChanges.Length > 0 && entry is ILFDocument)
                {
                    new LinkWrapper(changes.linkChanges).Process((ILFDocument)entry);
                }
                rowsAffected++;
            }
        }
    }

    /// <summary>
    /// The items of the library's collections that enumerate through their own GetEnumerator only
    /// (LINQ over them would see none).
    /// </summary>
    internal static class Lfso
    {
        public static List<LFTag> Items(LFTagData tags)
        {
            List<LFTag> items = new List<LFTag>();
            foreach (LFTag tag in tags)
            {
                items.Add(tag);
            }
            return items;
        }

        public static List<LFDocumentSignature> Items(LFDocumentSignatureCollection signatures)
        {
            List<LFDocumentSignature> items = new List<LFDocumentSignature>();
            foreach (LFDocumentSignature signature in signatures)
            {
                items.Add(signature);
            }
            return items;
        }

        public static List<LFPage> Items(LFDocumentPages pages)
        {
            List<LFPage> items = new List<LFPage>();
            foreach (LFPage page in pages)
            {
                items.Add(page);
            }
            return items;
        }
    }

    /// <summary>The default template of new documents and the template of entries.</summary>
    public static class MetadataUtility
    {
        /// <summary>The setting's value that means "the folder's own template".</summary>
        const string ParentTemplate = "<Use parent folder's template>";

        /// <summary>The template of the entry; -1 when it has none or cannot have one.</summary>
        public static int GetTemplateIDByEntryID(LFDatabase database, int entryId)
        {
            ILFHasTemplate entry = database.GetEntryByID(entryId) as ILFHasTemplate;
            LFTemplate template = entry == null ? null : entry.Template;
            return template == null ? -1 : template.ID;
        }

        /// <summary>The template new documents in the folder get: the setting "[SETTINGS]ImportTemplateName", or the folder's; null for none.</summary>
        static LFTemplate DefaultTemplate(UserSettings.UserSettings settings, LFDatabase database, int folderId)
        {
            string name = settings["[SETTINGS]ImportTemplateName"];
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (string.Equals(name, ParentTemplate, StringComparison.InvariantCultureIgnoreCase))
            {
                int id = GetTemplateIDByEntryID(database, folderId);
                return id > 0 ? database.GetTemplateByID(id) : null;
            }
            return database.GetTemplateByName(name);
        }

        /// <summary>
        /// Whether a document can be made in the folder with the default template without asking
        /// for its fields: there is none, or the user may read its fields and each required one has
        /// a default value.
        /// </summary>
        public static bool HasRightsForDefaultTemplate(UserSettings.UserSettings settings, LFDatabase database, int folderId)
        {
            LFTemplate template = DefaultTemplate(settings, database, folderId);
            return template == null || template.Cast<LFTemplateField>().All(f => f.EffectiveRights.HasRight(Access_Right.Read) && (!f.Required || f.Default != null));
        }

        /// <summary>Gives the document the default template of its folder, with the fields' default values (the caller updates it).</summary>
        public static void AssignDefaultTemplate(LFDocument document, UserSettings.UserSettings settings, LFDatabase database)
        {
            LFFolder folder = document.ParentFolder;
            LFTemplate template = DefaultTemplate(settings, database, folder == null ? 1 : folder.ID);
            if (template == null)
            {
                return;
            }
            LFFieldData data = document.FieldData;
            data.Template = template;
            foreach (LFTemplateField field in template.Cast<LFTemplateField>().Where(f => f.Default != null))
            {
                data.set_Field(field.Name, field.Default);
            }
            data.Update();
        }

        /// <summary>The template and fields of several field sets at once; a field differing between them is conflicted.</summary>
        internal static MetadataInfo Summarize(ILFFieldData[] data, LFDatabase database, bool canWrite)
        {
            LFTemplate template = data[0].Template;
            bool templateConflicted = data.Any(d => (d.Template == null ? 0 : d.Template.ID) != (template == null ? 0 : template.ID));
            List<EntryFieldValue> templateFields = new List<EntryFieldValue>(), supplemental = new List<EntryFieldValue>();
            HashSet<string> done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ILFFieldData fields in data)
            {
                for (int i = 1; i <= fields.FieldCount; i++)
                {
                    string name = fields.get_FieldName(i);
                    if (!done.Add(name))
                    {
                        continue;
                    }
                    LFTemplateField field = fields.get_FieldObjectByIndex(i);
                    bool onTemplate = !templateConflicted && !fields.get_IsSupplementalField(name);
                    object value = Text(fields.get_Field(name));
                    bool conflicted = data.Any(d => !Equals(Key(Text(Value(d, name))), Key(value)));
                    EntryFieldValue entryValue = new EntryFieldValue(name, field.ID, conflicted, field.EffectiveRights.HasRight(Access_Right.Read), conflicted ? null : value,
                        field.Type, canWrite && field.EffectiveRights.HasRight(Access_Right.WriteMetadata), onTemplate,
                        field.Count > 0 ? field.Cast<string>().ToArray() : null, conflicted ? null : fields.get_FieldAsString(name));
                    (onTemplate ? templateFields : supplemental).Add(entryValue);
                }
            }
            return new MetadataInfo
            {
                AllowTemplateChange = canWrite,
                isTemplateConflicted = templateConflicted,
                templateId = templateConflicted || template == null ? 0 : template.ID,
                templateName = templateConflicted || template == null ? null : template.Name,
                templateFields = templateFields.ToArray(),
                supplementalFields = supplemental.ToArray()
            };
        }

        static object Value(ILFFieldData data, string name)
        {
            for (int i = 1; i <= data.FieldCount; i++)
            {
                if (string.Equals(data.get_FieldName(i), name, StringComparison.OrdinalIgnoreCase))
                {
                    return data.get_Field(name);
                }
            }
            return null;
        }

        /// <summary>A value as the browser edits it: text, or a list of texts for a multi-value field.</summary>
        internal static object Text(object value)
        {
            object[] values = value as object[];
            if (values != null)
            {
                return values.Select(v => Convert.ToString(Text(v), CultureInfo.CurrentCulture)).ToArray();
            }
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                return date.TimeOfDay == TimeSpan.Zero ? date.ToString("d", CultureInfo.CurrentCulture) : date.ToString("G", CultureInfo.CurrentCulture);
            }
            return value == null ? null : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        static string Key(object text)
        {
            string[] values = text as string[];
            return values != null ? string.Join("\u0001", values) : (string)text ?? string.Empty;
        }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>The template and fields of entries (see <see cref="PartialMetadataInfo"/>).</summary>
    public class MetadataInfo
    {
        public bool AllowTemplateChange;
        public bool isTemplateConflicted;
        public int templateId;
        public string templateName;
        public EntryFieldValue[] templateFields;
        public EntryFieldValue[] supplementalFields;
    }

    /// <summary>A field of entries with its value (text, or texts for a multi-value field) and what the user may do with it.</summary>
    public class EntryFieldValue
    {
        public EntryFieldValue(string name, int id, bool isConflicted, bool canRead, object value, Field_Type type, bool canWrite, bool isTemplateField,
            string[] listItems, string displayValue)
        {
            this.name = name;
            this.id = id;
            this.isConflicted = isConflicted;
            this.canRead = canRead;
            this.value = canRead ? value : null;
            this.type = type;
            this.canWrite = canWrite;
            this.isTemplateField = isTemplateField;
            this.listItems = listItems;
            this.displayValue = canRead ? displayValue : null;
        }

        public string name;
        public int id;
        public bool isConflicted;
        public bool canRead;
        public object value;
        public Field_Type type;
        public bool canWrite;
        public bool isTemplateField;
        public string[] listItems;
        public string displayValue;
    }

    /// <summary>The metadata of an entry as it was in one of its versions.</summary>
    public class VersionMetadataWrapper
    {
        readonly ILFHasTemplate m_entry;
        readonly int m_version;

        public VersionMetadataWrapper(ILFHasTemplate entry, int versionNumber)
        {
            m_entry = entry;
            m_version = versionNumber;
        }

        /// <summary>
        /// As <see cref="MetadataWrapper.SummarizeMetadata"/>; the repository keeps no fields or
        /// tags per version, so what is shown for an older version is the entry's, with the
        /// version's own details under VersionControl.
        /// </summary>
        public PartialMetadataInfo SummarizeMetadata(bool includeFields, bool includeTags, bool includeLinks, bool includeLinkedGroups,
            bool includeVersionControl, bool includeDigitalSignatures, bool onlyLatestVersionSignatures)
        {
            PartialMetadataInfo info = new MetadataWrapper(new[] { m_entry }).SummarizeMetadata(includeFields, includeTags, includeLinks, includeLinkedGroups,
                includeVersionControl, includeDigitalSignatures, onlyLatestVersionSignatures);
            LFDocument document = m_entry as LFDocument;
            if (includeVersionControl && document != null && document.VersionControlInfo.IsVersionControlled)
            {
                LFDocumentVersion version = document.VersionControlInfo.VersionHistory.get_VersionByNumber(m_version);
                info.VersionControl["version"] = m_version;
                info.VersionControl["comment"] = version.Comment;
                info.VersionControl["labels"] = version.Labels.Cast<string>().ToArray();
            }
            if (includeDigitalSignatures && info.DigitalSignatures != null)
            {
                info.DigitalSignatures = info.DigitalSignatures.Where(s => (int)s["version"] == m_version).ToList();
            }
            return info;
        }
    }

    /// <summary>The fields of a document as a version of it holds them.</summary>
    public class VersionFieldsWrapper
    {
        readonly ILFDocumentVersion m_version;

        public VersionFieldsWrapper(ILFDocumentVersion version)
        {
            m_version = version;
        }

        /// <summary>The document's template and fields (read-only: a version is not edited).</summary>
        public MetadataInfo SummarizeMetadata()
        {
            LFDocument document = (LFDocument)m_version.Database.GetEntryByID(m_version.EntryID);
            MetadataInfo info = MetadataUtility.Summarize(new ILFFieldData[] { document.FieldData }, m_version.Database, false);
            info.AllowTemplateChange = false;
            return info;
        }
    }

    /// <summary>A field as the metadata dialogs define it; one made from an ID alone carries only the ID.</summary>
    public class FieldDefinition
    {
        public FieldDefinition(int id)
        {
            this.id = id;
        }

        public FieldDefinition(LFTemplateField field)
        {
            id = field.ID;
            name = field.Name;
            type = field.Type;
            size = field.Size;
            required = field.Required;
            multiValued = field.MultiValued;
            regex = field.Regex;
            format = field.Format;
            formatPattern = field.FormatPattern;
            currency = field.Currency;
            defaultValue = MetadataUtility.Text(field.Default);
            listItems = field.Count > 0 ? field.Cast<string>().ToArray() : null;
            canRead = field.EffectiveRights.HasRight(Access_Right.Read);
            canWrite = field.EffectiveRights.HasRight(Access_Right.WriteMetadata);
        }

        /// <param name="index">The field's place in the template (from 1).</param>
        public FieldDefinition(LFTemplateField field, LFTemplate template, int index) : this(field)
        {
            templateId = template.ID;
            templateIndex = index;
        }

        public int id;
        public string name;
        public Field_Type type;
        public int size;
        public bool required;
        public bool multiValued;
        public string regex;
        public Field_Format format;
        public string formatPattern;
        public string currency;
        public object defaultValue;
        public string[] listItems;
        public bool canRead;
        public bool canWrite;
        public int templateId;
        public int templateIndex;
        public bool hasFieldFormRule;
        public FieldFormRuleInfo rule;
    }

    /// <summary>The form logic rule of a field: whether values are checked against it, and the fields it depends on.</summary>
    public class FieldFormRuleInfo
    {
        public bool Validate;
        public int[] AncestorFieldIDs;
    }

    public class TemplateDefinition
    {
        public TemplateDefinition(LFTemplate template)
        {
            id = template.ID;
            name = template.Name;
            description = template.Description;
            color = template.Color is uint ? unchecked((int)(uint)template.Color) : Convert.ToInt32(template.Color ?? 0, CultureInfo.InvariantCulture);
            fields = template.Cast<LFTemplateField>().Select(f => f.ID).ToArray();
        }

        public int id;
        public string name;
        public string description;
        public int color;
        /// <summary>The IDs of the template's fields, in order.</summary>
        public int[] fields;
    }

    public class TagDefinition
    {
        public TagDefinition(LFTag tag)
        {
            id = tag.ID;
            name = tag.Name;
            description = tag.Description;
            isSecure = tag.IsSecure;
            watermark = tag.WatermarkText;
        }

        public int id;
        public string name;
        public string description;
        public bool isSecure;
        public string watermark;
    }

    public class LinkDefinition
    {
        public LinkDefinition(LFLinkType linkType)
        {
            id = linkType.ID;
            sourceName = linkType.SourceName;
            targetName = linkType.TargetName;
            description = linkType.Description;
        }

        public int id;
        public string sourceName;
        public string targetName;
        public string description;
    }

    public class AllTemplateInfo
    {
        public TemplateDefinition template;
        public FieldDefinition[] fields;
    }

    public class RepositoryMetadata
    {
        public TemplateDefinition[] templates;
        public FieldDefinition[] fields;
    }

    public class TemplateInfo
    {
        public TemplateInfo(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id;
        public string name;
    }

    /// <summary>A field by ID, name and type.</summary>
    public class WAFieldInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public Field_Type Type { get; set; }
    }

    /// <summary>Rights a field carries of its own.</summary>
    public class WAFieldRights
    {
        /// <summary>The value may be set while empty but not changed after.</summary>
        public bool CanWriteOnce { get; set; }
    }

    /// <summary>A link of an entry to another one.</summary>
    public class EntryLinkInfo
    {
        public int id;
        public bool isSource;
        public int linkTypeId;
        public string linkTypeName;
        public string notes;
        public int otherEntryId;
        public string otherEntryName;
    }

    /// <summary>A link to add (or, with <see cref="remove"/>, take off) an entry.</summary>
    public class LinkChangeInfo
    {
        public bool isSource;
        public int linkTypeId;
        public string notes;
        public int otherEntryId;
        public bool remove;
    }

    /// <summary>Applies link changes to an entry and reads its links.</summary>
    public class LinkWrapper
    {
        readonly LinkChangeInfo[] m_changes;

        /// <param name="changes">The changes <see cref="Process"/> applies first (none: null).</param>
        public LinkWrapper(LinkChangeInfo[] changes)
        {
            m_changes = changes ?? new LinkChangeInfo[0];
        }

        /// <summary>The entry's links after <see cref="Process"/>.</summary>
        public EntryLinkInfo[] Links { get; private set; }

        public void Process(ILFDocument entry)
        {
            LFDatabase database = entry.Database;
            foreach (LinkChangeInfo change in m_changes)
            {
                ILFEntry other = (ILFEntry)database.GetEntryByID(change.otherEntryId);
                LFEntryLink existing = entry.FindLinks().Cast<LFEntryLink>().FirstOrDefault(l => l.LinkType.ID == change.linkTypeId
                    && (change.isSource ? l.Source.ID == entry.ID && l.Target.ID == other.ID : l.Target.ID == entry.ID && l.Source.ID == other.ID));
                if (change.remove)
                {
                    if (existing != null)
                    {
                        existing.Delete();
                    }
                    continue;
                }
                if (existing == null)
                {
                    existing = new LFEntryLinkClass();
                    existing.Create(change.isSource ? entry : other, change.isSource ? other : entry, database.GetLinkTypeByID(change.linkTypeId));
                }
                existing.Notes = change.notes;
                existing.Update();
            }
            Links = entry.FindLinks().Cast<LFEntryLink>().Select(l =>
            {
                bool isSource = l.Source.ID == entry.ID;
                ILFEntry other = isSource ? l.Target : l.Source;
                return new EntryLinkInfo
                {
                    id = l.ID,
                    isSource = isSource,
                    linkTypeId = l.LinkType.ID,
                    linkTypeName = isSource ? l.LinkType.TargetName : l.LinkType.SourceName,
                    notes = l.Notes,
                    otherEntryId = other.ID,
                    otherEntryName = other.Name
                };
            }).ToArray();
        }
    }

    /// <summary>The choices a field's form logic rule offers, given the values of the fields it depends on.</summary>
    public static class EntryFieldWrapper
    {
        public static LFQueryColumn[] GetFieldFormAvailList(LFFormLogicRule rule, LFFieldData fieldData, int maxResults)
        {
            LFQuery query = rule.GetQuery(fieldData);
            query.BeginSearch(true);
            ILFQueryResult result = query.GetResult();
            List<LFQueryColumn> columns = new List<LFQueryColumn>();
            while ((maxResults <= 0 || columns.Count < maxResults) && result.Next())
            {
                columns.Add((LFQueryColumn)result.GetColumnByIndex(1));
            }
            query.Dispose();
            return columns.ToArray();
        }
    }

    /// <summary>Template and field lookups of the session (kept for the session, they change rarely).</summary>
    public partial class WebAccessSession
    {
        readonly Dictionary<string, object> m_metadataCache = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        T Cached<T>(string key, Func<T> read)
        {
            lock (m_metadataCache)
            {
                object value;
                if (!m_metadataCache.TryGetValue(key, out value))
                {
                    m_metadataCache[key] = value = read();
                }
                return (T)value;
            }
        }

        public LFTemplate RetrieveTemplate(LFDatabase database, int templateId)
        {
            return database.GetTemplateByID(templateId);
        }

        public LFTemplateField RetrieveTemplateField(LFDatabase database, int fieldId)
        {
            return database.GetTemplateFieldByID(fieldId);
        }

        /// <summary>Whether a field of the template has a form logic rule (dynamic field).</summary>
        public bool RetreiveTemplateHasDynamicRule(LFDatabase database, int templateId)
        {
            return Cached(database.Name + "|rules|" + templateId, () => database.GetTemplateByID(templateId).GetAllFieldFormLogicRules().Count > 0);
        }

        /// <summary>The definitions of the fields, by ID (as text); IDs not found are left out.</summary>
        public Dictionary<string, FieldDefinition> GetFieldDefinitionsLFQL(LFDatabase database, int[] fieldIds)
        {
            HashSet<int> wanted = new HashSet<int>(fieldIds);
            return database.GetAllTemplateFields().Cast<LFTemplateField>().Where(f => wanted.Contains(f.ID))
                .ToDictionary(f => f.ID.ToString(CultureInfo.InvariantCulture), f => new FieldDefinition(f));
        }

        /// <summary>Every field of the repository the user may read.</summary>
        public List<WAFieldInfo> GetAllWAFieldInfosLFQL(LFDatabase database)
        {
            return database.GetAllTemplateFields().Cast<LFTemplateField>().Where(f => f.EffectiveRights.HasRight(Access_Right.Read))
                .Select(f => new WAFieldInfo { ID = f.ID, Name = f.Name, Type = f.Type }).OrderBy(f => f.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        /// <summary>
        /// The fields among <paramref name="fieldIds"/> that carry rights of their own beyond the
        /// template field rights (write-once fields), by ID as text. The repository library grants
        /// field rights through the template fields only, so none are listed.
        /// </summary>
        public Dictionary<string, WAFieldRights> GetWAFieldRightsLFQL(LFDatabase database, int[] fieldIds)
        {
            return new Dictionary<string, WAFieldRights>();
        }
    }
}
