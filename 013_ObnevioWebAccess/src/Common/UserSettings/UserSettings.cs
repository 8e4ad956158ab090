using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common.UserSettings
{
    /// <summary>
    /// The Web Access settings of one user in one repository: named values ("[SECTION]Name")
    /// that fall back to those set for Everyone. They are kept in the cache directory, one file per
    /// repository and trustee.
    /// </summary>
    public partial class UserSettings
    {
        /// <summary>
        /// The well-known Everyone SID. Its settings are every user's defaults, and it is the one
        /// trustee that never falls back further.
        /// </summary>
        const string EveryoneSid = "S-1-1-0";

        /// <summary>Names of settings written by more than one page.</summary>
        public static class UserSettingsKeyString
        {
            public const string MultiExportApplyAllState = "[WEBACCESS]MultiExportApplyAllState";
            public const string SignBriefcaseOnExport = "[SETTINGS]SignBriefcaseOnExport";
        }

        /// <summary>
        /// One lock for every settings file, so within this process a Load never reads a file while
        /// an Update is writing it.
        /// </summary>
        static readonly object s_fileLock = new object();

        readonly LFDatabase m_database;
        readonly string m_sid;
        readonly string m_path;
        readonly Dictionary<string, string> m_values;
        UserSettings m_everyone;

        UserSettings(LFDatabase database, string sid)
        {
            m_database = database;
            m_sid = sid;
            // Characters illegal in file names are removed so the repository GUID and the SID can
            // serve as a directory name and a file name.
            string directory = Path.Combine(Configuration.GetCacheDirectoryPath(), "UserSettings", StringUtil.RemoveIllegalFileNameChar(database.GUID));
            m_path = Path.Combine(directory, StringUtil.RemoveIllegalFileNameChar(sid) + ".xml");
            // The file is read only once, here. Later writes by another instance for the same
            // trustee are not seen by this one.
            m_values = Load(m_path);
        }

        /// <summary>The settings of the user logged in to the database.</summary>
        public static UserSettings GetUserSettings(LFDatabase database)
        {
            // Each call builds a new instance and reads the file again. The session overload hands
            // out the cached instance instead.
            return new UserSettings(database, database.CurrentConnection.SID);
        }

        /// <summary>The session's (cached) settings of the user logged in to the database.</summary>
        public static UserSettings GetUserSettings(LFDatabase database, WebAccessSession session)
        {
            return session.ConnectionManager.GetUserSettings(database);
        }

        /// <summary>The settings of the database's user: within a request, the session's cached ones.</summary>
        internal static UserSettings Of(LFDatabase database)
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            // Outside a request, or without session state, this reads a fresh instance from disk
            // on every call.
            return context != null && context.Session != null ? ConnectionManager.GetConnectionManager(context.Session).GetUserSettings(database) : GetUserSettings(database);
        }

        static Dictionary<string, string> Load(string path)
        {
            // Names ignore case, so "[settings]X" and "[SETTINGS]X" are one setting. If the file
            // holds a name twice, the later value wins.
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            lock (s_fileLock)
            {
                if (File.Exists(path))
                {
                    foreach (XElement setting in XDocument.Load(path).Root.Elements("Setting"))
                    {
                        values[(string)setting.Attribute("Name")] = setting.Value;
                    }
                }
            }
            return values;
        }

        /// <summary>While set, changes are kept until <see cref="Update"/> is called.</summary>
        public bool WaitToUpdate { get; set; }

        /// <summary>The settings set for Everyone (the defaults of every user).</summary>
        public UserSettings GetEveryoneTrustee
        {
            get
            {
                // The Everyone instance returns itself, so Everyone never loads a second copy of
                // its own file.
                if (m_sid == EveryoneSid)
                {
                    return this;
                }
                // Loaded on first use and kept for the life of this instance.
                return m_everyone ?? (m_everyone = new UserSettings(m_database, EveryoneSid));
            }
        }

        /// <summary>A setting of a trustee's own settings (no fallback).</summary>
        public static string RetrieveAttribute(UserSettings trustee, string name)
        {
            string value;
            lock (trustee.m_values)
            {
                return trustee.m_values.TryGetValue(name, out value) ? value : null;
            }
        }

        public string this[string name]
        {
            get { return GetAttribute(name); }
            set { SetAttribute(name, value); }
        }

        /// <summary>The user's value, else Everyone's, else null.</summary>
        public string GetAttribute(string name)
        {
            string value = RetrieveAttribute(this, name);
            // Only a missing value falls back. An empty string set for the user hides Everyone's
            // value.
            return value != null || m_sid == EveryoneSid ? value : RetrieveAttribute(GetEveryoneTrustee, name);
        }

        public void SetAttribute(string name, string value)
        {
            lock (m_values)
            {
                // Null removes the user's own value, which lets Everyone's value show through
                // again.
                if (value == null)
                {
                    m_values.Remove(name);
                }
                else
                {
                    m_values[name] = value;
                }
            }
            // Each change rewrites the whole file. Set WaitToUpdate before a batch of changes and
            // call Update once at the end.
            if (!WaitToUpdate)
            {
                Update();
            }
        }

        public void RemoveAttribute(string name)
        {
            SetAttribute(name, null);
        }

        /// <summary>An XML document kept as the setting "[section]name"; null when there is none.</summary>
        public XmlDocument GetXmlAttribute(string section, string name)
        {
            // For example, section "OCR" and name "Jobs" give the setting "[OCR]Jobs". Malformed
            // XML makes LoadXml throw.
            string xml = GetAttribute(string.Format("[{0}]{1}", section, name));
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }

        public void SetXmlAttribute(string section, string name, string xml)
        {
            // A null xml removes the setting.
            SetAttribute(string.Format("[{0}]{1}", section, name), xml);
        }

        /// <summary>Writes the settings to their file.</summary>
        public void Update()
        {
            // Clearing the flag here makes later changes write straight away again.
            WaitToUpdate = false;
            XElement root;
            lock (m_values)
            {
                // The snapshot is taken under the values lock, and the file is written afterwards
                // under the file lock only. Ordinal ordering writes the same values in the same
                // order every time. Load ignores the Repository and Trustee attributes.
                root = new XElement("UserSettings", new XAttribute("Repository", m_database.Name), new XAttribute("Trustee", m_sid),
                    m_values.OrderBy(v => v.Key, StringComparer.Ordinal).Select(v => new XElement("Setting", new XAttribute("Name", v.Key), v.Value)));
            }
            lock (s_fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_path));
                new XDocument(root).Save(m_path);
            }
        }

        /// <summary>Every setting of the user (Everyone's first, the user's over them) as a JSON object.</summary>
        public string GetJsonRepresentation()
        {
            Dictionary<string, string> all = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Everyone's values go in first so that the user's own values overwrite them. Names
            // that differ only in case merge into one.
            foreach (UserSettings settings in m_sid == EveryoneSid ? new[] { this } : new[] { GetEveryoneTrustee, this })
            {
                lock (settings.m_values)
                {
                    foreach (KeyValuePair<string, string> value in settings.m_values)
                    {
                        all[value.Key] = value.Value;
                    }
                }
            }
            // The serializer's default length limit is lifted, since large values such as saved
            // XML could otherwise make Serialize throw.
            return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(all);
        }

        #region The user

        /// <summary>
        /// These three read the current connection, not this instance's trustee. The Everyone
        /// instance therefore reports the logged-in user too.
        /// </summary>
        public string AccountName { get { return m_database.CurrentConnection.UserName; } }
        internal string RepositoryName { get { return m_database.Name; } }
        public ILFSecurableTrustee SecurableTrustee { get { return m_database.CurrentConnection.Trustee; } }

        /// <summary>True for a repository account (not a Windows or directory account).</summary>
        public bool IsObnevioAccount { get { return !(SecurableTrustee is ILFDomainAccount); } }

        #endregion

        #region Typed settings

        bool Flag(string name, bool defaultValue)
        {
            string value = GetAttribute(name);
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            // With a true default, anything but a no/false/0 value counts as true. With a false
            // default, only a yes/true/1 value counts as true. An unrecognised value such as
            // "maybe" always gives the default.
            return defaultValue ? !StringUtil.IsNoFalseOrZero(value) : StringUtil.IsYesTrueOrOne(value);
        }

        int Number(string name, int defaultValue)
        {
            int value;
            // A missing value, a value that is not a number, or one outside the int range gives
            // the default. Invariant culture means "1,000" does not parse. Signs are accepted and
            // the range is not checked, so "-5" comes back as -5.
            return int.TryParse(GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public int LeftPanelWidth { get { return Number("[WEBACCESS]LeftPanelWidth", 250); } }
        public int PreviewHeight { get { return Number("[WEBACCESS]PreviewHeight", 300); } }
        public bool GroupListingsByEntryType { get { return Flag("[SETTINGS]ColumnGroupedByFoldersAndDocuments", true); } }
        public bool OpenEdocAsDoc { get { return Flag("[SETTINGS]OpenEdocAsDoc", false); } }
        public bool OpenPDFAsDoc { get { return Flag("[SETTINGS]OpenPDFAsDoc", false); } }
        public int JPEGCompressionQuality { get { return Number("[SETTINGS]JPEGCompressionQuality", 75); } }
        public bool ExportImagePdfA { get { return Flag("[SETTINGS]ExportImagePdfA", false); } }

        public bool ExtractEdocText { get { return Flag("[SETTINGS]ExtractEdocText", true); } }
        public bool AutoExtractTextForOP { get { return Flag("[SETTINGS]AutoExtractTextForOP", true); } }
        public bool UseNativePdfTextExtract { get { return Flag("[SETTINGS]UseNativePdfTextExtract", true); } }
        public bool UseIFilterPdfTextExtract { get { return Flag("[SETTINGS]UseIFilterPdfTextExtract", false); } }
        public bool ImportPdfPages { get { return Flag("[SETTINGS]ImportPDFPages", false); } }
        public bool KeepPdfFileAfterImport { get { return Flag("[SETTINGS]KeepPdfFileAfterImport", true); } }
        public bool IncludePdfAnnotsWhenImportingFile { get { return Flag("[SETTINGS]ImportPDFAnnots", true); } }
        public bool IncludePdfAnnotsWhenGeneratingPages { get { return Flag("[SETTINGS]IncludePDFAnnots", true); } }
        public bool GeneratePagesAsMonochrome { get { return Flag("[SETTINGS]GeneratePagesAsMonochrome", false); } }
        public bool PdfImportMonochrome { get { return Flag("[SETTINGS]PdfImportMonochrome", false); } }

        /// <summary>Dots per inch of pages made from a PDF; null for the PDF's own resolution.</summary>
        public int? PdfImportResolution
        {
            // Zero and negative values both mean no resolution was set.
            get { int value = Number("[SETTINGS]PdfImportResolution", 0); return value > 0 ? value : (int?)null; }
        }

        public bool Search_UseDefaultCollation { get { return Flag("[SETTINGS]UseDefaultCollation", true); } }
        public string Search_CollationRule { get { return GetAttribute("[SETTINGS]SearchCollationRule"); } }
        public bool Search_EnableStemming { get { return Flag("[SETTINGS]EnableStemming", false); } }

        /// <summary>0 speed, 1 balance, 2 accuracy.</summary>
        public int Ocr_Optimization { get { return Number("[OCR]Optimization", 1); } }
        public bool Ocr_Decolumnize { get { return Flag("[OCR]ForceSingleColumn", false); } }
        public bool Ocr_PerformImageEnhancement { get { return Flag("[OCR]ImageEnhancement", false); } }
        public bool Ocr_Deskew { get { return Flag("[OCR]Deskew", true); } }
        public bool Ocr_Despeckle { get { return Flag("[OCR]Despeckle", false); } }
        public int Ocr_SpeckleSize { get { return Number("[OCR]SpeckleSize", 2); } }
        public bool Ocr_RotateImage { get { return Flag("[OCR]RotateImage", false); } }
        /// <summary>0 for automatic rotation, else the degrees to rotate.</summary>
        public int Ocr_RotationType { get { return Number("[OCR]RotationType", 0); } }
        public bool Ocr_HorizLineRemoval { get { return Flag("[OCR]HorizLineRemoval", false); } }
        public bool Ocr_VertLineRemoval { get { return Flag("[OCR]VertLineRemoval", false); } }
        /// <summary>For documents with both pages and an electronic file: "0" electronic file, "1" pages, else neither.</summary>
        public string Ocr_MixedFileChoice { get { return GetAttribute("[OCR]MixedFileChoice"); } }

        /// <summary>The OCR jobs this user started on the given Distributed Processing scheduler.</summary>
        public DpsIntegration.DPSOCRSavedJobs GetCurrentDPSOCRJobs(string schedulerHost)
        {
            // One setting per scheduler host, lower-cased, so "HOST" and "host" share their jobs.
            // A null host gives "[OCR]Jobs_".
            string name = "[OCR]Jobs_" + (schedulerHost ?? string.Empty).ToLowerInvariant();
            // Saving the jobs goes through SetAttribute, so the write obeys WaitToUpdate.
            return new DpsIntegration.DPSOCRSavedJobs(GetAttribute(name), text => SetAttribute(name, text));
        }

        #endregion
    }
}
