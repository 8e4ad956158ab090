using System;
using System.Collections.Generic;
using System.Linq;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Scanning
{
    /// <summary>A tag the client can assign.</summary>
    public class ScanningTag
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSecure { get; set; }

        public static List<ScanningTag> CreateTagCollection(Repository repository)
        {
            return repository.Conn.GetAuthorizedTags().Cast<LFTag>()
                .Select(t => new ScanningTag { Id = t.ID, Name = t.Name, Description = t.Description, IsSecure = t.IsSecure }).ToList();
        }
    }

    /// <summary>A tag of an entry, with its notes.</summary>
    public class ScanningTagValue
    {
        public string Name { get; set; }
        public string Notes { get; set; }

        /// <summary>Gives the entry exactly these tags; returns whether they changed.</summary>
        public static bool AssignTags(LFDatabase repository, LFTagData tagData, ScanningTagValue[] tags)
        {
            // Null leaves the entry's tags as they are, while an empty array removes them all.
            if (tags == null)
            {
                return false;
            }
            bool changed = false;
            // Names are compared ignoring case, and repeated names count once.
            HashSet<string> wanted = new HashSet<string>(tags.Select(t => t.Name), StringComparer.OrdinalIgnoreCase);
            // The current tags are copied to a list first, so removing them does not change the
            // collection being enumerated.
            foreach (LFTag tag in tagData.Cast<LFTag>().ToList().Where(t => !wanted.Contains(t.Name)))
            {
                tagData.RemoveTag(tag);
                changed = true;
            }
            // Every requested tag is added again even if the entry already has it. A non-empty
            // array therefore always reports a change.
            foreach (ScanningTagValue value in tags)
            {
                tagData.AddTag(repository.GetTagByName(value.Name), value.Notes);
                changed = true;
            }
            return changed;
        }
    }

    /// <summary>A field value; a multi-value field has several values.</summary>
    public class ScanningFieldValue
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string[] Values { get; set; }

        /// <summary>Sets the fields on the field data; returns whether any was set.</summary>
        /// <param name="clearOthers">whether fields not given are emptied</param>
        public static bool AssignFields(LFDatabase repository, ILFFieldData fieldData, ScanningFieldValue[] fields, bool clearOthers)
        {
            bool changed = false;
            // Null means no fields. Two names differing only in case make ToDictionary throw.
            Dictionary<string, ScanningFieldValue> given = (fields ?? new ScanningFieldValue[0]).ToDictionary(f => f.Name, StringComparer.OrdinalIgnoreCase);
            if (clearOthers)
            {
                // Fields are indexed from 1 to FieldCount.
                for (int i = fieldData.FieldCount; i >= 1; i--)
                {
                    string name = fieldData.get_FieldName(i);
                    if (!given.ContainsKey(name))
                    {
                        fieldData.set_FieldByIndex(i, null);
                        changed = true;
                    }
                }
            }
            foreach (ScanningFieldValue field in given.Values)
            {
                // The field is added first so the field object below exists for a field the entry
                // did not have yet.
                fieldData.AddField(field.Name);
                bool multi = fieldData.get_FieldObject(field.Name).MultiValued;
                // A multi-value field takes all values, with null treated as none. Any other field
                // takes only the first value, or null if there is none. For example, {"a","b"}
                // stores "a".
                object value = multi ? (object)(field.Values ?? new string[0]).Cast<object>().ToArray() : (field.Values == null || field.Values.Length == 0 ? null : field.Values[0]);
                fieldData.set_Field(field.Name, value);
                // Any given field counts as a change, even when its value is unchanged.
                changed = true;
            }
            return changed;
        }
    }

    /// <summary>A template and, when retrieved in full, its fields.</summary>
    public class ScanningTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public ScanningTemplateField[] Fields { get; set; }

        public static List<ScanningTemplate> CreateTemplateCollection(LFDatabase repository)
        {
            return repository.GetAllTemplates().Cast<LFTemplate>().Select(t => new ScanningTemplate { Id = t.ID, Name = t.Name }).ToList();
        }

        public static ScanningTemplate RetrieveFullTemplate(LFDatabase repository, string templateName)
        {
            return Full(repository.GetTemplateByName(templateName));
        }

        /// <summary>The template's definition, by id, else by name.</summary>
        public static ScanningTemplate CreateTemplateDef(LFDatabase repository, string templateName, int templateId)
        {
            // A positive id wins; the name is used only when the id is 0 or less.
            return Full(templateId > 0 ? repository.GetTemplateByID(templateId) : repository.GetTemplateByName(templateName));
        }

        /// <summary>Sets the template of the field data (none for a null or unnamed template); returns whether it changed.</summary>
        public static bool AssignTemplate(LFDatabase repository, ILFFieldData fieldData, ScanningTemplate template)
        {
            LFTemplate current = fieldData.Template;
            string wanted = template == null ? null : template.Name;
            // A null template or an empty name removes the template, which is a change only if one
            // was set.
            if (string.IsNullOrEmpty(wanted))
            {
                fieldData.Template = null;
                return current != null;
            }
            // The same name, ignoring case, is no change and needs no lookup.
            if (current != null && string.Equals(current.Name, wanted, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            fieldData.Template = repository.GetTemplateByName(wanted);
            return true;
        }

        /// <summary>The values the field may take (its list), for the form the client shows.</summary>
        public static List<ScanningFieldValue> RetrieveFormFields(LFDatabase repository, int templateId, int fieldId, bool isParentFieldId, ScanningFieldValue[] fieldData)
        {
            // First throws when no field of the template has that id.
            LFTemplateField field = repository.GetTemplateByID(templateId).Cast<LFTemplateField>().First(f => f.ID == fieldId);
            return new List<ScanningFieldValue> { new ScanningFieldValue { Id = field.ID, Name = field.Name, Values = field.Cast<string>().ToArray() } };
        }

        private static ScanningTemplate Full(LFTemplate template)
        {
            return new ScanningTemplate
            {
                Id = template.ID,
                Name = template.Name,
                Fields = template.Cast<LFTemplateField>().Select(f => new ScanningTemplateField
                {
                    Id = f.ID, Name = f.Name, Type = f.Type.ToString(), Size = f.Size, Required = f.Required, MultiValued = f.MultiValued,
                    Items = f.Cast<string>().ToArray()
                }).ToArray()
            };
        }
    }

    public class ScanningTemplateField
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int Size { get; set; }
        public bool Required { get; set; }
        public bool MultiValued { get; set; }
        public string[] Items { get; set; }
    }

    /// <summary>A volume documents can be placed in.</summary>
    public class ScanningVolume
    {
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>The volumes the user may write to.</summary>
        public static List<ScanningVolume> CreateVolumeCollection(Repository repository)
        {
            return repository.DB.GetWritableVolumes().Cast<LFVolume>().Select(v => new ScanningVolume { Id = v.ID, Name = v.Name }).ToList();
        }

        public static ScanningVolume CreateVolume(LFDatabase repository, string volumeName, int volumeId)
        {
            // As with templates, a positive id wins over the name.
            LFVolume volume = volumeId > 0 ? repository.GetVolumeByID(volumeId) : repository.GetVolumeByName(volumeName);
            return new ScanningVolume { Id = volume.ID, Name = volume.Name };
        }
    }

    /// <summary>An entry as the client knows it: where it is, its template, fields and tags.</summary>
    public class ScanningEntry
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Parent { get; set; }
        public string Volume { get; set; }
        public ScanningTemplate Template { get; set; }
        public ScanningFieldValue[] Fields { get; set; }
        public ScanningTagValue[] Tags { get; set; }

        public static ScanningEntry Create(LFDatabase repository, int entryId, ScanningEntryUpdateOptions options)
        {
            return FromEntry((ILFEntry)repository.GetEntryByID(entryId), options);
        }

        public static ScanningEntry Create(LFDatabase repository, string entryPath, ScanningEntryUpdateOptions options)
        {
            return FromEntry(repository.GetEntryByPath(entryPath), options);
        }

        /// <summary>Creates the document in the folder, with its template, fields and tags.</summary>
        public static ScanningEntry Create(LFDatabase repository, ScanningEntry entry, int parentId, ScanningCreateDocumentOptions options)
        {
            LFFolder parent = (LFFolder)repository.GetEntryByID(parentId);
            LFDocument document = new LFDocumentClass();
            // An empty volume name is passed as null.
            document.Create(entry.Name, parent, string.IsNullOrEmpty(entry.Volume) ? null : entry.Volume, (options & ScanningCreateDocumentOptions.AutoRename) != 0);
            ILFFieldData fieldData = document.FieldData;
            bool changed = ScanningTemplate.AssignTemplate(repository, fieldData, entry.Template);
            changed |= ScanningFieldValue.AssignFields(repository, fieldData, entry.Fields, false);
            // Field data and tag data are separate objects, each written only when something
            // changed.
            if (changed)
            {
                fieldData.Update();
            }
            LFTagData tagData = document.TagData;
            if (ScanningTagValue.AssignTags(repository, tagData, entry.Tags))
            {
                tagData.Update();
            }
            // The result always carries fields and tags, since the client sent both.
            return FromEntry(document, ScanningEntryUpdateOptions.IncludeFields | ScanningEntryUpdateOptions.IncludeTags);
        }

        private static ScanningEntry FromEntry(ILFEntry entry, ScanningEntryUpdateOptions options)
        {
            // An entry without a parent folder reports parent 0.
            ScanningEntry result = new ScanningEntry { Id = entry.ID, Name = entry.Name, Parent = entry.ParentFolder == null ? 0 : entry.ParentFolder.ID };
            ILFHasTemplate withTemplate = entry as ILFHasTemplate;
            // Only entries with field data report template and fields, and only when asked.
            if (withTemplate != null && (options & ScanningEntryUpdateOptions.IncludeFields) != 0)
            {
                LFFieldData fieldData = withTemplate.FieldData;
                result.Template = fieldData.Template == null ? null : new ScanningTemplate { Id = fieldData.Template.ID, Name = fieldData.Template.Name };
                // For example, FieldCount 3 reads indexes 1, 2 and 3.
                result.Fields = Enumerable.Range(1, fieldData.FieldCount).Select(i => new ScanningFieldValue
                {
                    Name = fieldData.get_FieldName(i),
                    Values = fieldData.get_FieldByIndex(i) is object[] ? ((object[])fieldData.get_FieldByIndex(i)).Select(Convert.ToString).ToArray() : new[] { fieldData.get_FieldByIndexAsString(i) }
                }).ToArray();
            }
            if ((options & ScanningEntryUpdateOptions.IncludeTags) != 0)
            {
                LFTagData tagData = entry.TagData;
                // Notes belong to the tag data, so each tag's notes are read from it.
                result.Tags = tagData.Cast<LFTag>().Select(t => new ScanningTagValue { Name = t.Name, Notes = tagData.get_Notes(t) }).ToArray();
            }
            return result;
        }
    }

    /// <summary>An entry of a folder listing.</summary>
    public class ScanningEntryListing
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string EntryType { get; set; }

        /// <summary>The entries of the folder (or the entry itself when it is no folder).</summary>
        public static List<ScanningEntryListing> Create(LFDatabase repository, int entryId)
        {
            ILFEntry entry = (ILFEntry)repository.GetEntryByID(entryId);
            LFFolder folder = entry as LFFolder;
            // A non-folder gives a one-element list holding the entry itself.
            IEnumerable<ILFEntry> entries = folder == null ? new[] { entry } : folder.GetChildren().Cast<ILFEntry>();
            return entries.Select(e => new ScanningEntryListing { Id = e.ID, Name = e.Name, EntryType = e.EntryType.ToString() }).ToList();
        }
    }

    /// <summary>A trustee attribute (name and value) the client reads and writes.</summary>
    public class ScanningTrusteeAttribute
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// A trustee's attributes. The repository library stand-in keeps no trustee attributes, so
    /// reading and writing them is refused.
    /// </summary>
    public class ScanningTrusteeAttributeCollection
    {
        private readonly List<ScanningTrusteeAttribute> m_attributes = new List<ScanningTrusteeAttribute>();

        /// <summary>Whether the name looks like a Windows account (DOMAIN\user or user@domain).</summary>
        public static bool MightBeDomainAccount(string trusteeName)
        {
            return !string.IsNullOrEmpty(trusteeName) && (trusteeName.Contains("\\") || trusteeName.Contains("@"));
        }

        public static ScanningTrusteeAttributeCollection Create(LFDatabase repository, string trustee, string[] filters)
        {
            // This always throws, for every trustee and filter.
            throw new NotSupportedException("The repository keeps no trustee attributes.");
        }

        public static void UpdateRepository(LFDatabase repository, string trusteeName, ScanningTrusteeAttribute[] attributes)
        {
            throw new NotSupportedException("The repository keeps no trustee attributes.");
        }

        public List<ScanningTrusteeAttribute> FormatForTransport(ScanningTransportOptions options)
        {
            // The list is copied, so callers cannot change this collection through it.
            return new List<ScanningTrusteeAttribute>(m_attributes);
        }
    }
}
