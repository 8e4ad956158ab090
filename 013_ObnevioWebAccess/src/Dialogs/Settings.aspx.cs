/*
 * Settings dialog page that gives one per-repository user settings object to a set of section user
 * controls. On every load it turns off caching and labels the save button. It then reads the
 * repository name and folder ID from the query string into ViewState-backed properties. Next it
 * fetches the user's settings and a toolbar XML document for that repository and hands them to the
 * sections, together with database handles and right or feature flags. Repository and
 * CurrentConnection are looked up lazily by RepositoryName, so RepositoryName must be set before
 * either is first read, and OnLoad sets it before any such read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Dialogs;
using Obnevio.WebAccess.Dialogs.SettingsModules;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.UserSettings;
using System.Xml;

namespace Obnevio.WebAccess.Dialogs
{
    public class Settings : DialogPage
    {
        /// <summary>
        /// Filled once per load by GetToolbarXml and passed to the browser toolbar, image view
        /// toolbar and metadata toolbar sections, so all three read the same document.
        /// </summary>
        private XmlDocument toolbarXml;
        /// <summary>
        /// Holds "right" or "left" for the reading direction of the current string table; it is
        /// protected, so the page markup can reach it.
        /// </summary>
        protected string hDirection;
        
        /// <summary>
        /// Null until Repository is first read, then it caches the looked-up repository for the
        /// rest of this page instance.
        /// </summary>
        private LFSO91Lib.LFDatabase m_db;
        /// <summary>
        /// Null until CurrentConnection is first read, then it caches that connection for the rest
        /// of this page instance.
        /// </summary>
        private LFSO91Lib.LFConnection m_conn;

        /// <summary>
        /// Null until OCREnabled is first read, after which it holds the configuration value so
        /// later reads skip the lookup.
        /// </summary>
        private bool? ocrEnabled;

        protected HtmlForm form1;
        protected HtmlGenericControl SearchSettings;
        protected EntryDisplay EntryDisplaySection;
        protected BrowserColumns BrowserColumnsSection;
        protected RecycleBinColumns RecycleBinColumnsSection;
        protected BrowserToolbar BrowserToolbarSection;
        protected SearchOptions SearchOptionsSection;
        protected SearchResultsDisplay SearchResultsDisplaySection;
        protected SearchColumns SearchColumnsSection;
        protected DocumentViewerGeneral DocumentViewerGeneralSection;
        protected DocumentViewOptions DocumentViewOptionsSection;
        protected ImageViewToolbar ImageViewToolbarSection;
        protected MetadataToolbar MetadataToolbarSection;
        protected Layout LayoutSection;
        protected ExportImages ExportImagesSection;
        protected ExportText ExportTextSection;
        protected ExportFileNaming ExportFileNamingSection;
        protected Email EmailSection;
        protected Briefcases BriefcasesSection;
        protected Autoname AutonameSection;
        protected NewDocDefaults NewDocDefaultsSection;
        protected ImportOutlookFiles OutlookSection;
        protected ImportFileConversion ImportFileConversionSection;
        protected ChangePassword ChangePasswordSection;
        protected SetDocuSignAccount SetDocuSignAccountSection;
        protected RegionalSettings RegionalSettingsSection;
        protected Prompts PromptsSettingsSection;
        protected ClipboardSettings ClipboardSettingsSection;
        protected SettingsModules.ImportBriefcase ImportBriefcaseSection;
        protected NewDocNameConflict NewDocNameConflictSection;
        protected AutoSigning AutoSigningSection;
        protected ExtractText ExtractTextSection;
        protected OCRSettings OCRSettingsSection;
        protected GeneratePages GeneratePagesSection;
        protected Resetting ResettingSection;
        protected WatermarksSettings WatermarksSettingsSection;
        protected HtmlInputHidden EntryDisplaySection_visited;
        protected HtmlInputHidden BrowserColumnsSection_visited;
        protected HtmlInputHidden RecycleBinColumnsSection_visited;
        protected HtmlInputHidden BrowserToolbarSection_visited;
        protected HtmlInputHidden SearchOptionsSection_visited;
        protected HtmlInputHidden SearchResultsDisplaySection_visited;
        protected HtmlInputHidden SearchColumnsSection_visited;
        protected HtmlInputHidden DocumentViewerGeneralSection_visited;
        protected HtmlInputHidden DocumentViewOptionsSection_visited;
        protected HtmlInputHidden ImageViewToolbarSection_visited;
        protected HtmlInputHidden MetadataToolbarSection_visited;
        protected HtmlInputHidden LayoutSection_visited;
        protected HtmlInputHidden ExportImagesSection_visited;
        protected HtmlInputHidden ExportTextSection_visited;
        protected HtmlInputHidden ExportFileNamingSection_visited;
        protected HtmlInputHidden EmailSection_visited;
        protected HtmlInputHidden BriefcasesSection_visited;
        protected HtmlInputHidden AutonameSection_visited;
        protected HtmlInputHidden NewDocDefaultsSection_visited;
        protected HtmlInputHidden OutlookSection_visited;
        protected HtmlInputHidden ImportFileConversionSection_visited;
        protected HtmlInputHidden ChangePasswordSection_visited;
        protected HtmlInputHidden SetDocuSignAccountSection_visited;
        protected HtmlInputHidden RegionalSettingsSection_visited;
        protected HtmlInputHidden PromptsSettingsSection_visited;
        protected HtmlInputHidden ClipboardSettingsSection_visited;
        protected HtmlInputHidden ImportBriefcaseSection_visited;
        protected HtmlInputHidden NewDocNameConflictSection_visited;
        protected HtmlInputHidden AutoSigningSection_visited;
        protected HtmlInputHidden ResettingSection_visited;
        protected HtmlInputHidden WatermarksSettingsSection_visited;
        protected HtmlInputHidden ExtractTextSection_visited;
        protected HtmlInputHidden OCRSettingsSection_visited;
        protected HtmlInputHidden GeneratePagesSection_visited;

        protected override void OnLoad(EventArgs e)
        {
            // Example: when the string table's _DIRECTION entry is "rtl", hDirection becomes
            // "right"; any other value gives "left".
            hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

            // The session is fetched up front because its connection manager supplies the user
            // settings further down.
            Common.Util.WebAccessSession session = Common.Util.WebAccessSession.GetSessionObject();
            // An absolute expiry of now, Expires = -1 and the no-cache/no-store headers stop
            // browsers and proxies from serving a stored copy, so each opening of the dialog shows
            // current settings.
            Response.ExpiresAbsolute = DateTime.Now;
            Response.AddHeader("Cache-Control", "max-age = 0, s-maxage = 0, must-revalidate, proxy-revalidate, no-cache, no-store");
            Response.AddHeader("Pragma", "no-cache");
            Response.Expires = -1;

            //Page Data
            SearchSettings.Attributes["label"] = StringTable.GetString("SEARCH");
            
            // The save button's text and the function name it uses are assigned before base.OnLoad
            // runs.
            OKName = StringTable.GetString("SAVE");
            OKFunc = "OKClick";

            base.OnLoad(e);

            // Both values are read from the query string on every request, postbacks included, so
            // they overwrite whatever ViewState held. int.Parse throws when folid is absent or not
            // an integer.
            RepositoryName = Request.QueryString["db"];
            CurrentFolderID = int.Parse(Request.QueryString["folid"]);

            // Reading this.Repository here is the first access, which triggers the lazy lookup by
            // the RepositoryName set just above. The one settings object returned is handed to
            // every section below, so they all share the same instance.
            UserSettings settings = session.ConnectionManager.GetUserSettings(this.Repository);

            // Resolved before any section is set up because three toolbar sections receive this
            // same document.
            toolbarXml = GetToolbarXml(settings);

            //Entry Display Section
            EntryDisplaySection.UserSettings = settings;

            //Browser Toolbar Section
            BrowserToolbarSection.UserSettings = settings;
            BrowserToolbarSection.ToolbarXml = toolbarXml;

            //Browser Columns Section
            BrowserColumnsSection.UserSettings = settings;
            // The browser columns section also receives the folder taken from the folid query
            // value.
            BrowserColumnsSection.CurrentFolderID = this.CurrentFolderID;

            //RecycleBin Columns Section
            RecycleBinColumnsSection.UserSettings = settings;

            //Search Options Section
            SearchOptionsSection.UserSettings = settings;
            SearchOptionsSection.Database = Repository;

            //SearchResultsDisplay Section
            SearchResultsDisplaySection.UserSettings = settings;

            //SearchColumns Section
            SearchColumnsSection.UserSettings = settings;

            //Document Viewer General
            DocumentViewerGeneralSection.UserSettings = settings;

            //DocumentViewOptions Settings
            DocumentViewOptionsSection.UserSettings = settings;
            DocumentViewOptionsSection.Database = Repository;

            //ImageViewToolbar Settings
            ImageViewToolbarSection.ToolbarXml = toolbarXml;
            ImageViewToolbarSection.UserSettings = settings;

            //MetadataToolbar Settings
            MetadataToolbarSection.ToolbarXml = toolbarXml;
            MetadataToolbarSection.UserSettings = settings;

            //Export Images Settings
            ExportImagesSection.UserSettings = settings;

            //Export Text Settings
            ExportTextSection.UserSettings = settings;

            //Export File Naming Section
            ExportFileNamingSection.UserSettings = settings;

            //Email Settings
            EmailSection.UserSettings = settings;
            // This first read of CurrentConnection resolves the connection for RepositoryName. The
            // same object then answers every right and feature check below.
            LFSO91Lib.LFConnection conn = this.CurrentConnection;

            // Briefcase Settings
            BriefcasesSection.UserSettings = settings;
            // This is a server-level feature check, not a per-user right; the layout section gets
            // the same test further down.
            BriefcasesSection.HasDigSigFeature =  conn.Database.Server.HasFeature("Digital Signature");
            
            //Autoname Settings
            AutonameSection.UserSettings = settings;
            // Per-user rights on the connection decide whether the autoname section shows its
            // import and scan options.
            AutonameSection.HasImportRight = conn.get_HasFeatureRight(LFSO91Lib.Feature_Right.Import);
            AutonameSection.HasScanRight = conn.get_HasFeatureRight(LFSO91Lib.Feature_Right.Scan);

            //New Doc Defaults Settings
            NewDocDefaultsSection.UserSettings = settings;
            NewDocDefaultsSection.HasImportRight = conn.get_HasFeatureRight(LFSO91Lib.Feature_Right.Import);

            //Outlook Import Section
            OutlookSection.UserSettings = settings;

            //Import File Conversion Section
            ImportFileConversionSection.UserSettings = settings;

            //Layout Section
            LayoutSection.UserSettings = settings;
            LayoutSection.HasDigitalSignatureRight = conn.Database.Server.HasFeature("Digital Signature");

            //Regional Settings Section
            RegionalSettingsSection.UserSettings = settings;
            RegionalSettingsSection.Database = Repository;

            //Prompts Settings Section
            PromptsSettingsSection.UserSettings = settings;
            PromptsSettingsSection.Database = Repository;

            //ChangePassword Section
            ChangePasswordSection.UserSettings = settings;

            //Set DocuSign Account
            SetDocuSignAccountSection.Visible = conn.Database.Server.HasFeature("DocuSign");
            SetDocuSignAccountSection.UserSettings = settings;

            //Email Settings Update
            EmailSection.Database = Repository;

            //Entry Toolbar Settings
            ClipboardSettingsSection.UserSettings = settings;
            ClipboardSettingsSection.Database = Repository;

            // Import Briefcase Settings
            ImportBriefcaseSection.UserSettings = settings;

            //New Document Name Conflict Settings
            NewDocNameConflictSection.UserSettings = settings;

            //WatermarksSetting
            WatermarksSettingsSection.UserSettings = settings;
            WatermarksSettingsSection.Database = Repository;
            // This property asks the connection each time it is read; it is not cached.
            WatermarksSettingsSection.HasOptionalWatermarkRight = HasOptionalWatermarkRight;


            ResettingSection.UserSettings = settings;

            // The whole search settings group is hidden unless the user holds the SearchEx right,
            // and its label is set again here.
            SearchSettings.Visible = conn.get_HasFeatureRight(LFSO91Lib.Feature_Right.SearchEx);
            SearchSettings.Attributes["label"] = StringTable.GetString("SEARCH");
        }

        /// <summary>
        /// When the settings hold no QuickBars entry, ~/Config/QuickBars.xml is mapped to a
        /// physical path and parsed again on every call. XmlDocument.Load throws if that file is
        /// missing or is not well-formed XML.
        /// </summary>
        protected XmlDocument GetToolbarXml(UserSettings settings)
        {
            XmlDocument toolbarXml = settings.GetXmlAttribute("WEBACCESS", "QuickBars");
            // only read the QuickBars.xml if the settings doesn't contain a database specific toolbar XML
            if (toolbarXml == null)
            {
                string QuickBarFileName = Server.MapPath("~/Config/QuickBars.xml");
                toolbarXml = new XmlDocument();
                toolbarXml.Load(QuickBarFileName);
            }
            return toolbarXml;
        }
        
        /// <summary>
        /// Looks up the repository by RepositoryName on first read and keeps it in m_db. If the
        /// lookup returns null, it is repeated on the next read. Example: with db=Main in the query
        /// string, OnLoad sets RepositoryName to "Main" before this is first read during the user
        /// settings fetch.
        /// </summary>
        protected LFSO91Lib.LFDatabase Repository
        {
            get
            {
                if (m_db == null)
                {
                    Obnevio.WebAccess.Common.Util.WebAccessSession session = Common.Util.WebAccessSession.GetSessionObject();
                    m_db = session.ConnectionManager.GetRepositoryByName(RepositoryName);
                }
                return m_db;
            }
        }

        /// <summary>
        /// Same lazy pattern as Repository, but it goes through GetRepositoryByNameEx and keeps
        /// that result's Conn.
        /// </summary>
        protected LFSO91Lib.LFConnection CurrentConnection
        {
            get
            {
                if (m_conn == null)
                {
                    Obnevio.WebAccess.Common.Util.WebAccessSession session = Common.Util.WebAccessSession.GetSessionObject();
                    m_conn = session.ConnectionManager.GetRepositoryByNameEx(RepositoryName).Conn;
                }
                return m_conn;
            }
        }

        /// <summary>
        /// This property is not cached; each read asks the connection again, as do the import and
        /// optional watermark properties below.
        /// </summary>
        public bool HasExportRight
        {
            get
            {
                LFSO91Lib.LFConnection conn = this.CurrentConnection;
                return conn.get_HasFeatureRight(LFSO91Lib.Feature_Right.Export);
            }
        }

        public bool HasImportRight
        {
            get
            {
                LFSO91Lib.LFConnection conn = this.CurrentConnection;
                return conn.get_HasFeatureRight(LFSO91Lib.Feature_Right.Import);
            }
        }

        public bool HasOptionalWatermarkRight
        {
            get
            {
                LFSO91Lib.LFConnection conn = this.CurrentConnection;
                return conn.get_HasFeatureRight(LFSO91Lib.Feature_Right.OptionalWatermark);
            }
        }

        /// <summary>
        /// This reports the server's "Digital Signature" feature rather than a connection right,
        /// the same test OnLoad uses for the briefcase and layout sections.
        /// </summary>
        public bool HasDigitalSignatureRight
        {
            get
            {
                LFSO91Lib.LFConnection conn = this.CurrentConnection;
                return conn.Database.Server.HasFeature("Digital Signature");
            }
        }

        /// <summary>
        /// On first access it reads the distributed processing Enabled flag from configuration,
        /// then keeps it in ocrEnabled for later reads on this page instance.
        /// </summary>
        public bool OCREnabled
        {
            get
            {
                if (!ocrEnabled.HasValue)
                {
                    ocrEnabled = Configuration.GetConfiguration().DistributedProcessingSettings.Enabled;
                }
                return (bool)ocrEnabled;
            }
        }

        /// <summary>
        /// Stored in ViewState so it round-trips with postbacks; it returns an empty string when
        /// never set.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                {
                    return (string)this.ViewState["RepositoryName"];
                }
                return "";
            }
            set
            {
                this.ViewState["RepositoryName"] = value;
            }
        }

        /// <summary>
        /// Also kept in ViewState; it falls back to folder 1 when nothing has been stored.
        /// </summary>
        public int CurrentFolderID
        {
            get
            {
                if (this.ViewState["CurrentFolderID"] != null)
                {
                    return (int)this.ViewState["CurrentFolderID"];
                }
                return 1;
            }
            set
            {
                this.ViewState["CurrentFolderID"] = value;
            }
        }
    }
}
