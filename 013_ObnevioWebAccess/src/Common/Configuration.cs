using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using System.Xml.Linq;
using Obnevio.WebAccess.Common.DpsAndOcr;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common
{
    /// <summary>Whether the authentication-profile cookie may be written by the login pages.</summary>
    public enum CookieAuthenticationMode
    {
        None,
        AlwaysEncrypt
    }

    /// <summary>How an auto logon profile signs in.</summary>
    public enum AutoLogonType
    {
        Normal,
        Windows
    }

    /// <summary>A logon profile of a repository: stored credentials, or a prompt.</summary>
    public interface IAutoLogon
    {
        string ProfileName { get; }
        string UserName { get; }
        bool PromptForLogin { get; }
    }

    /// <summary>One repository the site offers, as configured.</summary>
    public interface IRepositoryConfiguration
    {
        string RepositoryName { get; }
        string ServerName { get; }
        bool UseSSL { get; }
        bool Default { get; }
        bool AllowConnectionSharing { get; }
        bool IsClassicLicenseRegime { get; }
        bool UseWX { get; set; }
        /// <summary>The profile used when a user asks to be logged on automatically; null when none.</summary>
        IAutoLogon AutoLogon { get; }
        ICollection<IAutoLogon> Profiles { get; }
        IAutoLogon GetProfileByName(string name);
    }

    /// <summary>
    /// The site configuration. An abstract class rather than an interface, because callers reach
    /// its static members through this name too.
    /// </summary>
    public abstract class IConfiguration
    {
        public abstract string[] InstalledLanguages { get; }
        public abstract CookieAuthenticationMode CookieAuthenticationMode { get; }
        public abstract bool ShowWindowsAuthenticationOption { get; }
        public abstract MailSettings MailSettings { get; }
        public abstract ILoggingOptions LoggingOptions { get; }
        public abstract LIGSIntegrationSettings LIGSIntegrationSettings { get; }
        public abstract DistributedProcessingSettings DistributedProcessingSettings { get; }
        public abstract WebAdminIntegrationSettings WebAdminIntegrationSettings { get; }
        public abstract DocuSignConversionSettings DocuSignConversionSettings { get; }
        /// <summary>The account Web Access sends envelopes to the signing service with.</summary>
        public abstract DocusignIntegration.DocuSignSettings DocuSignSettings { get; }
        public abstract ImageSizeSettings ImageSizeSettings { get; }
        public abstract ScanningSettings ScanningSettings { get; }
        public abstract IEnumerable<IRepositoryConfiguration> GetRepositories();
        /// <summary>Throws when the name is not a configured repository.</summary>
        public abstract void ValidateRepository(string repositoryName);
        public abstract void Save();

        public static bool TryRetrieveRepositoryConfiguration(string repositoryName, out IRepositoryConfiguration configuration)
        {
            // Repository names are matched without regard to case, and the first match wins. This
            // reads the current configuration, so a changed file is reloaded first.
            configuration = Configuration.GetConfiguration().GetRepositories()
                .FirstOrDefault(r => string.Equals(r.RepositoryName, repositoryName, StringComparison.OrdinalIgnoreCase));
            return configuration != null;
        }
    }

    /// <summary>
    /// The configuration kept in Config/WebAccessConfig.xml under the site. Each setting is an
    /// attribute or element of that file; a missing one takes its default.
    /// </summary>
    public sealed class Configuration : IConfiguration
    {
        const string FileName = "WebAccessConfig.xml";
        /// <summary>
        /// Guards both the cached instance and the write time it was loaded at.
        /// </summary>
        static readonly object s_lock = new object();
        static Configuration s_configuration;
        static DateTime s_loadedWriteTime;

        readonly string m_path;
        readonly XDocument m_document;

        Configuration(string path)
        {
            m_path = path;
            // Without the file, every setting takes its default. Save then creates the file.
            m_document = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("WebAccessConfiguration"));
        }

        /// <summary>The configuration, read again when its file has changed.</summary>
        public static IConfiguration GetConfiguration()
        {
            lock (s_lock)
            {
                string path = Path.Combine(GetConfigDirectoryPath(), FileName);
                // A missing file counts as DateTime.MinValue. Any change of time, not only a later
                // one, triggers a reload.
                DateTime written = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                if (s_configuration == null || s_configuration.m_path != path || written != s_loadedWriteTime)
                {
                    // A reload replaces the instance. Anyone holding the old instance, or a
                    // section taken from it, keeps reading and writing the old document, and
                    // unsaved edits there are not carried over.
                    s_configuration = new Configuration(path);
                    s_loadedWriteTime = written;
                }
                return s_configuration;
            }
        }

        XElement Root { get { return m_document.Root; } }
        /// <summary>
        /// Each call goes through GetConfiguration, so the static settings see a reloaded file.
        /// With no Settings element this is null, and Attribute then returns the defaults.
        /// </summary>
        static XElement Settings { get { return ((Configuration)GetConfiguration()).Root.Element("Settings"); } }

        internal static string Attribute(XElement element, string name, string defaultValue)
        {
            XAttribute attribute = element == null ? null : element.Attribute(name);
            return attribute == null ? defaultValue : attribute.Value;
        }

        internal static bool Flag(XElement element, string name, bool defaultValue)
        {
            string value = Attribute(element, name, null);
            // Once the attribute is present, the default no longer applies. The result is whatever
            // IsYesTrueOrOne gives for the text.
            return value == null ? defaultValue : StringUtil.IsYesTrueOrOne(value);
        }

        internal static int Number(XElement element, string name, int defaultValue)
        {
            int value;
            // Missing or unparsable text gives the default. For example, "1,000" gives the
            // default, because thousands separators are not allowed.
            return int.TryParse(Attribute(element, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        internal XElement Section(string name)
        {
            // Reading a section adds the element to the document if it is missing. The next Save
            // then writes it, even if empty.
            XElement section = Root.Element(name);
            if (section == null)
            {
                section = new XElement(name);
                Root.Add(section);
            }
            return section;
        }

        #region Site paths and switches

        /// <summary>The site's physical directory (where the licence file is looked for).</summary>
        public static string GetInstallPath()
        {
            // Outside a hosted site, the WEBACCESS_SITE_DIR variable is used, then the application
            // base directory.
            string path = HostingEnvironment.IsHosted ? HostingEnvironment.ApplicationPhysicalPath : Environment.GetEnvironmentVariable("WEBACCESS_SITE_DIR");
            if (string.IsNullOrEmpty(path))
            {
                path = AppDomain.CurrentDomain.BaseDirectory;
            }
            // The path always ends with a separator, so a file name can be appended directly.
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }

        static string GetConfigDirectoryPath()
        {
            return Path.Combine(GetInstallPath(), "Config");
        }

        /// <summary>Uploads, exports and logs of the site; emptied when the application starts.</summary>
        public static string GetTempDirectoryPath()
        {
            // CreateDirectory does nothing for an existing directory, so every call makes sure the
            // directory is there.
            return EnsureDirectory(Attribute(Settings, "TempDirectory", Path.Combine(Path.GetTempPath(), "WebAccess")));
        }

        /// <summary>The metadata cache.</summary>
        public static string GetCacheDirectoryPath()
        {
            return EnsureDirectory(Attribute(Settings, "CacheDirectory", Path.Combine(Path.GetTempPath(), "WebAccessCache")));
        }

        static string EnsureDirectory(string path)
        {
            System.IO.Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The help page of a topic, e.g. "#Image%20Annotations.htm".</summary>
        public static string GetHelpUrl(string topic)
        {
            // The topic is appended as is. "help/index.htm" with "#Image%20Annotations.htm" gives
            // "help/index.htm#Image%20Annotations.htm".
            return Attribute(Settings, "HelpUrl", "help/index.htm") + topic;
        }

        public static int PDFPageLimit { get { return Number(Settings, "PDFPageLimit", 500); } }
        public static bool ValidateReferrer { get { return Flag(Settings, "ValidateReferrer", true); } }
        public static bool EnableViewStateKey { get { return Flag(Settings, "EnableViewStateKey", true); } }
        public static bool CheckRequestVerificationToken { get { return Flag(Settings, "CheckRequestVerificationToken", true); } }

        #endregion

        #region IConfiguration

        public override string[] InstalledLanguages
        {
            get
            {
                // "en-US; fr-FR" gives ["en-US", "fr-FR"]. An attribute that is present but empty
                // gives an empty array, not the default.
                return Attribute(Root.Element("Settings"), "InstalledLanguages", "en-US")
                    .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
            }
        }

        public override CookieAuthenticationMode CookieAuthenticationMode
        {
            get
            {
                CookieAuthenticationMode mode;
                // Names are matched without regard to case. Enum.TryParse also accepts numbers, so
                // "1" gives AlwaysEncrypt. Anything else gives None.
                return Enum.TryParse(Attribute(Root.Element("Settings"), "CookieAuthenticationMode", ""), true, out mode) ? mode : CookieAuthenticationMode.None;
            }
        }

        public override bool ShowWindowsAuthenticationOption { get { return Flag(Root.Element("Settings"), "ShowWindowsAuthenticationOption", false); } }
        /// <summary>
        /// Each section getter returns a new wrapper over the same element. Setters therefore
        /// change the document directly, and Save persists the change.
        /// </summary>
        public override MailSettings MailSettings { get { return new MailSettings(Section("MailSettings")); } }
        public override ILoggingOptions LoggingOptions { get { return new LoggingOptions(Section("Logging")); } }
        public override LIGSIntegrationSettings LIGSIntegrationSettings { get { return new LIGSIntegrationSettings(Section("LIGSIntegration")); } }
        public override DistributedProcessingSettings DistributedProcessingSettings { get { return new DistributedProcessingSettings(Section("DistributedProcessing")); } }
        public override WebAdminIntegrationSettings WebAdminIntegrationSettings { get { return new WebAdminIntegrationSettings(Section("WebAdminIntegration")); } }
        public override DocuSignConversionSettings DocuSignConversionSettings { get { return new DocuSignConversionSettings(Section("DocuSignConversion")); } }
        public override DocusignIntegration.DocuSignSettings DocuSignSettings
        {
            get
            {
                XElement section = Section("DocuSign");
                // An absent attribute gives null here, with no default. UseCustomAPIUrl is set
                // only by "true" in any case, not by the other values Flag accepts.
                Func<string, string> value = name => section == null ? null : (string)section.Attribute(name);
                return new DocusignIntegration.DocuSignSettings
                {
                    APIUserEmail = value("APIUserEmail"),
                    Password = value("Password"),
                    PasswordEncrypted = value("PasswordEncrypted"),
                    APIAccountId = value("APIAccountId"),
                    APIAccountIdEncrypted = value("APIAccountIdEncrypted"),
                    IntegratorsKey = value("IntegratorsKey"),
                    UseCustomAPIUrl = string.Equals(value("UseCustomAPIUrl"), "true", StringComparison.OrdinalIgnoreCase),
                    APIUrl = value("APIUrl")
                };
            }
        }
        public override ImageSizeSettings ImageSizeSettings { get { return new ImageSizeSettings(Section("ImageSize")); } }
        public override ScanningSettings ScanningSettings { get { return new ScanningSettings(Section("Scanning")); } }

        public override IEnumerable<IRepositoryConfiguration> GetRepositories()
        {
            XElement repositories = Root.Element("Repositories");
            if (repositories == null)
            {
                // With no Repositories element, no repository is configured, and
                // ValidateRepository refuses every name.
                return new IRepositoryConfiguration[0];
            }
            // The list is fixed at this call, but each wrapper reads its element live.
            return repositories.Elements("Repository").Select(r => (IRepositoryConfiguration)new RepositoryConfiguration(r)).ToList();
        }

        /// <summary>
        /// The dialogs that read their query as JSON (the entry picker, the recycled items) are
        /// passed the name quoted, e.g. "Repository" with its quotes: that name is the one inside.
        /// </summary>
        public override void ValidateRepository(string repositoryName)
        {
            IRepositoryConfiguration configuration;
            // Quotes are stripped only when the name both starts and ends with one. For example,
            // "\"Sales\"" becomes "Sales", with any JSON escapes inside resolved.
            if (repositoryName != null && repositoryName.Length > 1 && repositoryName[0] == '"' && repositoryName[repositoryName.Length - 1] == '"')
            {
                try
                {
                    // If deserializing fails, the quoted text is looked up as it stands.
                    repositoryName = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<string>(repositoryName);
                }
                catch (ArgumentException)
                {
                }
            }
            if (!TryRetrieveRepositoryConfiguration(repositoryName, out configuration))
            {
                throw new ArgumentException(string.Format("The repository '{0}' is not configured.", repositoryName));
            }
        }

        public override void Save()
        {
            lock (s_lock)
            {
                // The lock keeps a concurrent GetConfiguration from reading the write time between
                // the save and its recording.
                m_document.Save(m_path);
                // Recording the new write time stops the next GetConfiguration from reloading the
                // file this instance has just saved.
                s_loadedWriteTime = File.GetLastWriteTimeUtc(m_path);
            }
        }

        #endregion

        sealed class LogonProfile : IAutoLogon
        {
            readonly XElement m_element;
            public LogonProfile(XElement element) { m_element = element; }
            /// <summary>
            /// An AutoLogon element without a name is called "WAAutoLogonProfile". A Profile
            /// element without one gets "".
            /// </summary>
            public string ProfileName { get { return Attribute(m_element, "Name", m_element.Name == "AutoLogon" ? "WAAutoLogonProfile" : ""); } }
            public string UserName { get { return Attribute(m_element, "UserName", ""); } }
            /// <summary>Stored encrypted when the PasswordEncrypted flag is set.</summary>
            public string Password
            {
                get
                {
                    string password = Attribute(m_element, "Password", "");
                    // The stored text is decrypted only when PasswordEncrypted is set; otherwise
                    // it is returned as stored.
                    return Flag(m_element, "PasswordEncrypted", false) ? StringUtil.DecryptPassword(password) : password;
                }
            }
            public bool PromptForLogin { get { return Flag(m_element, "PromptForLogin", false); } }
            public AutoLogonType Type
            {
                // A missing or unknown type gives Normal.
                get { AutoLogonType type; return Enum.TryParse(Attribute(m_element, "Type", ""), true, out type) ? type : AutoLogonType.Normal; }
            }
        }

        sealed class RepositoryConfiguration : IRepositoryConfiguration
        {
            readonly XElement m_element;
            public RepositoryConfiguration(XElement element) { m_element = element; }
            public string RepositoryName { get { return Attribute(m_element, "Name", ""); } }
            /// <summary>
            /// An absent Server attribute means "localhost".
            /// </summary>
            public string ServerName { get { return Attribute(m_element, "Server", "localhost"); } }
            public bool UseSSL { get { return Flag(m_element, "UseSSL", false); } }
            public bool Default { get { return Flag(m_element, "Default", false); } }
            /// <summary>
            /// These two default to true, unlike the other flags here.
            /// </summary>
            public bool AllowConnectionSharing { get { return Flag(m_element, "AllowConnectionSharing", true); } }
            public bool IsClassicLicenseRegime { get { return Flag(m_element, "ClassicLicenseRegime", true); } }
            public bool UseWX
            {
                get { return Flag(m_element, "UseWX", false); }
                // This writes into the configuration document; it is persisted only when that
                // configuration is saved.
                set { m_element.SetAttributeValue("UseWX", value ? "true" : "false"); }
            }
            public IAutoLogon AutoLogon
            {
                get { XElement autoLogon = m_element.Element("AutoLogon"); return autoLogon == null ? null : new LogonProfile(autoLogon); }
            }
            public ICollection<IAutoLogon> Profiles
            {
                get { return m_element.Elements("Profile").Select(p => (IAutoLogon)new LogonProfile(p)).ToList(); }
            }
            public IAutoLogon GetProfileByName(string name)
            {
                // The AutoLogon profile is checked first, so it wins over a Profile of the same
                // name. Names are compared without regard to case.
                if (AutoLogon != null && string.Equals(AutoLogon.ProfileName, name, StringComparison.OrdinalIgnoreCase))
                {
                    return AutoLogon;
                }
                return Profiles.FirstOrDefault(p => string.Equals(p.ProfileName, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>The stored password and logon type of a profile, for the connection manager.</summary>
        internal static string GetProfilePassword(IAutoLogon profile)
        {
            // Only profiles read from this file carry a password and type. Any other
            // implementation gives "" and Normal.
            LogonProfile logonProfile = profile as LogonProfile;
            return logonProfile == null ? "" : logonProfile.Password;
        }

        internal static AutoLogonType GetProfileType(IAutoLogon profile)
        {
            LogonProfile logonProfile = profile as LogonProfile;
            return logonProfile == null ? AutoLogonType.Normal : logonProfile.Type;
        }
    }

    /// <summary>A section of the configuration file read and written through its attributes.</summary>
    public abstract class ConfigurationSection
    {
        protected readonly XElement Element;
        protected ConfigurationSection(XElement element) { Element = element; }
        protected string Get(string name, string defaultValue) { return Configuration.Attribute(Element, name, defaultValue); }
        protected bool Get(string name, bool defaultValue) { return Configuration.Flag(Element, name, defaultValue); }
        protected int Get(string name, int defaultValue) { return Configuration.Number(Element, name, defaultValue); }
        protected void Set(string name, object value)
        {
            // Booleans are written as "true" or "false", other values in invariant culture. A null
            // value is written as an empty attribute, which then reads back as "" rather than the
            // default.
            Element.SetAttributeValue(name, value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>Integration with the image server (LIGS).</summary>
    public class LIGSIntegrationSettings : ConfigurationSection
    {
        public LIGSIntegrationSettings(XElement element) : base(element) { }
        public bool Enabled { get { return Get("Enabled", false); } set { Set("Enabled", value); } }
        public string BaseURL { get { return Get("BaseURL", ""); } set { Set("BaseURL", value); } }
        public string SharedSecret { get { return Get("SharedSecret", ""); } set { Set("SharedSecret", value); } }
        public int LIGSTimeOutMinutes { get { return Get("LIGSTimeOutMinutes", 60); } }
        public bool LoadTestEnabled { get { return Get("LoadTestEnabled", false); } }
        /// <summary>Whether pages opened from search results are also served by the image server.</summary>
        public bool UseForSearchResults { get { return Get("UseForSearchResults", false); } }
    }

    /// <summary>Images larger than the threshold (megapixels) are sent scaled down.</summary>
    public class ImageSizeSettings : ConfigurationSection
    {
        public ImageSizeSettings(XElement element) : base(element) { }
        public double SizeThreshold
        {
            get
            {
                double value;
                // Missing or unparsable text gives 20. For example, "12.5" parses with a dot on
                // any server.
                return double.TryParse(Get("SizeThreshold", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 20;
            }
        }
    }

    /// <summary>Settings of the scanning client service.</summary>
    public class ScanningSettings : ConfigurationSection
    {
        public ScanningSettings(XElement element) : base(element) { }
        /// <summary>Whether the scanning client may log in with an RSA-encrypted password.</summary>
        public bool RsaLogin { get { return Get("RsaLogin", false); } }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>The SMTP server and reply address used to send email, and the Exchange service.</summary>
    public class MailSettings : ConfigurationSection
    {
        public MailSettings(System.Xml.Linq.XElement element) : base(element) { }
        public string Host { get { return Get("Host", ""); } set { Set("Host", value); } }
        /// <summary>
        /// An absent Port gives 25, and an absent Timeout gives 100000.
        /// </summary>
        public int Port { get { return Get("Port", 25); } set { Set("Port", value); } }
        public string User { get { return Get("User", ""); } set { Set("User", value); } }
        public string Password { get { return Get("Password", ""); } set { Set("Password", value); } }
        public int Timeout { get { return Get("Timeout", 100000); } set { Set("Timeout", value); } }
        public string ReplyEmail { get { return Get("ReplyEmail", ""); } set { Set("ReplyEmail", value); } }
        public string ReplyDisplayName { get { return Get("ReplyDisplayName", ""); } set { Set("ReplyDisplayName", value); } }
        /// <summary>"yes" once a test message has been sent with these settings.</summary>
        public string Verified { get { return Get("Verified", "no"); } set { Set("Verified", value); } }
        public string EWSUrl { get { return Get("EWSUrl", ""); } }
        public string EWSUser { get { return Get("EWSUser", ""); } }
        public string EWSPassword { get { return Get("EWSPassword", ""); } }
    }

    /// <summary>Logging of the site and of the repository library.</summary>
    public interface ILoggingOptions
    {
        bool LFSOTracingEnabled { get; set; }
        string LFSOTracePath { get; set; }
    }

    internal class LoggingOptions : ConfigurationSection, ILoggingOptions
    {
        public LoggingOptions(System.Xml.Linq.XElement element) : base(element) { }
        public bool LFSOTracingEnabled { get { return Get("LFSOTracingEnabled", false); } set { Set("LFSOTracingEnabled", value); } }
        public string LFSOTracePath { get { return Get("LFSOTracePath", ""); } set { Set("LFSOTracePath", value); } }
        public string LogLevel { get { return Get("LogLevel", "Information"); } }
        public string LogDirectory { get { return Get("LogDirectory", ""); } }
    }

    /// <summary>The file types that can be sent for signing.</summary>
    public class DocuSignConversionSettings : ConfigurationSection
    {
        public DocuSignConversionSettings(System.Xml.Linq.XElement element) : base(element) { }
        public string[] SupportedExtensions
        {
            // "pdf,docx" gives ["pdf", "docx"]. Items are kept exactly as written between
            // separators, without trimming.
            get { return Get("SupportedExtensions", "pdf;doc;docx;rtf;txt").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries); }
        }
    }
}

namespace Obnevio.WebAccess.Common.DpsAndOcr
{
    /// <summary>The distributed processing (OCR) scheduler the site submits jobs to.</summary>
    public class DistributedProcessingSettings : ConfigurationSection
    {
        public DistributedProcessingSettings(System.Xml.Linq.XElement element) : base(element) { }
        public bool Enabled { get { return Get("Enabled", false); } set { Set("Enabled", value); } }
        public string SchedulerName { get { return Get("SchedulerName", ""); } set { Set("SchedulerName", value); } }
        /// <summary>
        /// An absent PortNumber gives 8733.
        /// </summary>
        public int PortNumber { get { return Get("PortNumber", 8733); } set { Set("PortNumber", value); } }
        public int StatusTimeoutInMinutes { get { return Get("StatusTimeoutInMinutes", 60); } }
    }

    /// <summary>Link to the administration site.</summary>
    public class WebAdminIntegrationSettings : ConfigurationSection
    {
        public WebAdminIntegrationSettings(System.Xml.Linq.XElement element) : base(element) { }
        public bool Enabled { get { return Get("Enabled", false); } set { Set("Enabled", value); } }
        public string Url { get { return Get("Url", ""); } set { Set("Url", value); } }
    }
}
