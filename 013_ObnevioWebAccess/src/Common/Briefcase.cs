using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common
{
    /// <summary>
    /// A briefcase (.lfb): entries of a repository (folders with what they hold, documents with
    /// their template, fields, comment, pages and electronic file) in one file, to be imported
    /// into a repository again. It is a zip holding "briefcase.xml", which describes the entries
    /// and names the other parts.
    /// </summary>
    internal class Briefcase
    {
        public const string Extension = ".lfb";
        const string Manifest = "briefcase.xml";

        readonly string m_path;
        readonly XElement m_root;

        Briefcase(string path, XElement root)
        {
            m_path = path;
            m_root = root;
        }

        /// <summary>Writes the entries (a shortcut gives the entry it refers to).</summary>
        public static void Write(Stream output, IEnumerable<ILFEntry> entries)
        {
            // The archive leaves the caller's stream open, and it finishes writing only when it is
            // disposed. The output is a complete zip only after Write returns.
            using (ZipArchive zip = new ZipArchive(output, ZipArchiveMode.Create, true))
            {
                // A Create-mode archive allows one open entry at a time. Every entry is therefore
                // described, and its page and file parts written, before the manifest entry is
                // opened.
                XElement root = new XElement("briefcase", entries.Select(e => Describe(zip, e)).ToArray());
                using (Stream manifest = zip.CreateEntry(Manifest).Open())
                {
                    new XDocument(root).Save(manifest);
                }
            }
        }

        static XElement Describe(ZipArchive zip, ILFEntry entry)
        {
            // A shortcut is stored as the entry it refers to. A shortcut to a folder brings in the
            // whole folder under the target's name.
            if (entry is ILFShortcut)
            {
                entry = ((ILFShortcut)entry).EntryReferenced;
            }
            LFFolder folder = entry as LFFolder;
            XElement element = new XElement(folder != null ? "folder" : "document", new XAttribute("name", entry.Name), new XAttribute("comment", entry.Comment ?? ""));
            // Folders and documents both carry field data. Any other kind of entry that reaches
            // this cast throws.
            LFFieldData fields = ((ILFHasTemplate)entry).FieldData;
            if (fields.Template != null)
            {
                element.Add(new XAttribute("template", fields.Template.Name));
            }
            // Field indexes start at 1.
            for (int i = 1; i <= fields.FieldCount; i++)
            {
                object value = fields.get_FieldByIndex(i);
                // A multi-valued field gives an array and is written as one value element per
                // item. A null value gives a field element with no values, which Import leaves
                // unset on a single-valued field.
                object[] values = value as object[] ?? (value == null ? new object[0] : new[] { value });
                element.Add(new XElement("field", new XAttribute("name", fields.get_FieldName(i)), values.Select(v => new XElement("value", Text(v)))));
            }
            if (folder != null)
            {
                // Children are described depth-first, so nesting in the manifest mirrors the
                // folder tree.
                element.Add(folder.GetChildren().Cast<ILFEntry>().Select(child => Describe(zip, child)).ToArray());
                return element;
            }
            LFDocument document = (LFDocument)entry;
            LFDocumentPages pages = document.Pages;
            for (int number = 1; number <= pages.Count; number++)
            {
                LFPage page = pages[number];
                XElement pageElement = new XElement("page", new XAttribute("text", page.Text.Text ?? ""));
                if (!page.Image.IsEmpty)
                {
                    // The part name is built from the document ID and the 1-based page number. For
                    // example, page 3 of document 42 is stored as "pages/42_3". Pages without an
                    // image get no image attribute.
                    pageElement.Add(new XAttribute("image", Part(zip, string.Format(CultureInfo.InvariantCulture, "pages/{0}_{1}", document.ID, number), Read(page.Image.ReadStream))));
                }
                element.Add(pageElement);
            }
            ILFElectFile file = document.ElectFile;
            if (!file.IsEmpty)
            {
                element.Add(new XElement("edoc", new XAttribute("extension", file.Extension ?? ""), new XAttribute("mimetype", file.MimeType ?? ""),
                    new XAttribute("file", Part(zip, "edocs/" + document.ID.ToString(CultureInfo.InvariantCulture), Read(file.ReadStream)))));
            }
            return element;
        }

        static string Text(object value)
        {
            if (value is DateTime)
            {
                // RoundtripKind keeps the DateTime's kind, and Value reads the text back with the
                // same mode.
                return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            }
            // Invariant culture writes 1.5 as "1.5" whatever the server culture, matching the
            // invariant parsing in Value.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        static string Part(ZipArchive zip, string name, byte[] data)
        {
            using (Stream part = zip.CreateEntry(name).Open())
            {
                part.Write(data, 0, data.Length);
            }
            return name;
        }

        static byte[] Read(ILFReadStream stream)
        {
            stream.Open();
            try
            {
                // The whole stream is read into memory in one call. The finally block closes the
                // stream even when the read throws.
                return stream.ReadData((int)stream.DataLength);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>Reads the briefcase in the file; a file that is no briefcase is refused.</summary>
        public static Briefcase Open(string path)
        {
            try
            {
                // A file that is not a zip and a zip without "briefcase.xml" both end in the same
                // InvalidDataException below. A malformed manifest throws an XmlException, which
                // is not caught.
                using (ZipArchive zip = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read))
                {
                    ZipArchiveEntry manifest = zip.GetEntry(Manifest);
                    if (manifest != null)
                    {
                        using (Stream stream = manifest.Open())
                        {
                            // Only the manifest is kept in memory. Import reopens the file at
                            // m_path for the parts, so the file must still be there then.
                            return new Briefcase(path, XDocument.Load(stream).Root);
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
            }
            throw new InvalidDataException("The file is not a briefcase.");
        }

        /// <summary>The templates the entries of the briefcase have that the repository has not.</summary>
        public string[] MissingTemplates(LFDatabase database)
        {
            HashSet<string> known = new HashSet<string>(database.GetAllTemplates().Cast<LFTemplate>().Select(t => t.Name), StringComparer.OrdinalIgnoreCase);
            // Only folder and document elements carry a template attribute, at any depth.
            // Templates are matched without regard to case.
            return m_root.Descendants().Select(e => (string)e.Attribute("template")).Where(t => t != null && !known.Contains(t)).Distinct().ToArray();
        }

        /// <summary>
        /// Creates the entries in the folder: documents on the volume (null: the folder's), a name
        /// taken renamed with <paramref name="autoRename"/>; a folder whose name is taken is merged
        /// with the one there, or that one is deleted first. Templates the repository has not
        /// (and fields it has not) are left out. Returns the first entry made (none: the folder).
        /// </summary>
        public ILFEntry Import(LFDatabase database, LFFolder folder, LFVolume volume, bool autoRename, Folder_Conflict_Action action)
        {
            using (ZipArchive zip = new ZipArchive(File.OpenRead(m_path), ZipArchiveMode.Read))
            {
                ILFEntry first = null;
                foreach (XElement element in m_root.Elements())
                {
                    ILFEntry made = Create(zip, database, folder, element, volume, autoRename, action);
                    // Only top-level entries count. The first one made is returned even if later
                    // ones are made too.
                    first = first ?? made;
                }
                // An empty briefcase returns the target folder itself.
                return first ?? folder;
            }
        }

        ILFEntry Create(ZipArchive zip, LFDatabase database, LFFolder parent, XElement element, LFVolume volume, bool autoRename, Folder_Conflict_Action action)
        {
            string name = (string)element.Attribute("name");
            ILFHasTemplate entry;
            if (element.Name == "folder")
            {
                // A same-named document gives null here, so a new folder is created and autoRename
                // decides its name.
                LFFolder folder = Existing(database, parent, name) as LFFolder;
                if (folder != null && action == Folder_Conflict_Action.FOLDER_CONFLICT_ACTION_DELETE_AND_IMPORT)
                {
                    // The existing folder and its contents are removed before the imported one is
                    // created.
                    folder.Delete();
                    folder = null;
                }
                // When merging, the existing folder is reused. Its template, fields and comment
                // are then overwritten by SetMetadata.
                if (folder == null)
                {
                    folder = new LFFolderClass();
                    folder.Create(name, parent, autoRename);
                }
                // Field and other child elements are skipped here; they are handled by
                // SetMetadata.
                foreach (XElement child in element.Elements().Where(e => e.Name == "folder" || e.Name == "document"))
                {
                    Create(zip, database, folder, child, volume, autoRename, action);
                }
                entry = folder;
            }
            else
            {
                LFDocument document = new LFDocumentClass();
                // Documents are always created new and never merged, even in a merged folder.
                document.Create(name, parent, volume, autoRename);
                LFDocumentPages pages = document.Pages;
                foreach (XElement page in element.Elements("page"))
                {
                    // Pages are appended in manifest order, so the first page element becomes page
                    // 1.
                    LFPage made = pages.CreateNewPage(pages.Count + 1);
                    if (page.Attribute("image") != null)
                    {
                        made.Image.WriteStream.Write(Part(zip, (string)page.Attribute("image")));
                    }
                    // A page element without a text attribute sets the text to null.
                    made.Text.Text = (string)page.Attribute("text");
                    made.Update();
                }
                XElement edoc = element.Element("edoc");
                if (edoc != null)
                {
                    ILFElectFile file = document.ElectFile;
                    file.Extension = (string)edoc.Attribute("extension");
                    file.MimeType = (string)edoc.Attribute("mimetype");
                    ILFElectFileWriteStream stream = file.WriteStream;
                    stream.Write(Part(zip, (string)edoc.Attribute("file")));
                    // The write stream is committed before the electronic file itself is updated.
                    stream.Update();
                    file.Update();
                }
                entry = document;
            }
            SetMetadata(database, entry, element);
            return entry;
        }

        static ILFEntry Existing(LFDatabase database, LFFolder parent, string name)
        {
            try
            {
                // Any COM error from the lookup, including "not found", is taken as no entry of
                // that name.
                return database.GetEntryByNameAndParent(name, parent);
            }
            catch (COMException)
            {
                return null;
            }
        }

        static void SetMetadata(LFDatabase database, ILFHasTemplate entry, XElement element)
        {
            LFFieldData fields = entry.FieldData;
            string template = (string)element.Attribute("template");
            // The template is applied only if the repository has one of that name, compared
            // without regard to case. Otherwise the entry keeps no template.
            if (template != null && database.GetAllTemplates().Cast<LFTemplate>().Any(t => string.Equals(t.Name, template, StringComparison.OrdinalIgnoreCase)))
            {
                fields.Template = database.GetTemplateByName(template);
            }
            // A field is kept if any template in the repository has a field of that name, not only
            // the entry's own template.
            HashSet<string> known = new HashSet<string>(database.GetAllTemplateFields().Cast<LFTemplateField>().Select(f => f.Name), StringComparer.OrdinalIgnoreCase);
            foreach (XElement field in element.Elements("field").Where(f => known.Contains((string)f.Attribute("name"))))
            {
                string name = (string)field.Attribute("name");
                // The repository's field type decides the parsing. Text that does not parse throws
                // after the entry has already been created.
                object[] values = field.Elements("value").Select(v => Value(fields.get_FieldType(name), v.Value)).ToArray();
                if (fields.get_FieldObject(name).MultiValued)
                {
                    // A multi-valued field takes all stored values.
                    fields.set_Field(name, values);
                }
                else if (values.Length > 0)
                {
                    fields.set_Field(name, values[0]);
                }
            }
            // Field data is committed before the comment and the entry itself.
            fields.Update();
            // An element without a comment attribute sets the comment to null.
            entry.Comment = (string)element.Attribute("comment");
            entry.Update();
        }

        static object Value(Field_Type type, string text)
        {
            switch (type)
            {
                case Field_Type.FIELD_TYPE_DATE:
                case Field_Type.FIELD_TYPE_TIME:
                case Field_Type.FIELD_TYPE_DATE_TIME:
                    // All three date and time types are read with the mode they were written with.
                    return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
                case Field_Type.FIELD_TYPE_NUMERIC:
                    // Invariant culture, so "1.5" parses the same on any server.
                    return double.Parse(text, CultureInfo.InvariantCulture);
                case Field_Type.FIELD_TYPE_LONG_INTEGER:
                    // A value outside the range of the target type throws OverflowException.
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case Field_Type.FIELD_TYPE_SHORT_INTEGER:
                    return short.Parse(text, CultureInfo.InvariantCulture);
                // Any other field type is stored as the text.
                default:
                    return text;
            }
        }

        static byte[] Part(ZipArchive zip, string name)
        {
            // Every part named in the manifest must be present in the archive.
            using (Stream part = zip.GetEntry(name).Open())
            using (MemoryStream data = new MemoryStream())
            {
                part.CopyTo(data);
                return data.ToArray();
            }
        }
    }
}
