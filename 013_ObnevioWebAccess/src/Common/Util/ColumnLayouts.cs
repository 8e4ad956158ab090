using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>A column of a saved layout: its encoding (a column code, or "F:" and a field name), width and sort.</summary>
    public class XmlSingleColumnInfo
    {
        public string Encoding { get; set; }
        public int Width { get; set; }
        /// <summary>1 for the first sort column, 2 for the second...; 0 when not sorted by.</summary>
        public int SortPriority { get; set; }
        public bool SortAscending { get; set; }

        /// <summary>The code of a repository column; null for a field.</summary>
        public string SystemColumnCode
        {
            // Any colon marks a field, so "F:Amount" gives null; a null encoding also gives null.
            get { return Encoding != null && Encoding.Contains(":") ? null : Encoding; }
        }

        internal Column ToColumn()
        {
            // When the encoding does not parse, null is returned and no width is set.
            Column column = Column.Parse(Encoding);
            if (column != null)
            {
                column.Width = Width;
            }
            return column;
        }

        internal XElement ToXml()
        {
            // A null encoding is written as "".
            return new XElement("Column", new XAttribute("Encoding", Encoding ?? ""), new XAttribute("Width", Width),
                new XAttribute("SortPriority", SortPriority), new XAttribute("SortAscending", SortAscending));
        }

        internal static XmlSingleColumnInfo FromXml(XElement element)
        {
            // Missing attributes give width 0, not sorted, ascending; attribute text that is not a
            // number or boolean throws.
            return new XmlSingleColumnInfo
            {
                Encoding = (string)element.Attribute("Encoding"),
                Width = (int?)element.Attribute("Width") ?? 0,
                SortPriority = (int?)element.Attribute("SortPriority") ?? 0,
                SortAscending = (bool?)element.Attribute("SortAscending") ?? true
            };
        }
    }

    /// <summary>The columns of a listing layout.</summary>
    public class XmlLayout
    {
        public XmlLayout(List<XmlSingleColumnInfo> columns)
        {
            // A null list becomes an empty one, so Columns is never null.
            Columns = columns ?? new List<XmlSingleColumnInfo>();
        }

        public List<XmlSingleColumnInfo> Columns { get; private set; }
    }

    /// <summary>The layout of every folder listing.</summary>
    public class XmlAllFoldersLayout : XmlLayout
    {
        public XmlAllFoldersLayout(List<XmlSingleColumnInfo> columns) : base(columns) { }
    }

    /// <summary>The layout of one folder's listing.</summary>
    public class XmlUniqueFolderLayout : XmlLayout
    {
        public XmlUniqueFolderLayout(int folderId, List<XmlSingleColumnInfo> columns) : base(columns)
        {
            FolderId = folderId;
        }

        public int FolderId { get; private set; }
    }

    /// <summary>The layout of search result listings.</summary>
    public class XmlSearchLayout : XmlLayout
    {
        public XmlSearchLayout(List<XmlSingleColumnInfo> columns) : base(columns) { }
    }

    /// <summary>The listing layouts of a user.</summary>
    public interface IXmlColumnDisplayCollection
    {
        XmlLayout GetAllFolders();
        XmlLayout GetSearch();
        /// <summary>The folder's own layout, else the nearest parent folder's, else the one of all folders.</summary>
        XmlLayout GetEffectiveLayoutByLFFolder(LFFolder folder);
        void SetAllFolders(XmlAllFoldersLayout layout);
        void SetFolder(XmlUniqueFolderLayout layout);
        void SetSearch(XmlSearchLayout layout);
    }

    /// <summary>The layouts kept in the user setting "[SETTINGS]ColumnDisplay".</summary>
    internal class XmlColumnDisplayCollection : IXmlColumnDisplayCollection
    {
        readonly XElement m_root;

        public XmlColumnDisplayCollection(string xml)
        {
            // Null or empty XML starts an empty collection; malformed XML throws.
            m_root = string.IsNullOrEmpty(xml) ? new XElement("ColumnDisplay") : XElement.Parse(xml);
        }

        public string Xml { get { return m_root.ToString(SaveOptions.DisableFormatting); } }

        static XmlLayout Read(XElement element)
        {
            // A missing element reads as a layout with no columns.
            return new XmlLayout(element == null ? null : element.Elements("Column").Select(XmlSingleColumnInfo.FromXml).ToList());
        }

        void Write(XName name, XmlLayout layout, int? folderId)
        {
            // The old element is removed first, so each name or folder ID holds at most one
            // layout; the new one is appended last.
            XElement old = folderId.HasValue ? Folder(folderId.Value) : m_root.Element(name);
            if (old != null)
            {
                old.Remove();
            }
            XElement element = new XElement(name, layout.Columns.Select(c => c.ToXml()));
            if (folderId.HasValue)
            {
                element.SetAttributeValue("Id", folderId.Value);
            }
            m_root.Add(element);
        }

        XElement Folder(int id)
        {
            // A folder element without an Id never matches.
            return m_root.Elements("Folder").FirstOrDefault(f => (int?)f.Attribute("Id") == id);
        }

        public XmlLayout GetAllFolders() { return Read(m_root.Element("AllFolders")); }
        public XmlLayout GetSearch() { return Read(m_root.Element("Search")); }

        public XmlLayout GetEffectiveLayoutByLFFolder(LFFolder folder)
        {
            // Walks up the parents; the nearest folder with its own layout wins.
            for (ILFFolder current = folder; current != null; current = current.ParentFolder)
            {
                XElement own = Folder(current.ID);
                if (own != null)
                {
                    return Read(own);
                }
            }
            return GetAllFolders();
        }

        public void SetAllFolders(XmlAllFoldersLayout layout) { Write("AllFolders", layout, null); }
        public void SetFolder(XmlUniqueFolderLayout layout) { Write("Folder", layout, layout.FolderId); }
        public void SetSearch(XmlSearchLayout layout) { Write("Search", layout, null); }
    }

    /// <summary>A named column layout the user can apply.</summary>
    public class XmlProfileDefinition
    {
        public XmlProfileDefinition(string name, List<XmlSingleColumnInfo> columns)
        {
            Name = name;
            Columns = columns;
        }

        public string Name { get; private set; }
        public List<XmlSingleColumnInfo> Columns { get; private set; }

        /// <summary>The columns as "encoding,width,ascending" joined by ";", sorted columns first in their order.</summary>
        public string ColumnsSortedByPriorityLegacyFormat
        {
            get
            {
                // Unsorted columns (priority 0) go last in their own order: priorities 0, 2, 1
                // give the third, the second, then the first column.
                return string.Join(";", Columns.OrderBy(c => c.SortPriority == 0 ? int.MaxValue : c.SortPriority)
                    .Select(c => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", c.Encoding, c.Width, c.SortAscending ? 1 : 0)));
            }
        }
    }

    /// <summary>The column profiles kept in the setting "[SETTINGS]ColumnProfiles" (of the user, or of Everyone).</summary>
    public class XmlAllColumnProfiles
    {
        readonly List<XmlProfileDefinition> m_profiles;

        internal XmlAllColumnProfiles(string xml)
        {
            m_profiles = string.IsNullOrEmpty(xml) ? new List<XmlProfileDefinition>()
                : XElement.Parse(xml).Elements("Profile").Select(p => new XmlProfileDefinition((string)p.Attribute("Name"),
                    p.Elements("Column").Select(XmlSingleColumnInfo.FromXml).ToList())).ToList();
        }

        internal string Xml
        {
            get
            {
                return new XElement("ColumnProfiles", m_profiles.Select(p => new XElement("Profile", new XAttribute("Name", p.Name),
                    p.Columns.Select(c => c.ToXml())))).ToString(SaveOptions.DisableFormatting);
            }
        }

        public List<string> GetAvailableColumnProfileNames()
        {
            return m_profiles.Select(p => p.Name).ToList();
        }

        /// <summary>The profile of that name, or null.</summary>
        public XmlProfileDefinition GetProfileByName(string name)
        {
            // Names are compared case-sensitively; with duplicates the first wins.
            return m_profiles.FirstOrDefault(p => p.Name == name);
        }

        /// <summary>Adds the profile, replacing one of the same name.</summary>
        public void SetProfile(XmlProfileDefinition profile)
        {
            // The replaced profile moves to the end of the list.
            RemoveProfileByName(profile.Name);
            m_profiles.Add(profile);
        }

        public void RemoveProfileByName(string name)
        {
            m_profiles.RemoveAll(p => p.Name == name);
        }
    }

    /// <summary>The listing layouts and column profiles of the session, for the repository logged in to.</summary>
    public partial class WebAccessSession
    {
        XmlColumnDisplayCollection m_columnDisplay;
        XmlAllColumnProfiles m_columnProfiles;
        string m_layoutsRepository;

        /// <summary>
        /// A different logged-in repository drops both caches, so its own settings are read next.
        /// </summary>
        UserSettings.UserSettings LayoutSettings()
        {
            LFDatabase database = ConnectionManager.GetLoggedInRepository();
            if (database == null)
            {
                throw ConnectionManager.Error(LfErrorEnum.LF_E_NOTLOGGEDIN, "You are not logged in.");
            }
            UserSettings.UserSettings settings = ConnectionManager.GetUserSettings(database);
            if (m_layoutsRepository != database.Name)
            {
                m_layoutsRepository = database.Name;
                m_columnDisplay = null;
                m_columnProfiles = null;
            }
            return settings;
        }

        public IXmlColumnDisplayCollection ColumnDisplay
        {
            get
            {
                UserSettings.UserSettings settings = LayoutSettings();
                // Cached until the repository changes; edits stay in memory until
                // UpdateColumnDisplay writes them.
                return m_columnDisplay ?? (m_columnDisplay = new XmlColumnDisplayCollection(settings["[SETTINGS]ColumnDisplay"]));
            }
        }

        public XmlAllColumnProfiles ColumnProfiles
        {
            get
            {
                UserSettings.UserSettings settings = LayoutSettings();
                return m_columnProfiles ?? (m_columnProfiles = new XmlAllColumnProfiles(UserSettings.UserSettings.RetrieveAttribute(settings, "[SETTINGS]ColumnProfiles")));
            }
        }

        /// <summary>The profiles saved for everyone (read each time).</summary>
        public XmlAllColumnProfiles ColumnProfilesEveryone
        {
            // Built anew on each read, so edits to it are not kept and UpdateColumnProfiles does
            // not save them.
            get { return new XmlAllColumnProfiles(UserSettings.UserSettings.RetrieveAttribute(LayoutSettings().GetEveryoneTrustee, "[SETTINGS]ColumnProfiles")); }
        }

        /// <summary>Saves the changed layouts to the user's settings.</summary>
        public void UpdateColumnDisplay()
        {
            // The cast holds because ColumnDisplay only ever returns an
            // XmlColumnDisplayCollection.
            LayoutSettings()["[SETTINGS]ColumnDisplay"] = ((XmlColumnDisplayCollection)ColumnDisplay).Xml;
        }

        /// <summary>Saves the changed column profiles to the user's settings.</summary>
        public void UpdateColumnProfiles()
        {
            // Writes the cached profiles, including ones never changed in this session.
            LayoutSettings()["[SETTINGS]ColumnProfiles"] = ColumnProfiles.Xml;
        }
    }
}
