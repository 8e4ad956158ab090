namespace Obnevio.Project
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using Obnevio.Serialization;

    /// <summary>
    /// When a saved layout may be used.
    /// </summary>
    public enum LayoutCultureRequirement
    {
        /// <summary>In any culture.</summary>
        None,
        /// <summary>Only in the culture it was saved in (sizes that follow translated texts).</summary>
        SameCulture
    }

    /// <summary>
    /// Keeps the layout of windows and controls (sizes, columns, choices) in the user's layout
    /// file, each under a key.
    /// </summary>
    public class LayoutManager
    {
        private static readonly Version LayoutVersion = new Version(1, 0);
        private readonly string path;
        private readonly Dictionary<string, XmlElement> layouts = new Dictionary<string, XmlElement>();
        private readonly XmlDocument document = new XmlDocument();

        public LayoutManager(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                try
                {
                    document.Load(path);
                    foreach (XmlElement element in document.DocumentElement.SelectNodes("Layout"))
                    {
                        layouts[element.GetAttribute("key")] = element;
                    }
                }
                catch (XmlException)
                {
                    layouts.Clear();
                }
            }
        }

        public bool HasLayout(string key)
        {
            return layouts.ContainsKey(key);
        }

        /// <summary>
        /// Writes the item's layout under the key, in place of the one kept before.
        /// </summary>
        public void SaveLayout(string key, ILfSerializable item)
        {
            XmlDocument layout = new XmlDocument();
            using (XmlWriter writer = layout.CreateNavigator().AppendChild())
            {
                writer.WriteStartElement("Layout");
                writer.WriteAttributeString("key", key);
                writer.WriteAttributeString("culture", CultureInfo.CurrentUICulture.Name);
                writer.WriteAttributeString("version", LayoutVersion.ToString());
                item.WriteXml(writer, null);
                writer.WriteEndElement();
            }
            layouts[key] = layout.DocumentElement;
            Save();
        }

        /// <summary>
        /// Gives the item the layout kept under the key; false when there is none to use.
        /// </summary>
        public bool LoadLayout(string key, ILfSerializable item, LayoutCultureRequirement requirement)
        {
            XmlElement element;
            if (!layouts.TryGetValue(key, out element))
            {
                return false;
            }
            if (requirement == LayoutCultureRequirement.SameCulture && element.GetAttribute("culture") != CultureInfo.CurrentUICulture.Name)
            {
                return false;
            }
            Version version;
            if (!Version.TryParse(element.GetAttribute("version"), out version))
            {
                version = LayoutVersion;
            }
            using (XmlReader reader = new XmlNodeReader(element))
            {
                reader.MoveToContent();
                if (reader.IsEmptyElement)
                {
                    return true;
                }
                reader.ReadStartElement("Layout");
                reader.MoveToContent();
                item.ReadXml(reader, version, null);
            }
            return true;
        }

        private void Save()
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            XmlDocument file = new XmlDocument();
            XmlElement rootElement = file.CreateElement("Layouts");
            file.AppendChild(rootElement);
            foreach (XmlElement element in layouts.Values)
            {
                rootElement.AppendChild(file.ImportNode(element, true));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            file.Save(path);
        }
    }
}
