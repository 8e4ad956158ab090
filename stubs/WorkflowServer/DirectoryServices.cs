// Stand-in for the workflow server's trustee directories (Obnevio.Workflow.Objects.DirectoryServices:
// TrusteeDirectory, Trustee, TrusteeSearchResult, ...): each directory of the seed holds its trustees,
// which can be searched, read and changed. A trustee's qualified name is "directory\account".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Obnevio.Workflow.Objects.DirectoryServices
{
    public enum TrusteeDirectoryType
    {
        LASDirectory,
        ActiveDirectory,
    }

    public enum TrusteePropertyType
    {
        String,
        DirectoryObject,
    }

    public class TrusteeDirectorySettings
    {
        public string Repository { get; set; }
    }

    /// <summary>
    /// A property a directory keeps for its trustees.
    /// </summary>
    public class TrusteeProperty
    {
        internal TrusteeProperty(string name, string display, TrusteePropertyType type, bool isReadOnly, bool isAdditional)
        {
            Name = name;
            Display = display;
            PropertyType = type;
            IsReadOnly = isReadOnly;
            IsAdditionalProperty = isAdditional;
        }

        public string Name { get; private set; }

        public string Display { get; private set; }

        public TrusteePropertyType PropertyType { get; private set; }

        public bool IsReadOnly { get; private set; }

        public bool IsAdditionalProperty { get; private set; }
    }

    /// <summary>
    /// The properties of a directory: the standard ones, then those its seed entry lists in AdditionalProperties.
    /// </summary>
    public class TrusteeDirectoryProperties
    {
        internal TrusteeDirectoryProperties(string additional)
        {
            AccountNameProperty = new TrusteeProperty("AccountName", "Account name", TrusteePropertyType.String, true, false);
            DisplayNameProperty = new TrusteeProperty("DisplayName", "Display name", TrusteePropertyType.String, false, false);
            EmailProperty = new TrusteeProperty("Email", "Email", TrusteePropertyType.String, false, false);
            FolderProperty = new TrusteeProperty("WorkingFolder", "Working folder", TrusteePropertyType.String, false, false);
            ManagerProperty = new TrusteeProperty("Manager", "Manager", TrusteePropertyType.DirectoryObject, false, false);
            AdditionalProperties = (additional ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => new TrusteeProperty(p.Trim(), p.Trim(), TrusteePropertyType.String, false, true)).ToList();
        }

        public TrusteeProperty AccountNameProperty { get; private set; }

        public TrusteeProperty DisplayNameProperty { get; private set; }

        public TrusteeProperty EmailProperty { get; private set; }

        public TrusteeProperty FolderProperty { get; private set; }

        public TrusteeProperty ManagerProperty { get; private set; }

        public IEnumerable<TrusteeProperty> AdditionalProperties { get; private set; }

        public IEnumerable<TrusteeProperty> EnumerateProperties()
        {
            return new[] { AccountNameProperty, DisplayNameProperty, EmailProperty, FolderProperty, ManagerProperty }.Concat(AdditionalProperties);
        }
    }

    /// <summary>
    /// A directory of users and groups known to the workflow server.
    /// </summary>
    public class TrusteeDirectory : ServerItem
    {
        internal List<Dictionary<string, string>> Trustees = new List<Dictionary<string, string>>();

        public string DisplayName { get { return Name; } }

        /// <summary>
        /// Gets the directory's qualified name (its QualifiedName value, else its name).
        /// </summary>
        public string QualifiedName { get { return this["QualifiedName"] ?? Name; } }

        public string Domain { get { return this["Domain"]; } }

        public TrusteeDirectoryType Type
        {
            get { return this["Type"] == null ? TrusteeDirectoryType.LASDirectory : (TrusteeDirectoryType)Enum.Parse(typeof(TrusteeDirectoryType), this["Type"]); }
        }

        public TrusteeDirectorySettings Settings
        {
            get { return new TrusteeDirectorySettings { Repository = this["Repository"] }; }
        }

        public TrusteeDirectoryProperties Properties
        {
            get { return new TrusteeDirectoryProperties(this["AdditionalProperties"]); }
        }

        internal override void LoadChildren(XElement element)
        {
            foreach (XElement trustee in element.Elements("Trustee"))
            {
                Trustees.Add(trustee.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value, StringComparer.OrdinalIgnoreCase));
            }
        }

        internal override ServerItem Copy(WorkflowConnection connection)
        {
            TrusteeDirectory copy = (TrusteeDirectory)base.Copy(connection);
            if (connection == null)
            {
                // A stored copy keeps the trustees of the directory it replaces.
                TrusteeDirectory stored = (TrusteeDirectory)Server.Registry(typeof(TrusteeDirectory).Name).FirstOrDefault(d => d.Id == Id);
                copy.Trustees = stored == null ? new List<Dictionary<string, string>>() : stored.Trustees;
            }
            return copy;
        }

        /// <summary>
        /// Finds the trustees whose account name, display name or email (or the given property) contains the text.
        /// </summary>
        public IEnumerable<TrusteeSearchResult> Search(string propertyName, string text)
        {
            string[] properties = propertyName == null ? new[] { "AccountName", "DisplayName", "Email" } : new[] { propertyName };
            lock (Server)
            {
                return Trustees.Where(t => properties.Any(p => t.ContainsKey(p) && t[p].IndexOf(text ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0))
                    .Select(t => new TrusteeSearchResult(new Trustee(this, t))).ToList();
            }
        }

        /// <returns>The trustee, or null when the directory has none of that name and <paramref name="throwIfNotFound"/> is false.</returns>
        public Trustee GetTrusteeByQualifiedName(string qualifiedName, bool throwIfNotFound = false)
        {
            lock (Server)
            {
                Dictionary<string, string> found = Trustees.FirstOrDefault(t => string.Equals(QualifiedName + "\\" + t["AccountName"], qualifiedName, StringComparison.OrdinalIgnoreCase));
                if (found == null && throwIfNotFound)
                {
                    throw new WfsoObjectNotFoundException(typeof(Trustee).Name, qualifiedName);
                }
                return found == null ? null : new Trustee(this, found);
            }
        }
    }

    /// <summary>
    /// A user or group of a directory. Property changes are kept locally until <see cref="Update"/>.
    /// </summary>
    public class Trustee
    {
        private Dictionary<string, string> values;

        internal Trustee(TrusteeDirectory directory, Dictionary<string, string> stored)
        {
            Directory = directory;
            values = new Dictionary<string, string>(stored, StringComparer.OrdinalIgnoreCase);
        }

        public TrusteeDirectory Directory { get; private set; }

        public string AccountName { get { return GetPropertyValue("AccountName"); } }

        public string QualifiedName { get { return Directory.QualifiedName + "\\" + AccountName; } }

        public string DisplayName { get { return GetPropertyValue("DisplayName") ?? AccountName; } }

        public string Email { get { return GetPropertyValue("Email"); } }

        public string WorkingFolder { get { return GetPropertyValue("WorkingFolder"); } }

        public bool IsGroup { get { return GetPropertyValue("IsGroup") == "true"; } }

        /// <summary>
        /// Gets the trustees named, one qualified name a line, in the Manager property.
        /// </summary>
        public IEnumerable<Trustee> Managers { get { return Resolve(GetPropertyValue("Manager")); } }

        /// <summary>
        /// Gets the groups named, one qualified name a line, in the MemberOf property.
        /// </summary>
        public IEnumerable<Trustee> Groups { get { return Resolve(GetPropertyValue("MemberOf")); } }

        public IEnumerable<Trustee> GroupMembers
        {
            get
            {
                lock (Directory.Server)
                {
                    return Directory.Trustees.Select(t => new Trustee(Directory, t)).Where(t => t.Groups.Any(g => g.QualifiedName == QualifiedName)).ToList();
                }
            }
        }

        public string GetPropertyValue(string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        public void SetPropertyValue(string name, string value)
        {
            values[name] = value;
        }

        public void Update()
        {
            lock (Directory.Server)
            {
                Dictionary<string, string> stored = Stored();
                stored.Clear();
                foreach (KeyValuePair<string, string> value in values)
                {
                    stored[value.Key] = value.Value;
                }
            }
        }

        public void Refresh()
        {
            lock (Directory.Server)
            {
                values = new Dictionary<string, string>(Stored(), StringComparer.OrdinalIgnoreCase);
            }
        }

        public override string ToString()
        {
            return DisplayName;
        }

        private Dictionary<string, string> Stored()
        {
            TrusteeDirectory stored = (TrusteeDirectory)Directory.Server.Registry(typeof(TrusteeDirectory).Name).FirstOrDefault(d => d.Id == Directory.Id);
            Dictionary<string, string> found = stored == null ? null : stored.Trustees.FirstOrDefault(t => string.Equals(t["AccountName"], AccountName, StringComparison.OrdinalIgnoreCase));
            if (found == null)
            {
                throw new WfsoObjectNotFoundException(typeof(Trustee).Name, QualifiedName);
            }
            return found;
        }

        private IEnumerable<Trustee> Resolve(string names)
        {
            return (names ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => Directory.GetTrusteeByQualifiedName(n.Trim())).Where(t => t != null).ToList();
        }
    }

    /// <summary>
    /// A trustee found by a search.
    /// </summary>
    public class TrusteeSearchResult
    {
        private readonly Trustee trustee;

        internal TrusteeSearchResult(Trustee trustee)
        {
            this.trustee = trustee;
        }

        public string AccountName { get { return trustee.AccountName; } }

        public string DisplayName { get { return trustee.DisplayName; } }

        public string QualifiedName { get { return trustee.QualifiedName; } }

        public bool IsGroup { get { return trustee.IsGroup; } }

        public string ProviderName { get { return trustee.Directory.DisplayName; } }

        public Trustee GetTrustee()
        {
            return trustee.Directory.GetTrusteeByQualifiedName(QualifiedName);
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    public static class TrusteeUtilites
    {
        /// <summary>
        /// Searches the directories (all of the server's when null) in turn.
        /// </summary>
        public static IList<TrusteeSearchResult> Search(WorkflowConnection connection, string propertyName, string text, IEnumerable<TrusteeDirectory> directories)
        {
            return (directories ?? connection.Settings.Directories.GetAllItems()).SelectMany(d => d.Search(propertyName, text)).ToList();
        }
    }

    public static class UserFactory
    {
        /// <returns>The directory part of a trustee's qualified name, or null when it has none.</returns>
        public static string ParseProvider(string qualifiedName)
        {
            int separator = qualifiedName == null ? -1 : qualifiedName.LastIndexOf('\\');
            return separator < 0 ? null : qualifiedName.Substring(0, separator);
        }
    }
}
