namespace Obnevio.Project
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// The name of the setting that changed.
    /// </summary>
    public class StringArgs : EventArgs
    {
        public StringArgs(string stringData)
        {
            this.StringData = stringData;
        }

        public string StringData { get; private set; }
    }

    /// <summary>
    /// A group of named settings, with groups inside it, kept in the user's settings file. The
    /// whole tree is written back to the file on each change.
    /// </summary>
    public class Settings
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Settings> groups = new Dictionary<string, Settings>(StringComparer.OrdinalIgnoreCase);
        private readonly Settings root;
        private readonly string path;
        private readonly string name;

        private Settings(Settings root, string name, string path)
        {
            this.root = root ?? this;
            this.name = name;
            this.path = path;
        }

        /// <summary>
        /// Occurs (on the root) when a setting of any group was set or removed.
        /// </summary>
        public event EventHandler<StringArgs> SettingChanged;

        /// <summary>
        /// The group of the program's own options.
        /// </summary>
        public Settings ApplicationOptions
        {
            get { return this["ApplicationOptions"]; }
        }

        /// <summary>
        /// The group read before the program's windows are made.
        /// </summary>
        public Settings StartupOptions
        {
            get { return this["StartupOptions"]; }
        }

        /// <summary>
        /// The group shared by the programs of the suite.
        /// </summary>
        public Settings CommonOptions
        {
            get { return this["CommonOptions"]; }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The group of that name, made when it is first asked for.
        /// </summary>
        public Settings this[string groupName]
        {
            get
            {
                Settings group;
                if (!groups.TryGetValue(groupName, out group))
                {
                    group = new Settings(root, groupName, null);
                    groups.Add(groupName, group);
                }
                return group;
            }
        }

        /// <summary>
        /// Reads the settings file; a missing or unreadable file gives empty settings that will
        /// be written there.
        /// </summary>
        public static Settings Load(string path)
        {
            Settings settings = new Settings(null, "Settings", path);
            if (File.Exists(path))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(path);
                    settings.Read(document.DocumentElement);
                }
                catch (XmlException)
                {
                    settings.values.Clear();
                    settings.groups.Clear();
                }
            }
            return settings;
        }

        public bool ContainsSetting(string settingName)
        {
            return values.ContainsKey(settingName);
        }

        /// <summary>
        /// The setting's value, or the type's default when it is not set.
        /// </summary>
        public T GetSetting<T>(string settingName)
        {
            return GetSetting<T>(settingName, default(T));
        }

        /// <summary>
        /// The setting's value, or <paramref name="defaultValue"/> when it is not set or can't be
        /// read as a <typeparamref name="T"/>.
        /// </summary>
        public T GetSetting<T>(string settingName, T defaultValue)
        {
            string text;
            if (!values.TryGetValue(settingName, out text))
            {
                return defaultValue;
            }
            try
            {
                return (T)FromText(text, typeof(T));
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is ArgumentException || ex is OverflowException || ex is NotSupportedException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Sets the setting and writes the file; null removes it.
        /// </summary>
        public void SetSetting(string settingName, object value)
        {
            if (value == null)
            {
                Remove(settingName);
                return;
            }
            string text = ToText(value);
            string old;
            if (values.TryGetValue(settingName, out old) && old == text)
            {
                return;
            }
            values[settingName] = text;
            root.Changed(settingName);
        }

        public void Remove(string settingName)
        {
            if (values.Remove(settingName))
            {
                root.Changed(settingName);
            }
        }

        /// <summary>
        /// Writes the whole tree to the settings file.
        /// </summary>
        public void Save()
        {
            if (root != this)
            {
                root.Save();
                return;
            }
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            XmlWriterSettings writerSettings = new XmlWriterSettings { Indent = true };
            string temporary = path + ".tmp";
            using (XmlWriter writer = XmlWriter.Create(temporary, writerSettings))
            {
                writer.WriteStartDocument();
                Write(writer);
                writer.WriteEndDocument();
            }
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.Move(temporary, path);
        }

        private void Changed(string settingName)
        {
            Save();
            if (SettingChanged != null)
            {
                SettingChanged(this, new StringArgs(settingName));
            }
        }

        private void Read(XmlElement element)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }
                string childName = child.GetAttribute("name");
                if (child.Name == "Setting")
                {
                    values[childName] = child.InnerText;
                }
                else if (child.Name == "Group")
                {
                    this[childName].Read(child);
                }
            }
        }

        private void Write(XmlWriter writer)
        {
            writer.WriteStartElement(root == this ? "Settings" : "Group");
            if (root != this)
            {
                writer.WriteAttributeString("name", name);
            }
            foreach (KeyValuePair<string, string> pair in values)
            {
                writer.WriteStartElement("Setting");
                writer.WriteAttributeString("name", pair.Key);
                writer.WriteString(pair.Value);
                writer.WriteEndElement();
            }
            foreach (Settings group in groups.Values)
            {
                group.Write(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Simple values are kept in their invariant text form, others as their XML.
        /// </summary>
        private static string ToText(object value)
        {
            Type type = value.GetType();
            if (value is string)
            {
                return (string)value;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (type.IsPrimitive || type.IsEnum || value is decimal || value is Guid || value is TimeSpan)
            {
                return converter.ConvertToInvariantString(value);
            }
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                new XmlSerializer(type).Serialize(writer, value);
                return writer.ToString();
            }
        }

        private static object FromText(string text, Type type)
        {
            Type valueType = Nullable.GetUnderlyingType(type) ?? type;
            if (valueType == typeof(string) || valueType == typeof(object))
            {
                return text;
            }
            if (valueType == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (valueType.IsPrimitive || valueType.IsEnum || valueType == typeof(decimal) || valueType == typeof(Guid) || valueType == typeof(TimeSpan))
            {
                return TypeDescriptor.GetConverter(valueType).ConvertFromInvariantString(text);
            }
            using (StringReader reader = new StringReader(text))
            {
                return new XmlSerializer(valueType).Deserialize(reader);
            }
        }
    }
}
