// Stands in for the repository server's client library (Obnevio.RepositoryAccess): a repository's
// options, search catalog and index, entries, recycle bin, entry locks and certificates, over the
// in-memory server of Store.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Xml.Linq;

namespace Obnevio.RepositoryAccess
{
    /// <summary>A repository, and the repository-wide calls.</summary>
    public class Repository
    {
        readonly RepositoryState repo;
        public Repository(RepositoryRegistration registration) { repo = Store.Repo(registration); }

        public string RepositoryPath { get { return repo.Path; } }
        public Admin.SqlDbmsType SqlDbmsType { get { return repo.Dbms; } }

        public static RepositoryOptions GetOptions(Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return r.Options.Copy(session);
        }

        public static DatabaseInfo GetDatabaseInfo(Session session)
        {
            RepositoryState r = session.Repo;
            return new DatabaseInfo { DataSource = r.DatabaseServer, DatabaseName = r.DatabaseName, UserId = r.SqlUserId, Driver = r.Dbms == Admin.SqlDbmsType.OracleSql ? r.OracleDriver : "SQL Server", IsTrustedAuthUsed = string.IsNullOrEmpty(r.SqlUserId) };
        }

        public static SessionInfoReader EnumSessions(Session session) { return EnumSessions(SessionInfoFields.None, session); }

        public static SessionInfoReader EnumSessions(SessionInfoFields fields, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return new SessionInfoReader(r.Server.Sessions.Where(s => s.Repo == r).ToList());
        }

        public static void TerminateSession(int sessionId, Session session)
        {
            if (!session.HasAnyPrivileges(Privileges.Connection))
                throw Store.Denied();
            SessionInfo.Terminate(session.Repo.Server, sessionId);
        }

        public static LongOperationReader EnumLongOperations(Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return new LongOperationReader(r.Server.Sessions.Where(s => s.Repo == r).SelectMany(s => s.Operations).ToList());
        }

        public static ReadOnlyCollection<KeyValuePair<string, DriveType>> GetDriveLetters(DriveType type, Session session)
        {
            session.Repo.ToString();
            return Drives().Where(d => type == DriveType.All || d.Value == type).ToList().AsReadOnly();
        }

        public static IEnumerable<string> GetDirectoryNames(string path, Session session)
        {
            session.Repo.ToString();
            return Directories(path);
        }

        // the server machine is this machine
        internal static ReadOnlyCollection<KeyValuePair<string, DriveType>> Drives()
        {
            return DriveInfo.GetDrives().Select(d => new KeyValuePair<string, DriveType>(d.Name.TrimEnd('\\'),
                d.DriveType == System.IO.DriveType.Fixed ? DriveType.Fixed : d.DriveType == System.IO.DriveType.Removable ? DriveType.Removable
                : d.DriveType == System.IO.DriveType.Network ? DriveType.Network : d.DriveType == System.IO.DriveType.CDRom ? DriveType.CDRom : DriveType.Other)).ToList().AsReadOnly();
        }

        /// <summary>
        /// The folders in a folder of this machine. Callers build Windows-form paths (a drive with
        /// "\" appended, "\" after each folder); where the separator is "/" they are read with it.
        /// </summary>
        internal static IEnumerable<string> Directories(string path)
        {
            if (Path.DirectorySeparatorChar == '/')
                path = System.Text.RegularExpressions.Regex.Replace((path ?? "").Replace('\\', '/'), "/+", "/");
            return Directory.GetDirectories(path).Select(d => Path.GetFileName(d)).OrderBy(d => d).ToList();
        }

        public static Catalog GetCatalog(Session session) { return new Catalog(session); }

        public static IndexConfiguration GetIndexConfiguration(Session session) { return new IndexConfiguration(session); }

        public static StopwordConfiguration GetStopwordConfiguration(string language, Session session) { return new StopwordConfiguration(language, session); }

        public static IEnumerable<FileType> GetAllIndexableFileTypes(Session session)
        {
            session.Repo.ToString();
            return new[] { "txt", "htm", "html", "xml", "rtf", "doc", "docx", "xls", "xlsx", "ppt", "pptx", "pdf", "msg", "eml" }
                .Select(e => new FileType { Extension = e, Description = e.ToUpperInvariant() + " file" }).ToList();
        }

        // log-on access of Windows and LDAP accounts
        public static void GrantLogOnAccess(IdentityReference account, Session session) { SetLogOn(session, Sid(account), true); }
        public static void DenyLogOnAccess(IdentityReference account, Session session) { SetLogOn(session, Sid(account), false); }
        public static void RevokeLogOnAccess(IdentityReference account, Session session) { SetLogOn(session, Sid(account), null); }
        public static void GrantLogOnAccess(IEnumerable<AccountReference> accounts, Session session) { foreach (AccountReference a in accounts) SetLogOn(session, a.ToSecurityIdentifier(), true); }
        public static void DenyLogOnAccess(IEnumerable<AccountReference> accounts, Session session) { foreach (AccountReference a in accounts) SetLogOn(session, a.ToSecurityIdentifier(), false); }
        public static void RevokeLogOnAccess(IEnumerable<AccountReference> accounts, Session session) { foreach (AccountReference a in accounts) SetLogOn(session, a.ToSecurityIdentifier(), null); }

        static SecurityIdentifier Sid(IdentityReference account)
        {
            return account as SecurityIdentifier ?? (SecurityIdentifier)account.Translate(typeof(SecurityIdentifier));
        }

        static void SetLogOn(Session session, SecurityIdentifier sid, bool? access)
        {
            if (!session.HasAnyPrivileges(Privileges.Trustee))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                Trustee.Record(r, sid, true).LogOn = access;
        }
    }

    public enum DriveType { All, Fixed, Removable, Network, CDRom, Other }

    public class DatabaseInfo
    {
        internal DatabaseInfo() { }
        public string Driver { get; internal set; }
        public string DataSource { get; internal set; }
        public string DatabaseName { get; internal set; }
        public string UserId { get; internal set; }
        public bool IsTrustedAuthUsed { get; internal set; }
    }

    /// <summary>Repository-wide settings.</summary>
    public class RepositoryOptions
    {
        Session session;

        public int AccountLockoutThreshold { get; set; }
        public int UnusedAccountLockoutDays { get; set; }
        public bool AdminLockout { get; set; }
        public int MinimumPasswordLength { get; set; }
        public int PasswordMinimumCharacterSets { get; set; }
        public int MaximumPasswordAgeDays { get; set; }
        public int PasswordReuseCheckDays { get; set; }
        public int PasswordExpirationWarningDays { get; set; } = 14;
        public bool CheckForNameInPassword { get; set; }
        public string AuditLogPath { get; set; }
        public string AuditLogArchivalDirectory { get; set; }
        public int MaximumAuditLogSizeMB { get; set; } = 10;
        public int MaximumAuditLogAgeDays { get; set; } = 30;
        public bool CompressAuditLogs { get; set; }
        public bool TimestampAuditRecords { get; set; }
        public bool BackgroundThumbnailGenerator { get; set; }
        public int ConflictNumberWidth { get; set; } = 1;
        public int CounterTokenValue { get; set; }
        public string DefaultEntryOwnerSid { get; set; }
        public bool DisplayLastLogin { get; set; }
        public int IdleLogoutMinutes { get; set; }
        public int NumberOfWipePasses { get; set; }
        public int RecycleBinRetentionDays { get; set; } = 30;
        public bool UseRecycleBin { get; set; } = true;
        public bool RequireUniqueSeriesCode { get; set; }
        public bool TransferOrAccessionToNARA { get; set; }
        public bool SaveStickyNoteHistory { get; set; }
        public string SearchCollationRule { get; set; }
        public bool VersionTrackingDisabled { get; set; }
        public string WatermarkHeader { get; set; }
        public string WatermarkFooter { get; set; }
        public int WatermarkHeaderPointSize { get; set; } = 10;
        public int WatermarkFooterPointSize { get; set; } = 10;
        public int WatermarkPointSize { get; set; } = 24;
        public int WatermarkRotationAngle { get; set; }
        public int WatermarkXPosition { get; set; }
        public int WatermarkYPosition { get; set; }

        internal RepositoryOptions Copy(Session s)
        {
            RepositoryOptions c = (RepositoryOptions)MemberwiseClone();
            c.session = s;
            return c;
        }

        public void Save()
        {
            if (!session.HasAnyPrivileges(Privileges.ConfigureSettings | Privileges.Trustee | Privileges.ConfigureAudit))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                r.Options = Copy(null);
        }

        /// <summary>Reads a named option stored with SetOption.</summary>
        public bool TryGetValue(string name, out string value)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return r.StringOptions.TryGetValue(name, out value);
        }

        public static void SetOption(string name, string value, Session session)
        {
            if (!session.HasAnyPrivileges(Privileges.ConfigureSettings))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                r.StringOptions[name] = value;
        }
    }

    // ---- entries ----

    public enum EntryType { Folder, Document, Shortcut, Tone, RecordSeries }
    public enum EntryTypeFilter { All, Folder, Document }
    public enum SystemColumn { Name, FolderPath, EntryId }
    public enum SortDirection { Ascending = 0, Descending = 1, lfSortDirectionAscending = 0, lfSortDirectionDescending = 1 }
    public enum RecycleBinObjectType { Entry, Page, Department, Section }
    public enum RecycleBinColumn { Name, ParentPath, EntryType, DeleterName, DeletedTime, PageCount, Extension }
    public enum PersistentLockColumn
    {
        EntryName, Path, Sid, CreationTime, Comment,
        lfPersistentLockColumnEntryName = EntryName, lfPersistentLockColumnFullPath = Path, lfPersistentLockColumnSid = Sid,
        lfPersistentLockColumnCreationTime = CreationTime, lfPersistentLockColumnComment = Comment
    }
    public enum LockLifeTime { lfTemporaryLock, lfPersistentLock }
    public enum PageRestoreOption { RestoreAsNewDoc, RestoreToOriginalDoc, RestoreAsNewLocation }

    /// <summary>An entry (folder or document) as the repository holds it.</summary>
    internal sealed class EntryRecord
    {
        internal int Id, ParentId, PageCount, VolumeId;
        internal string Name, Extension, DeleterName;
        internal EntryType Type;
        internal long FileSize;
        internal bool Deleted, CheckedOut, UnderVersionControl;
        internal DateTime DeletedTime;
    }

    internal sealed class LockRecord
    {
        internal int EntryId;
        internal string Sid, Token, Comment;
        internal DateTime Created;
        internal LockLifeTime LifeTime;
    }

    internal sealed class CatalogState
    {
        internal string Server, Path, DefaultLanguage = "en";
        internal int Port;
        internal bool Attached = true, UseSsl, PepEnabled;
        internal Guid Id = Guid.NewGuid();
    }

    /// <summary>What a repository holds besides its tables.</summary>
    internal sealed class RepositoryContent
    {
        internal readonly List<EntryRecord> Entries = new List<EntryRecord>();
        internal readonly List<LockRecord> Locks = new List<LockRecord>();
        internal readonly Dictionary<string, List<string>> Stopwords = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<LfX509Certificate> Certificates = new List<LfX509Certificate>();
        internal CatalogState Catalog;
        internal Audit.AuditLog CurrentAuditLog = new Audit.AuditLog();
        internal readonly List<Audit.AuditLog> ArchivedAuditLogs = new List<Audit.AuditLog>();
        internal Common.TemplateSecurity DefaultTemplateSecurity = new Common.TemplateSecurity();
        internal Common.FieldSecurity DefaultFieldSecurity = new Common.FieldSecurity();
        internal VolumeSecurity DefaultVolumeSecurity = new VolumeSecurity();
        internal bool IndexingPaused, AutoIndex = true;
        internal readonly List<int> IndexQueue = new List<int>();
        internal int LastIndexedEntry;
        internal RepositoryState Repo;

        internal void Init(RepositoryState repo)
        {
            Repo = repo;
            Entries.Add(new EntryRecord { Id = 1, Name = "", Type = EntryType.Folder });
        }

        /// <summary>
        /// Adds what a seed's Repository element holds besides its administrators: Folder and
        /// Document elements (nested as in the repository; deleted="time" with deletedBy puts one
        /// in the recycle bin; a document's Lock elements are persistent locks, checkedOut and
        /// versioned mark a check-out) and Certificate elements (base64 DER, user: the associated
        /// account).
        /// </summary>
        internal void Seed(XElement repository)
        {
            AddEntries(repository, Find(1));
            foreach (XElement c in repository.Elements("Certificate"))
                Certificates.Add(new LfX509Certificate(new X509Certificate2(Convert.FromBase64String(c.Value.Trim())), SeedSid(c)));
        }

        void AddEntries(XElement parent, EntryRecord folder)
        {
            foreach (XElement x in parent.Elements().Where(x => x.Name == "Folder" || x.Name == "Document"))
            {
                EntryRecord e = new EntryRecord
                {
                    Id = Entries.Max(y => y.Id) + 1, ParentId = folder.Id, Name = (string)x.Attribute("name"),
                    Type = x.Name == "Folder" ? EntryType.Folder : EntryType.Document, Extension = (string)x.Attribute("extension") ?? "",
                    PageCount = (int?)x.Attribute("pages") ?? 0, FileSize = (long?)x.Attribute("size") ?? 0,
                    CheckedOut = (bool?)x.Attribute("checkedOut") ?? false, UnderVersionControl = (bool?)x.Attribute("versioned") ?? false,
                    Deleted = x.Attribute("deleted") != null, DeletedTime = (DateTime?)x.Attribute("deleted") ?? DateTime.MinValue,
                    DeleterName = (string)x.Attribute("deletedBy")
                };
                Entries.Add(e);
                foreach (XElement l in x.Elements("Lock"))
                    Locks.Add(new LockRecord
                    {
                        EntryId = e.Id, Sid = SeedSid(l).Value, Token = Guid.NewGuid().ToString(), Comment = (string)l.Attribute("comment") ?? "",
                        Created = (DateTime)l.Attribute("created"), LifeTime = LockLifeTime.lfPersistentLock
                    });
                AddEntries(x, e);
            }
        }

        // the account a seed element names in its user attribute
        SecurityIdentifier SeedSid(XElement e)
        {
            string user = (string)e.Attribute("user");
            if (user == null)
                return null;
            AccountInfo a = Repo.Table(typeof(AccountInfo)).Cast<AccountInfo>().FirstOrDefault(x => string.Equals(x.Name, user, StringComparison.OrdinalIgnoreCase));
            if (a == null)
                throw new InvalidDataException(string.Format("The seed names the account {0}, which repository {1} does not hold.", user, Repo.Name));
            return a.Sid;
        }

        internal void AddVolume(string name, string path)
        {
            VolumeInfo v = new VolumeInfo { Name = name, FixedPath = path, VolumeType = VolumeType.Physical };
            v.Id = Repo.NextId(typeof(VolumeInfo));
            Repo.Table(typeof(VolumeInfo)).Add(v);
        }

        internal EntryRecord Find(int id) { return Entries.FirstOrDefault(e => e.Id == id); }

        internal string PathOf(EntryRecord e)
        {
            if (e.Id == 1) return "\\";
            EntryRecord p = Find(e.ParentId);
            return (p == null || p.Id == 1 ? "" : PathOf(p)) + "\\" + e.Name;
        }

        internal EntryRecord FindPath(string path)
        {
            EntryRecord e = Find(1);
            foreach (string part in (path ?? "").Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                e = Entries.FirstOrDefault(x => !x.Deleted && x.ParentId == e.Id && string.Equals(x.Name, part, StringComparison.OrdinalIgnoreCase));
                if (e == null)
                    throw new ObjectNotFoundException(string.Format("The entry {0} was not found.", path));
            }
            return e;
        }

        internal IEnumerable<EntryRecord> Below(EntryRecord root)
        {
            foreach (EntryRecord c in Entries.Where(x => !x.Deleted && x.ParentId == root.Id && x.Id != root.Id))
            {
                yield return c;
                foreach (EntryRecord d in Below(c))
                    yield return d;
            }
        }
    }

    public static class Entry
    {
        public static EntryInfo GetEntryInfo(int id, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                EntryRecord e = r.Content.Find(id);
                if (e == null || e.Deleted)
                    throw new ObnevioRepositoryException(string.Format("The entry {0} was not found.", id), Errors.InvalidEntryId);
                return EntryInfo.Of(e, session);
            }
        }

        public static EntryInfo GetEntryInfo(string path, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return EntryInfo.Of(r.Content.FindPath(path), session);
        }

        /// <summary>Releases the lock with the given token on an entry.</summary>
        public static void Unlock(int id, string lockToken, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                LockRecord l = r.Content.Locks.FirstOrDefault(x => x.EntryId == id && x.Token == lockToken);
                if (l == null)
                    throw new ObjectNotFoundException(string.Format("Entry {0} holds no such lock.", id));
                if (l.Sid != session.UserIdentity.Value && !session.HasAnyPrivileges(Privileges.EntryAccess))
                    throw Store.Denied();
                r.Content.Locks.Remove(l);
            }
        }
    }

    public class EntryInfo
    {
        internal EntryRecord Record;
        internal Session Session;
        public int Id { get { return Record.Id; } }
        public string Name { get { return Record.Name; } }
        public string Path { get { lock (Store.Gate) return Session.Repo.Content.PathOf(Record); } }
        /// <summary>The entry's GUID: its id within the repository, in GUID form.</summary>
        public Guid Uuid { get { return new Guid(Record.Id, 0, 0, new byte[8]); } }

        internal static EntryInfo Of(EntryRecord e, Session s)
        {
            EntryInfo i = e.Type == EntryType.Folder ? new FolderInfo() : e.Type == EntryType.Document ? new DocumentInfo() : new EntryInfo();
            i.Record = e;
            i.Session = s;
            return i;
        }
    }

    public class FolderInfo : EntryInfo
    {
        public FolderListing OpenFolderListing(EntryListingSettings settings)
        {
            RepositoryState r = Session.Repo;
            lock (Store.Gate)
            {
                IEnumerable<EntryRecord> rows = r.Content.Entries.Where(x => !x.Deleted && x.ParentId == Record.Id && x.Id != Record.Id
                    && (settings.EntryFilter == EntryTypeFilter.All || (settings.EntryFilter == EntryTypeFilter.Folder) == (x.Type == EntryType.Folder)));
                List<FolderListingRow> list = rows.Select(x => new FolderListingRow(x, r.Content.PathOf(x))).ToList();
                SystemColumn col = settings.SortColumn == null ? SystemColumn.Name : settings.SortColumn.Column;
                list = list.OrderBy(x => x.GetDatumAsString(col), StringComparer.OrdinalIgnoreCase).ToList();
                if (settings.SortDirection == SortDirection.Descending)
                    list.Reverse();
                return new FolderListing(list);
            }
        }
    }

    public class DocumentInfo : EntryInfo
    {
        bool unlock, undoCheckOut;
        public bool IsCheckedOut { get { return Record.CheckedOut; } }
        public bool IsUnderVersionControl { get { return Record.UnderVersionControl; } }
        public void Unlock() { unlock = true; }
        public void UndoCheckOut() { undoCheckOut = true; }

        public void Save()
        {
            RepositoryState r = Session.Repo;
            lock (Store.Gate)
            {
                if (unlock)
                    r.Content.Locks.RemoveAll(l => l.EntryId == Record.Id);
                if (undoCheckOut)
                    Record.CheckedOut = false;
            }
            unlock = undoCheckOut = false;
        }
    }

    public static class Document
    {
        public static DocumentInfo GetDocumentInfo(int id, Session session)
        {
            DocumentInfo d = Entry.GetEntryInfo(id, session) as DocumentInfo;
            if (d == null)
                throw new ObnevioRepositoryException(string.Format("The entry {0} is not a document.", id), Errors.InvalidEntryId);
            return d;
        }
    }

    public static class Folder
    {
        /// <summary>Counts the documents, pages and file sizes below a folder.</summary>
        public static FolderStatistics GetStatistics(string path, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                List<EntryRecord> docs = r.Content.Below(r.Content.FindPath(path)).Where(e => e.Type == EntryType.Document).ToList();
                return new FolderStatistics { DocumentCount = docs.Count, PageCount = docs.Sum(d => (long)d.PageCount), TotalFileSize = docs.Sum(d => d.FileSize) };
            }
        }
    }

    public class FolderStatistics
    {
        public int DocumentCount { get; internal set; }
        public long PageCount { get; internal set; }
        public long TotalFileSize { get; internal set; }
    }

    public class ColumnSpecifier
    {
        public ColumnSpecifier(SystemColumn column) { Column = column; }
        public SystemColumn Column { get; private set; }
    }

    public class EntryListingSettings
    {
        public EntryTypeFilter EntryFilter { get; set; }
        public ColumnSpecifier SortColumn { get; set; }
        public SortDirection SortDirection { get; set; }
    }

    public class FolderListingRow
    {
        readonly EntryRecord entry;
        readonly string path;
        internal FolderListingRow(EntryRecord e, string path) { entry = e; this.path = path; }

        public string GetDatumAsString(SystemColumn column)
        {
            return column == SystemColumn.FolderPath ? path : column == SystemColumn.EntryId ? entry.Id.ToString() : entry.Name;
        }
    }

    public sealed class FolderListing : InfoReader<FolderListingRow> { internal FolderListing(IEnumerable<FolderListingRow> e) : base(e) { } }

    // ---- recycle bin ----

    public static class RecycleBin
    {
        public static RecycleBinListing GetListing(RecycleBinColumn column, SortDirection direction, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                List<RecycleBinListingRow> rows = r.Content.Entries.Where(e => e.Deleted).Select(e => new RecycleBinListingRow(e, session, r.Content.PathOf(r.Content.Find(e.ParentId) ?? r.Content.Find(1)))).ToList();
                Func<RecycleBinListingRow, object> key;
                switch (column)
                {
                    case RecycleBinColumn.ParentPath: key = x => x.ParentPath; break;
                    case RecycleBinColumn.EntryType: key = x => x.EntryType; break;
                    case RecycleBinColumn.DeleterName: key = x => x.DeleterName; break;
                    case RecycleBinColumn.DeletedTime: key = x => x.DeletedTime; break;
                    case RecycleBinColumn.PageCount: key = x => x.PageCount; break;
                    case RecycleBinColumn.Extension: key = x => x.Extension; break;
                    default: key = x => x.Name; break;
                }
                rows = (direction == SortDirection.Descending ? rows.OrderByDescending(key) : rows.OrderBy(key)).ToList();
                return new RecycleBinListing(rows);
            }
        }
    }

    public sealed class RecycleBinListing : InfoReader<RecycleBinListingRow>
    {
        readonly List<RecycleBinListingRow> rows;
        internal RecycleBinListing(List<RecycleBinListingRow> rows) : base(rows) { this.rows = rows; }

        /// <summary>Rows from the 1-based start index.</summary>
        public IEnumerable<RecycleBinListingRow> GetRowsData(int start, int count)
        {
            return rows.Skip(Math.Max(0, start - 1)).Take(count).ToList();
        }
    }

    public class RecycleBinListingRow
    {
        readonly EntryRecord entry;
        readonly Session session;

        internal RecycleBinListingRow(EntryRecord e, Session s, string parentPath)
        {
            entry = e;
            session = s;
            ParentPath = parentPath;
        }

        public static RecycleBinListingRow ConstructRow(int entryId, Session session)
        {
            return ConstructRow(entryId, 0, RecycleBinObjectType.Entry, session);
        }

        public static RecycleBinListingRow ConstructRow(int entryId, long fileId, RecycleBinObjectType type, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                EntryRecord e = r.Content.Entries.FirstOrDefault(x => x.Id == entryId && x.Deleted);
                if (e == null)
                    throw new ObnevioRepositoryException(string.Format("The entry {0} is not in the recycle bin.", entryId), Errors.InvalidEntryId);
                return new RecycleBinListingRow(e, session, r.Content.PathOf(r.Content.Find(e.ParentId) ?? r.Content.Find(1)));
            }
        }

        public int EntryId { get { return entry.Id; } }
        public string Name { get { return entry.Name; } }
        public string ParentPath { get; private set; }
        public EntryType EntryType { get { return entry.Type; } }
        public RecycleBinObjectType ObjectType { get { return RecycleBinObjectType.Entry; } }
        public string DeleterName { get { return entry.DeleterName; } }
        public DateTime DeletedTime { get { return entry.DeletedTime; } }
        public string Extension { get { return entry.Extension; } }
        public int PageCount { get { return entry.PageCount; } }
        public int PageNumber { get { return entry.PageCount; } }
        public long FileId { get { return entry.Id; } }

        /// <summary>Removes the entry for good.</summary>
        public bool Purge()
        {
            if (!session.HasAnyPrivileges(Privileges.PurgeEntries))
                return false;
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                // a folder goes with what it holds
                List<int> gone = new List<int> { entry.Id };
                for (int i = 0; i < gone.Count; i++)
                    gone.AddRange(r.Content.Entries.Where(e => e.ParentId == gone[i] && e.Id != gone[i]).Select(e => e.Id));
                r.Content.Locks.RemoveAll(l => gone.Contains(l.EntryId));
                return r.Content.Entries.RemoveAll(e => gone.Contains(e.Id)) > 0;
            }
        }

        /// <summary>Restores the entry into the folder at path.</summary>
        public void Restore(string path)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                EntryRecord parent = string.IsNullOrEmpty(path) ? r.Content.Find(entry.ParentId) ?? r.Content.Find(1) : r.Content.FindPath(path);
                entry.ParentId = parent.Id;
                entry.Deleted = false;
            }
        }

        public void RestorePageAsync(string path, PageRestoreOption option) { Restore(path); }
        public void RestorePageAsync(string path, PageRestoreOption option, int locationId) { Restore(path); }
    }

    // ---- entry locks ----

    public class EntryLockListingSettings
    {
        public bool PersistentLocksOnly { get; set; }
        public PersistentLockColumn SortColumn { get; set; }
        public SortDirection SortDirection { get; set; }
    }

    public class EntryLockListing : InfoReader<EntryLockListingRow>
    {
        readonly List<EntryLockListingRow> rows;
        EntryLockListing(List<EntryLockListingRow> rows) : base(rows) { this.rows = rows; }

        /// <summary>The persistent locks that hold documents checked out.</summary>
        public static EntryLockListing GetListing(int maxRows, PersistentLockColumn column, SortDirection direction, Session session)
        {
            return Listing(maxRows, new EntryLockListingSettings { PersistentLocksOnly = true, SortColumn = column, SortDirection = direction }, true, session);
        }

        public static EntryLockListing GetListing(int maxRows, EntryLockListingSettings settings, Session session) { return Listing(maxRows, settings, false, session); }

        static EntryLockListing Listing(int maxRows, EntryLockListingSettings settings, bool checkedOutOnly, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                IEnumerable<EntryLockListingRow> rows = r.Content.Locks.Where(l => !settings.PersistentLocksOnly || l.LifeTime == LockLifeTime.lfPersistentLock)
                    .Where(l => !checkedOutOnly || (r.Content.Find(l.EntryId) != null && r.Content.Find(l.EntryId).CheckedOut))
                    .Select(l => new EntryLockListingRow(l, r.Content.Find(l.EntryId), r.Content));
                Func<EntryLockListingRow, object> key;
                switch (settings.SortColumn)
                {
                    case PersistentLockColumn.Path: key = x => x.Path; break;
                    case PersistentLockColumn.Sid: key = x => x.Sid.Value; break;
                    case PersistentLockColumn.CreationTime: key = x => x.CreationTime; break;
                    case PersistentLockColumn.Comment: key = x => x.Comment; break;
                    default: key = x => x.EntryName; break;
                }
                rows = settings.SortDirection == SortDirection.Descending ? rows.OrderByDescending(key) : rows.OrderBy(key);
                return new EntryLockListing(rows.Take(maxRows).ToList());
            }
        }

        /// <summary>Rows from the 1-based start index.</summary>
        public IEnumerable<EntryLockListingRow> GetRows(int start, int count)
        {
            return rows.Skip(Math.Max(0, start - 1)).Take(count).ToList();
        }
    }

    public class EntryLockListingRow
    {
        internal EntryLockListingRow(LockRecord l, EntryRecord e, RepositoryContent content)
        {
            EntryId = l.EntryId;
            EntryName = e == null ? "" : e.Name;
            Path = e == null ? "" : content.PathOf(e);
            Sid = new SecurityIdentifier(l.Sid);
            LockToken = l.Token;
            Comment = l.Comment;
            CreationTime = l.Created;
            LockLifeTime = l.LifeTime;
        }

        public int EntryId { get; private set; }
        public string EntryName { get; private set; }
        public string Path { get; private set; }
        public SecurityIdentifier Sid { get; private set; }
        public string LockToken { get; private set; }
        public string Comment { get; private set; }
        public DateTime CreationTime { get; private set; }
        public LockLifeTime LockLifeTime { get; private set; }
    }

    // ---- search catalog and index ----

    public enum CatalogConnectionState { Unknown, Connected, ConnectionFailure, LicenseUnavailable, ReadOnly, Error }
    [Flags]
    public enum CatalogCreationOptions { None = 0, Overwrite = 1, UsingSSL = 2 }
    [Flags]
    public enum CatalogAttachOptions { None = 0, UsingSSL = 2 }
    public enum IndexOption { All, Incremental, IndexNewFilesOnly, Unindexed }
    /// <summary>The state of the indexer (same order as the Web Admin's IndexStatus).</summary>
    public enum IndexingStatus { Stopped, Idle, Indexing, Paused, Unknown, ErrorState }

    /// <summary>The repository's search catalog on the search server.</summary>
    public class Catalog
    {
        readonly Session session;
        bool delete, detach;

        internal Catalog(Session session)
        {
            this.session = session;
            CatalogState c;
            lock (Store.Gate)
                c = session.Repo.Content.Catalog;
            if (c != null)
            {
                Server = c.Server;
                Port = c.Port;
                Path = c.Path;
                DefaultLanguage = c.DefaultLanguage;
                IsAttached = c.Attached;
            }
        }

        public string Server { get; set; }
        public int Port { get; set; }
        public string Path { get; set; }
        public string DefaultLanguage { get; set; } = "";
        public bool IsAttached { get; private set; }

        CatalogState State(bool create = false)
        {
            RepositoryState r = session.Repo;
            if (!session.HasAnyPrivileges(Privileges.ConfigureSearch))
                throw Store.Denied();
            if (r.Content.Catalog == null && !create)
                throw new ObnevioRepositoryException("The repository has no search catalog.", Errors.NotFound);
            return r.Content.Catalog;
        }

        public void Create(CatalogCreationOptions options)
        {
            lock (Store.Gate)
            {
                if (State(true) != null && (options & CatalogCreationOptions.Overwrite) == 0)
                    throw new ObnevioRepositoryException("The repository already has a search catalog.", Errors.ObjectExists);
                session.Repo.Content.Catalog = new CatalogState { Server = Server, Port = Port, Path = Path, DefaultLanguage = DefaultLanguage, UseSsl = (options & CatalogCreationOptions.UsingSSL) != 0 };
            }
            IsAttached = true;
        }

        public void Attach(string path, CatalogAttachOptions options)
        {
            lock (Store.Gate)
            {
                CatalogState c = State(true) ?? new CatalogState();
                c.Server = Server; c.Port = Port; c.Path = path; c.Attached = true; c.UseSsl = (options & CatalogAttachOptions.UsingSSL) != 0;
                session.Repo.Content.Catalog = c;
            }
            IsAttached = true;
        }

        public void Delete() { delete = true; }
        public void Detach() { detach = true; }
        public void SetUseSSL(bool useSsl) { lock (Store.Gate) State().UseSsl = useSsl; }
        public bool GetPEPEnabled() { lock (Store.Gate) return State().PepEnabled; }
        public void SetPEPEnabled(bool enabled) { lock (Store.Gate) State().PepEnabled = enabled; }

        public void Save()
        {
            lock (Store.Gate)
            {
                CatalogState c = State();
                if (delete)
                    session.Repo.Content.Catalog = null;
                else if (detach)
                    c.Attached = false;
                else
                {
                    c.Server = Server; c.Port = Port; c.Path = Path; c.DefaultLanguage = DefaultLanguage;
                }
            }
            IsAttached = !delete && !detach && IsAttached;
            delete = detach = false;
        }

        public CatalogConnectionInfo GetConnectionInfo()
        {
            lock (Store.Gate)
            {
                CatalogState c = State();
                RepositoryState r = session.Repo;
                return new CatalogConnectionInfo
                {
                    CatalogId = c.Id, CatalogName = r.Name, LFSName = r.Server.Name, LFSPort = r.Server.Port, RepositoryUuid = new Guid(r.DomainSid.GetHashCode(), 0, 0, new byte[8]),
                    State = c.Attached ? CatalogConnectionState.Connected : CatalogConnectionState.Unknown, LFSReturnMessage = ""
                };
            }
        }
    }

    public class CatalogConnectionInfo
    {
        public Guid CatalogId { get; internal set; }
        public string CatalogName { get; internal set; }
        public string LFSName { get; internal set; }
        public int LFSPort { get; internal set; }
        public int LFSReturnError { get; internal set; }
        public string LFSReturnMessage { get; internal set; }
        public Guid RepositoryUuid { get; internal set; }
        public CatalogConnectionState State { get; internal set; }
    }

    /// <summary>The indexing settings and state of the repository.</summary>
    public class IndexConfiguration
    {
        readonly Session session;
        bool? pause;
        IndexOption? reindex;
        bool clear;

        internal IndexConfiguration(Session session)
        {
            this.session = session;
            lock (Store.Gate)
                WillAutoIndex = session.Repo.Content.AutoIndex;
        }

        public bool WillAutoIndex { get; set; }

        RepositoryContent Content()
        {
            RepositoryContent c = session.Repo.Content;
            if (c.Catalog == null || !c.Catalog.Attached)
                throw new ObnevioRepositoryException("Could not contact the search service: the repository has no attached search catalog.", Errors.NotFound);
            return c;
        }

        public IndexingStatus GetIndexingStatus()
        {
            lock (Store.Gate)
            {
                RepositoryContent c = Content();
                return c.IndexingPaused ? IndexingStatus.Paused : c.IndexQueue.Count > 0 ? IndexingStatus.Indexing : IndexingStatus.Idle;
            }
        }

        public IndexingStatusReport GetIndexingStatusReport()
        {
            lock (Store.Gate)
            {
                RepositoryContent c = Content();
                return new IndexingStatusReport { Status = GetIndexingStatus(), IsQueueEmpty = c.IndexQueue.Count == 0, LastIndexedEntry = c.LastIndexedEntry, OptimizationPurpose = "" };
            }
        }

        public int GetIndexQueueLength(out bool isAccurate)
        {
            isAccurate = true;
            lock (Store.Gate)
                return Content().IndexQueue.Count;
        }

        public void PauseIndexing() { pause = true; }
        public void ResumeIndexing() { pause = false; }
        public void Reindex(IndexOption option) { reindex = option; }
        public void ClearQueue() { clear = true; }

        public void Save()
        {
            if (!session.HasAnyPrivileges(Privileges.ConfigureSearch))
                throw Store.Denied();
            lock (Store.Gate)
            {
                RepositoryContent c = session.Repo.Content;
                c.AutoIndex = WillAutoIndex;
                if (pause.HasValue || reindex.HasValue || clear)
                    Content();
                if (pause.HasValue)
                    c.IndexingPaused = pause.Value;
                if (clear)
                    c.IndexQueue.Clear();
                if (reindex.HasValue)
                    c.IndexQueue.AddRange(c.Entries.Where(e => !e.Deleted && e.Type == EntryType.Document).Select(e => e.Id).Except(c.IndexQueue).ToList());
                if (!c.IndexingPaused && c.IndexQueue.Count > 0)
                {
                    // the stand-in indexes at once: no text is extracted, the queue is worked off
                    c.LastIndexedEntry = c.IndexQueue.Last();
                    c.IndexQueue.Clear();
                }
            }
            pause = null;
            reindex = null;
            clear = false;
        }
    }

    public class IndexingStatusReport
    {
        public IndexingStatus Status { get; internal set; }
        public bool IsQueueEmpty { get; internal set; }
        public int CurrentlyIndexingEntry { get; internal set; }
        public int LastIndexedEntry { get; internal set; }
        public bool IsMergingIndex { get; internal set; }
        public bool IsOptimizingIndex { get; internal set; }
        public int OptimizationProgress { get; internal set; }
        public string OptimizationPurpose { get; internal set; }
        /// <summary>Documents indexed in the last 1, 5 and 15 minutes.</summary>
        public int[] RecentDocumentIndexCounts { get; internal set; } = new int[3];
        public int[] RecentPageIndexCounts { get; internal set; } = new int[3];
    }

    public class FileType
    {
        public string Extension { get; internal set; }
        public string Description { get; internal set; }
    }

    /// <summary>The words the indexer skips for one language.</summary>
    public class StopwordConfiguration
    {
        readonly Session session;
        readonly string language;
        List<string> words;

        internal StopwordConfiguration(string language, Session session)
        {
            this.session = session;
            this.language = language ?? "";
            List<string> stored;
            lock (Store.Gate)
                words = session.Repo.Content.Stopwords.TryGetValue(this.language, out stored) ? stored.ToList() : Defaults();
        }

        static List<string> Defaults() { return new List<string> { "a", "an", "and", "the", "of", "or", "to" }; }

        public IEnumerable<string> Stopwords { get { return words.ToList(); } }
        public void ClearStopwords() { words.Clear(); }
        public void ResetToDefault() { words = Defaults(); }

        public void AddStopwords(string[] add)
        {
            foreach (string w in add)
            {
                if (!ValidateStopword(w))
                    throw new ObnevioRepositoryException(string.Format("\"{0}\" is not a valid stop word.", w), Errors.InvalidEntryId);
                if (!words.Contains(w, StringComparer.OrdinalIgnoreCase))
                    words.Add(w);
            }
        }

        /// <summary>A stop word is one word of letters or digits.</summary>
        public bool ValidateStopword(string word)
        {
            return !string.IsNullOrEmpty(word) && word.All(char.IsLetterOrDigit);
        }

        public void Save()
        {
            if (!session.HasAnyPrivileges(Privileges.ConfigureSearch))
                throw Store.Denied();
            lock (Store.Gate)
                session.Repo.Content.Stopwords[language] = words.ToList();
        }
    }

    // ---- signing certificates ----

    public class LfX509Certificate
    {
        public LfX509Certificate(X509Certificate2 certificate, SecurityIdentifier associatedSid)
        {
            Certificate = certificate;
            AssociatedSid = associatedSid;
        }

        public X509Certificate2 Certificate { get; private set; }
        public SecurityIdentifier AssociatedSid { get; private set; }
    }

    /// <summary>The repository's store of signing certificates.</summary>
    public class LfCertificateStore
    {
        readonly Session session;
        public LfCertificateStore(Session session) { this.session = session; }

        public IEnumerable<LfX509Certificate> GetAllCertificates()
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return r.Content.Certificates.ToList();
        }

        public LfX509Certificate GetCertificate(string thumbprint)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                LfX509Certificate c = r.Content.Certificates.FirstOrDefault(x => string.Equals(x.Certificate.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase));
                if (c == null)
                    throw new ObjectNotFoundException(string.Format("The certificate {0} was not found.", thumbprint));
                return c;
            }
        }

        /// <summary>Adds a certificate; one with the same thumbprint is replaced when overwrite is set.</summary>
        public void AddCertificate(X509Certificate2 certificate, SecurityIdentifier associatedSid, bool overwrite)
        {
            if (!session.HasAnyPrivileges(Privileges.Certificates))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                if (r.Content.Certificates.Any(x => x.Certificate.Thumbprint == certificate.Thumbprint) && !overwrite)
                    throw new ObnevioRepositoryException("The certificate is already in the store.", Errors.ObjectExists);
                r.Content.Certificates.RemoveAll(x => x.Certificate.Thumbprint == certificate.Thumbprint);
                r.Content.Certificates.Add(new LfX509Certificate(certificate, associatedSid));
            }
        }

        public void RemoveCertificate(string thumbprint)
        {
            if (!session.HasAnyPrivileges(Privileges.Certificates))
                throw Store.Denied();
            LfX509Certificate c = GetCertificate(thumbprint);
            lock (Store.Gate)
                session.Repo.Content.Certificates.Remove(c);
        }
    }
}
