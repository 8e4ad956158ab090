/*
 * Keeps the user's history filters as a list and stores them in one XML file under a fixed
 * subfolder of the roaming application-data folder. Save writes a "Filters" root element that
 * holds each filter's own XML. Load finds that root and lets each HistoryFilter read its own
 * element in turn. Filters are looked up and replaced by name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace WebAdminQuickFieldsAgentInterface
{
    public class HistoryFilterCollection : List<HistoryFilter>
    {
        public HistoryFilterCollection()
        {
        }

        /// <summary>
        /// Any failure, such as a missing folder permission or an I/O error, is swallowed, so
        /// callers get no signal that nothing was saved. Load() has no such guard.
        /// </summary>
        public void Save()
        {
            try
            {
                Save("HistoryFilter.xml");
            }
            catch
            {
            }
        }

        public void Save(string filename)
        {
            string dataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            dataPath = Path.Combine(dataPath, @"Obnevio\Quick Fields Agent");
            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }
            dataPath = Path.Combine(dataPath, filename);

            // FileMode.Create truncates an existing file, so the file always holds exactly the
            // current list.
            using (FileStream fs = new FileStream(dataPath, FileMode.Create, FileAccess.Write,
                                                    FileShare.Delete))
            {
                using (XmlTextWriter writer = new XmlTextWriter(fs, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartElement("Filters");
                    foreach (HistoryFilter filter in this)
                        filter.WriteXml(writer, null);
                    writer.WriteEndElement();
                }
            }
        }

        public void Load()
        {
            Load("HistoryFilter.xml");
        }

        public void Load(string filename)
        {
            string dataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            dataPath = Path.Combine(dataPath, @"Obnevio\Quick Fields Agent");
            dataPath = Path.Combine(dataPath, filename);
            // A missing file leaves the collection unchanged. Load never clears the list first, so
            // loading twice appends the same filters again.
            if (File.Exists(dataPath))
            {
                using (FileStream fs = new FileStream(dataPath, FileMode.Open, FileAccess.Read,
                                                        FileShare.Read | FileShare.Write | FileShare.Delete))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.IgnoreComments = true;
                    settings.IgnoreProcessingInstructions = true;
                    settings.IgnoreWhitespace = true;
                    using (XmlReader reader = XmlReader.Create(fs, settings))
                    {
                        if (reader.ReadToFollowing("Filters"))
                        {
                            //don't look for inner element if you could be passing the last element.
                            if (reader.IsEmptyElement)
                                reader.Read();
                            else
                            {
                                // Steps onto the first child, which must be a Filter element,
                                // because ReadXml ignores anything else and would leave the reader
                                // in place.
                                reader.Read();
                                do
                                {
                                    HistoryFilter filter = new HistoryFilter();
                                    // Each ReadXml call consumes one whole Filter element,
                                    // including its end tag, and that is what moves the loop to
                                    // the next sibling or to the Filters end tag.
                                    filter.ReadXml(reader, null, null);
                                    this.Add(filter);
                                } while (reader.Name != "Filters" && reader.NodeType != XmlNodeType.None);
                                reader.ReadEndElement();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first filter whose name matches, ignoring case, or null when none matches.
        /// When a load produced duplicate names, later entries are never returned.
        /// </summary>
        internal HistoryFilter GetFilter(string filterName)
        {
            foreach(HistoryFilter filter in this)
            {
                if (string.Equals(filter.Name, filterName, StringComparison.OrdinalIgnoreCase))
                    return filter;
            }
            return null;
        }

        /// <summary>
        /// Replaces the first case-insensitive name match in place, keeping its position, or
        /// appends the filter when none matches.
        /// </summary>
        internal void SetFilter(HistoryFilter filter)
        {
            for (var i = 0; i < this.Count; i++)
            {
                HistoryFilter existingFilter = this[i];
                if (string.Equals(filter.Name, existingFilter.Name, StringComparison.OrdinalIgnoreCase))
                {
                    this[i] = filter;
                    return;
                }
            }

            this.Add(filter);
        }
    }
}
