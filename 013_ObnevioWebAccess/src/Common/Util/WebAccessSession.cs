using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Search;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>
    /// The server-side state of one browser session: its connections, the entries and pages it
    /// has open, the listings it pages through, and the managers of its longer operations. Kept
    /// by session ID so it can still be cleaned up after the session is abandoned.
    /// </summary>
    public partial class WebAccessSession
    {
        static readonly Dictionary<string, WebAccessSession> s_sessions = new Dictionary<string, WebAccessSession>();

        readonly HttpSessionState m_session;
        readonly Dictionary<string, LFDocumentPages> m_activePages = new Dictionary<string, LFDocumentPages>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, LFSingleEntryListing> m_entryListings = new Dictionary<string, LFSingleEntryListing>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<int, BriefcaseExportOption> m_briefcaseExportOptions = new Dictionary<int, BriefcaseExportOption>();
        readonly List<string> m_uploadedFiles = new List<string>();
        readonly Dictionary<string, AsynchronousBaseClass> m_operations = new Dictionary<string, AsynchronousBaseClass>();
        readonly Dictionary<string, Thread> m_searchAttributeLoads = new Dictionary<string, Thread>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, SearchAttributesResult> m_searchAttributes = new Dictionary<string, SearchAttributesResult>(StringComparer.OrdinalIgnoreCase);
        int m_nextBriefcaseExportOption;

        WebAccessSession(HttpSessionState session)
        {
            m_session = session;
            RequestVerificationToken = NewToken();
            ViewStateMacKey = NewToken();
            OpenEntries = new OpenEntryManager(this);
            ClipboardManager = new ClipboardManager(this);
            UndoManager = new UndoManager(this);
            SecurityManager = new SecurityManager(this);
            JournalsManager = new JournalsManager();
            MetadataServiceManager = new MetadataServiceManager(this);
            EmailBasketManager = new EmailBasketManager();
            SearchCache = new SearchCache();
            AccessRightsChanges = new AccessRightsChanges();
            TrusteeSearchResults = new List<TrusteeListItem>();
            BreadCrumbCache = new CachedValue<Dictionary<string, Dictionary<string, object>[]>>(10);
            CachedDocviewImage = new DocviewImageCache();
            DSSendStatus = new ConcurrentDictionary<string, DocuSignTaskStatus>();
            ClearValidationLists();
        }

        static string NewToken()
        {
            byte[] bytes = new byte[24];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes);
        }

        #region The session

        public static WebAccessSession GetSessionObject()
        {
            return GetSessionObject(HttpContext.Current.Session);
        }

        public static WebAccessSession GetSessionObject(HttpSessionState session)
        {
            lock (s_sessions)
            {
                WebAccessSession webAccessSession;
                if (!s_sessions.TryGetValue(session.SessionID, out webAccessSession))
                {
                    webAccessSession = new WebAccessSession(session);
                    s_sessions[session.SessionID] = webAccessSession;
                    // the session keeps it too, under the key the Light pages look for
                    session["WebAccessSession"] = webAccessSession;
                }
                return webAccessSession;
            }
        }

        /// <summary>Forgets the state of an ended session.</summary>
        public static void ClearLocalWebAccessSessionCache(string sessionId)
        {
            lock (s_sessions)
            {
                s_sessions.Remove(sessionId);
            }
        }

        public ConnectionManager ConnectionManager
        {
            get { return ConnectionManager.GetConnectionManager(m_session); }
        }

        /// <summary>Sent by the browser with every handler call; checked against forged requests.</summary>
        public string RequestVerificationToken { get; private set; }
        /// <summary>The per-session view state key.</summary>
        public string ViewStateMacKey { get; private set; }

        /// <summary>The SID of the user logged in to the current repository.</summary>
        public string CurrentTrusteeSID
        {
            get
            {
                LFDatabase database = ConnectionManager.GetLoggedInRepository();
                return database == null ? null : database.CurrentConnection.SID;
            }
        }

        /// <summary>Logs out of every repository, drops the session's state and abandons it.</summary>
        public void AbandonSession(HttpContext context)
        {
            ClearCaches();
            ConnectionManager.DisconnectAll();
            ClearLocalWebAccessSessionCache(m_session.SessionID);
            context.Session.Abandon();
        }

        public void ClearCaches()
        {
            ClearCaches(true);
        }

        /// <summary>
        /// Drops cached entries, pages, listings and results. With <paramref name="includeOperations"/>,
        /// running operations are cancelled too.
        /// </summary>
        public void ClearCaches(bool includeOperations)
        {
            OpenEntries.CloseAll();
            ClearActivePages();
            ClearListing();
            lock (m_entryListings)
            {
                m_entryListings.Clear();
            }
            BreadCrumbCache.Value = null;
            CachedDocviewImage.Clear();
            SearchCache.Clear();
            lock (m_searchAttributes)
            {
                m_searchAttributes.Clear();
            }
            ClearValidationLists();
            if (includeOperations)
            {
                List<AsynchronousBaseClass> operations;
                lock (m_operations)
                {
                    operations = m_operations.Values.ToList();
                    m_operations.Clear();
                }
                foreach (AsynchronousBaseClass operation in operations)
                {
                    operation.Cancel();
                    operation.Dispose();
                }
            }
        }

        #endregion

        #region Entries, pages and listings

        public OpenEntryManager OpenEntries { get; private set; }

        static string Key(string repositoryName, int id, int version = 0)
        {
            return repositoryName + "|" + id + "|" + version;
        }

        /// <summary>The pages of a document (of one of its versions, when given) as the viewer keeps them.</summary>
        public LFDocumentPages GetPages(string repositoryName, int documentId, int version = 0)
        {
            string key = Key(repositoryName, documentId, version);
            lock (m_activePages)
            {
                LFDocumentPages pages;
                if (!m_activePages.TryGetValue(key, out pages))
                {
                    LFDocument document = (LFDocument)OpenEntries.GetEntry(repositoryName, documentId, OpenOption.Default, ShortcutOption.Semantic);
                    pages = version > 0 ? document.VersionControlInfo.VersionHistory.get_VersionByNumber(version).Pages : document.Pages;
                    m_activePages[key] = pages;
                }
                return pages;
            }
        }

        public void ClearActivePages()
        {
            lock (m_activePages)
            {
                m_activePages.Clear();
            }
        }

        public void ClearActivePages(string repositoryName, int documentId)
        {
            string prefix = repositoryName + "|" + documentId + "|";
            lock (m_activePages)
            {
                foreach (string key in m_activePages.Keys.Where(k => k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    m_activePages.Remove(key);
                }
            }
        }

        /// <summary>Drops the kept pages of the entry and of every document under it (its rights may have changed).</summary>
        public void UpdateActivePageIfUnderEntry(ILFEntry entry)
        {
            string prefix = entry.Database.Name + "|";
            lock (m_activePages)
            {
                foreach (KeyValuePair<string, LFDocumentPages> pair in m_activePages.Where(p => p.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    ILFEntry document = (ILFEntry)pair.Value.Document;
                    if (document.ID == entry.ID || document.FullPath.StartsWith(entry.FullPath.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase))
                    {
                        m_activePages.Remove(pair.Key);
                    }
                }
            }
        }

        /// <summary>The listing row of one entry, kept until removed (with <paramref name="refresh"/>, read again).</summary>
        public LFSingleEntryListing RetrieveGenericEntryListing(LFDatabase database, int entryId, LFSingleListingParams listingParams, bool refresh = false)
        {
            string key = Key(database.Name, entryId);
            lock (m_entryListings)
            {
                LFSingleEntryListing listing;
                if (refresh || !m_entryListings.TryGetValue(key, out listing))
                {
                    listing = database.GetSingleEntryListingByID(entryId, listingParams);
                    m_entryListings[key] = listing;
                }
                return listing;
            }
        }

        public bool RemoveGenericEntryListing(string repositoryName, int entryId)
        {
            lock (m_entryListings)
            {
                return m_entryListings.Remove(Key(repositoryName, entryId));
            }
        }

        /// <summary>The folder listing the Light pages page through.</summary>
        public ActiveListingObject CurrentActiveListingObject { get; internal set; }
        /// <summary>The search result listing the Light pages page through.</summary>
        public ActiveSearchListingObject CurrentActiveSearchListingObject { get; internal set; }

        public readonly object ActiveSearchListingLock = new object();

        public int ActiveSearchIncrement
        {
            get { return Search().ActiveSearchIncrement; }
            set { Search().ActiveSearchIncrement = value; }
        }

        public int ActiveSearchHitCountIndex
        {
            get { return Search().ActiveSearchHitCountIndex; }
            set { Search().ActiveSearchHitCountIndex = value; }
        }

        public int ActiveSearchRankingIndex
        {
            get { return Search().ActiveSearchRankingIndex; }
            set { Search().ActiveSearchRankingIndex = value; }
        }

        public LFSearchResultListing ActiveSearchListing
        {
            get { return Search().ActiveSearchListing; }
            set { Search().ActiveSearchListing = value; }
        }

        ActiveSearchListingObject Search()
        {
            return CurrentActiveSearchListingObject ?? (CurrentActiveSearchListingObject = new ActiveSearchListingObject());
        }

        public void ClearListing()
        {
            CurrentActiveListingObject = null;
            CurrentActiveSearchListingObject = null;
        }

        /// <summary>Bread crumbs of recently shown folders (kept for a few minutes).</summary>
        public CachedValue<Dictionary<string, Dictionary<string, object>[]>> BreadCrumbCache { get; private set; }
        public readonly System.Threading.ReaderWriterLockSlim BreadCrumbCacheLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

        /// <summary>Rendered page images of the document viewer.</summary>
        public DocviewImageCache CachedDocviewImage { get; private set; }

        #endregion

        #region Managers

        public ClipboardManager ClipboardManager { get; private set; }
        public UndoManager UndoManager { get; private set; }
        public SecurityManager SecurityManager { get; private set; }
        public JournalsManager JournalsManager { get; private set; }
        public MetadataServiceManager MetadataServiceManager { get; private set; }
        public EmailBasketManager EmailBasketManager { get; private set; }
        public SearchCache SearchCache { get; private set; }
        public AccessRightsChanges AccessRightsChanges { get; private set; }

        /// <summary>Trustees found by the last trustee search of the access rights dialog.</summary>
        public List<TrusteeListItem> TrusteeSearchResults { get; private set; }
        public readonly object TrusteeSearchResultsLock = new object();

        /// <summary>Sends to the signing service in progress, by token.</summary>
        public ConcurrentDictionary<string, DocuSignTaskStatus> DSSendStatus { get; private set; }
        /// <summary>The audit reason requirement remembered by the envelope dialog.</summary>
        public string NeedAuditExport { get; set; }

        DpsIntegration.OcrManager m_ocrManager;
        DocusignIntegration.DSProxy m_docuSignProxy;

        /// <summary>Sends the session's OCR jobs to the distributed processing scheduler.</summary>
        public DpsIntegration.OcrManager OcrManager
        {
            get { return LazyInitializer.EnsureInitialized(ref m_ocrManager, () => new DpsIntegration.OcrManager()); }
        }

        /// <summary>The session's client of the signing service.</summary>
        public DocusignIntegration.DSProxy DocuSignProxy
        {
            get { return LazyInitializer.EnsureInitialized(ref m_docuSignProxy, () => new DocusignIntegration.DSProxy()); }
        }

        /// <summary>The watermarks of the user's groups (every one of them) and how they are drawn.</summary>
        public Tuple<string[], IGSAccessDelegation.GroupWatermarkSettings> GetWXGroupWatermarksAll(LFConnection connection)
        {
            return Tuple.Create(connection.GetEffectiveWatermarks().Cast<string>().ToArray(), new IGSAccessDelegation.GroupWatermarkSettings());
        }

        /// <summary>A long operation (e.g. versioning many documents) of the session, by its token.</summary>
        public AsynchronousBaseClass GetAsynchronousOperation(string token)
        {
            lock (m_operations)
            {
                AsynchronousBaseClass operation;
                return m_operations.TryGetValue(token ?? "", out operation) ? operation : null;
            }
        }

        internal void AddAsynchronousOperation(AsynchronousBaseClass operation)
        {
            lock (m_operations)
            {
                m_operations[operation.Token] = operation;
            }
        }

        internal void RemoveAsynchronousOperation(string token)
        {
            lock (m_operations)
            {
                m_operations.Remove(token);
            }
        }

        #endregion

        #region Signature validation lists

        public int ValidationKey { get; set; }
        public readonly object ValidationListCacheLock = new object();
        public List<ValidateDocumentGridItem> ValidationAllDocumentsList { get; set; }
        public List<ValidateDocumentGridItem> ValidationSignedDocumentsList { get; set; }
        public List<ValidateDocumentGridItem> ValidationUnsignedDocumentsList { get; set; }
        public List<ValidateDocumentGridItem> ValidationValidSignedDocumentsList { get; set; }
        public List<ValidateDocumentGridItem> ValidationInvalidSignedDocumentsList { get; set; }

        internal void ClearValidationLists()
        {
            lock (ValidationListCacheLock)
            {
                ValidationKey = 0;
                ValidationAllDocumentsList = new List<ValidateDocumentGridItem>();
                ValidationSignedDocumentsList = new List<ValidateDocumentGridItem>();
                ValidationUnsignedDocumentsList = new List<ValidateDocumentGridItem>();
                ValidationValidSignedDocumentsList = new List<ValidateDocumentGridItem>();
                ValidationInvalidSignedDocumentsList = new List<ValidateDocumentGridItem>();
            }
        }

        #endregion

        #region Exports and uploads

        /// <summary>Keeps the options of a briefcase export until the export starts; returns their token.</summary>
        public int AddBriefcaseExportOption(BriefcaseExportOption option)
        {
            lock (m_briefcaseExportOptions)
            {
                int token = ++m_nextBriefcaseExportOption;
                m_briefcaseExportOptions[token] = option;
                return token;
            }
        }

        public BriefcaseExportOption GetBriefcaseExportOptionByToken(int token)
        {
            lock (m_briefcaseExportOptions)
            {
                BriefcaseExportOption option;
                return m_briefcaseExportOptions.TryGetValue(token, out option) ? option : null;
            }
        }

        /// <summary>The options token of the briefcase export being started.</summary>
        public int CurBriefcaseExportOptToken { get; set; }

        /// <summary>Forgets the options of the briefcase export that has the export token.</summary>
        public void RemoveBriefcaseExportOptionByExportToken(int exportToken)
        {
            lock (m_briefcaseExportOptions)
            {
                foreach (int key in m_briefcaseExportOptions.Where(o => o.Value.ExportToken == exportToken).Select(o => o.Key).ToList())
                {
                    m_briefcaseExportOptions.Remove(key);
                }
            }
        }

        /// <summary>Remembers an upload of this session so it can be dropped with the others.</summary>
        public void AddUploadedFile(string token)
        {
            lock (m_uploadedFiles)
            {
                m_uploadedFiles.Add(token);
            }
        }

        public void RemoveAllUploadedFiles()
        {
            List<string> tokens;
            lock (m_uploadedFiles)
            {
                tokens = m_uploadedFiles.ToList();
                m_uploadedFiles.Clear();
            }
            foreach (string token in tokens)
            {
                UploadManager.Instance.removeCurEntry(token);
            }
        }

        #endregion

        #region Time and rights

        /// <summary>The browser's offset from UTC (set by the browser).</summary>
        public TimeSpan WebAccess_Browser_TimeOffset { get; set; }

        /// <summary>How far the repository's local time is ahead of this server's.</summary>
        public TimeSpan GetLFS_WAOffset(LFDatabase database)
        {
            DateTime now = DateTime.UtcNow;
            return database.CurrentConnection.Locale.ToLocalTime(now) - now.ToLocalTime();
        }

        /// <summary>Whether the user may open the administration site (an administrator of the repository).</summary>
        public bool CanViewWebAdmin(LFDatabase database)
        {
            return database.CurrentConnection.HasPrivilege(Privilege.Administration);
        }

        #endregion

        #region Search attributes

        /// <summary>Starts reading what a search can be built from (templates, fields, tags, volumes).</summary>
        public void StartGetSearchAttributesResult(string repositoryName)
        {
            Repository repository = ConnectionManager.GetRepositoryByNameEx(repositoryName).Clone();
            Thread thread = new Thread(() =>
            {
                SearchAttributesResult result = SearchAttributesResult.Load(repository.DB);
                lock (m_searchAttributes)
                {
                    m_searchAttributes[repositoryName] = result;
                }
            });
            thread.IsBackground = true;
            lock (m_searchAttributes)
            {
                m_searchAttributes.Remove(repositoryName);
                m_searchAttributeLoads[repositoryName] = thread;
            }
            thread.Start();
        }

        /// <summary>The result of <see cref="StartGetSearchAttributesResult"/>, waiting for it (read now when none was started).</summary>
        public SearchAttributesResult GetSearchAttributesResult(string repositoryName)
        {
            Thread thread;
            lock (m_searchAttributes)
            {
                m_searchAttributeLoads.TryGetValue(repositoryName, out thread);
            }
            if (thread != null)
            {
                thread.Join();
            }
            lock (m_searchAttributes)
            {
                SearchAttributesResult result;
                if (m_searchAttributes.TryGetValue(repositoryName, out result))
                {
                    return result;
                }
            }
            return SearchAttributesResult.Load(ConnectionManager.GetRepositoryByName(repositoryName));
        }

        #endregion
    }
}
