// Stands in for LFSO91Lib's application, server, database and connection objects (LFApplication,
// LFServer, LFDatabase, LFConnection, options, locale, collections): logging in and out of the
// in-memory repositories of Store.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LFSO91Lib
{
    /// <summary>Root of every object; Dispose is harmless (nothing native is held).</summary>
    public class ILFObject : IDisposable
    {
        internal LFDatabase Db;
        public virtual void Dispose() { }
    }

    public partial class ILFCollection : ILFObject, IEnumerable
    {
        internal IList Items;
        public ILFCollection() { Items = new List<object>(); }
        internal ILFCollection(IEnumerable items) { Items = items.Cast<object>().ToList(); }
        public int Count { get { return Items.Count; } }
        /// <summary>One-based, as in COM.</summary>
        [System.Runtime.CompilerServices.IndexerName("Member")]
        public object this[int index] { get { return Items[index - 1]; } }
        public object get_Item(int index) { return Items[index - 1]; }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    public class LFCollection : ILFCollection
    {
        public LFCollection() { }
        internal LFCollection(IEnumerable items) : base(items) { }
    }

    public class LFApplication : ILFObject
    {
        public static bool Tracing;
        public LFServer GetServerByName(string name) { return new LFServerClass(Store.Server(name)); }
        public ILFCollection GetAllServers() { return new LFCollection(Store.Servers.Values.Select(s => new LFServerClass(s))); }
        /// <summary>
        /// The path is ignored and no trace file is written here; in LFSO, tracing writes to the
        /// given file.
        /// </summary>
        public void EnableTracing(string path) { Tracing = true; }
        public void DisableTracing() { Tracing = false; }
    }
    public class LFApplicationClass : LFApplication { }

    public class ILFServer : ILFObject
    {
        internal SServer S;
        public string Name { get { return S.Name; } }
        public string Version { get { return S.Version; } }
        public int ListeningPort { get { return S.Port; } }
        public string Serial { get { return "STANDIN-" + S.Name.ToUpperInvariant(); } }
        public string DefaultDatabase { get { return S.Repos.Keys.FirstOrDefault(); } }
        public bool HasFeature(string feature) { return S.Features.Contains(feature, StringComparer.OrdinalIgnoreCase); }
        public ILFCollection GetAllFeatures() { return new LFCollection(S.Features); }
        public LFDatabase GetDatabaseByName(string name)
        {
            SRepo r;
            if (!S.Repos.TryGetValue(name ?? "", out r)) throw Err.Make(LFError.DATABASE_NOT_FOUND, "The repository '" + name + "' was not found on " + S.Name + ".");
            return new LFDatabaseClass(r, null);
        }
        public ILFCollection GetAllDatabases() { return new LFCollection(S.Repos.Values.Select(r => new LFDatabaseClass(r, null))); }
    }
    public class LFServer : ILFServer { }
    public class LFServerClass : LFServer { internal LFServerClass(SServer s) { S = s; } }

    public class ILFDatabaseOptions : ILFObject
    {
        internal SRepo R;
        public bool VersionTrackingDisabled { get { return R.VersionTrackingDisabled; } set { R.VersionTrackingDisabled = value; } }
        public bool UseRecycleBin { get { return R.UseRecycleBin; } set { R.UseRecycleBin = value; } }
        public bool DisplayLastLogin { get { return GetOptionByName("DisplayLastLogin") != "false"; } }
        public bool TransferOrAccessionToNARA { get { return GetOptionByName("TransferOrAccessionToNARA") == "true"; } }
        public string DefaultCollationRule { get { return GetOptionByName("DefaultCollationRule") ?? ""; } }
        public string SearchCollationRule { get { return GetOptionByName("SearchCollationRule") ?? ""; } }
        public bool RequireUniqueSeriesCode { get { return GetOptionByName("RequireUniqueSeriesCode") == "true"; } }
        public bool SaveStickyNoteHistory { get { return GetOptionByName("SaveStickyNoteHistory") == "true"; } }
        public string GetOptionByName(string name) { string v; return R.Options.TryGetValue(name, out v) ? v : null; }
        public void SetOptionByName(string name, string value) { R.Options[name] = value; }
        /// <summary>
        /// The option setters write straight into the repository, so Update does nothing here. In
        /// LFSO, option changes are saved only when Update is called.
        /// </summary>
        public void Update() { }
    }
    public class LFDatabaseOptions : ILFDatabaseOptions { }

    public class LFIndexConfiguration : ILFObject { public bool AutoIndex { get { return true; } } }

    /// <summary>A repository as seen through one connection (or none, before logging in).</summary>
    public class ILFDatabase : ILFObject
    {
        internal SRepo R; internal LFConnection Conn;
        internal STrustee User { get { if (Conn == null || Conn.S.Terminated) throw Err.Make(LFError.NOT_CONNECTED, "Not connected to the repository."); return Conn.U; } }
        internal int Rights(SNode n) { return R.Rights(User, n); }
        internal void Need(SNode n, Access_Right right) { if ((Rights(n) & (int)right) == 0) throw Err.Denied(); }

        public string Name { get { return R.Name; } }
        public string GUID { get { return R.Guid.ToString("B").ToUpperInvariant(); } }
        public LFServer Server { get { return new LFServerClass(R.Server); } }
        public LFConnection CurrentConnection { get { return Conn; } }
        public LFDatabaseOptions DatabaseOptions { get { return new LFDatabaseOptions { R = R, Db = (LFDatabase)this }; } }
        public LFIndexConfiguration IndexConfiguration { get { return new LFIndexConfiguration(); } }
        public LFRecordMgrProperties RecordMgrProperties { get { return new LFRecordMgrProperties { Db = (LFDatabase)this }; } }
        public ILFCertificateStore CertificateStore { get { return new ILFCertificateStore { Db = (LFDatabase)this }; } }

        SNode Get(int id) { var n = R.Node(id); if (n == null) throw Err.NotFound(); if ((Rights(n) & (int)Access_Right.Browse) == 0 && n.Id != 1) throw Err.NotFound(); return n; }
        public LFEntry GetEntryByID(int id) { return (LFEntry)LFEntry.Wrap((LFDatabase)this, Get(id)); }
        public LFEntry GetEntryByPath(string path)
        {
            // a path may begin with the repository's name ("Repository\Folder"), as Web Access builds it
            bool named = path != null && !path.StartsWith("\\") && (path + "\\").StartsWith(R.Name + "\\", StringComparison.OrdinalIgnoreCase);
            var n = path == null ? null : R.ByPath(named ? path.Substring(R.Name.Length) : path); if (n == null) throw Err.Make(LFError.XAPI_INACCESSIBLE_PATH, "The path '" + path + "' was not found.");
            return GetEntryByID(n.Id);
        }
        public LFEntry GetEntryByNameAndParent(string name, object parent)
        {
            var p = ((ILFEntry)parent).N;
            var n = R.Children(p.Id).FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            if (n == null) throw Err.NotFound();
            return GetEntryByID(n.Id);
        }
        public LFSingleEntryListing GetSingleEntryListingByID(int id, object listingParams) { return new LFSingleEntryListing((LFDatabase)this, Get(id), (LFSingleListingParams)listingParams); }
        public LFSingleEntryListing GetSingleEntryListingByPath(string path, object listingParams)
        {
            var n = R.ByPath(path); if (n == null) throw Err.Make(LFError.XAPI_INACCESSIBLE_PATH, "The path '" + path + "' was not found.");
            return GetSingleEntryListingByID(n.Id, listingParams);
        }

        public LFQuery CreateQuery() { return new LFQuery { Db = (LFDatabase)this }; }
        public LFSearch CreateSearch() { return new LFSearchClass { Db = (LFDatabase)this }; }

        internal IEnumerable<T> Wrap<T>(IEnumerable<int> ids, Func<int, T> f) { return ids.Select(f); }
        public LFCollection GetAllTemplates() { return new LFCollection(R.Templates.Values.OrderBy(t => t.Name).Select(t => new LFTemplate((LFDatabase)this, t))); }
        /// <summary>
        /// includeHidden is ignored and every template is listed. In LFSO, hidden templates are
        /// left out unless it is true.
        /// </summary>
        public LFCollection GetAllTemplatesEx(bool includeHidden) { return GetAllTemplates(); }
        public LFTemplate GetTemplateByID(int id) { STemplate t; if (!R.Templates.TryGetValue(id, out t)) throw Err.NotFound(); return new LFTemplate((LFDatabase)this, t); }
        public LFTemplate GetTemplateByName(string name)
        {
            var t = R.Templates.Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (t == null) throw Err.NotFound(); return new LFTemplate((LFDatabase)this, t);
        }
        public LFCollection GetAllTemplateFields() { return new LFCollection(R.Fields.Values.OrderBy(f => f.Name).Select(f => new LFTemplateField((LFDatabase)this, f))); }
        /// <summary>
        /// includeHidden is ignored and every field is listed. In LFSO, hidden fields are left out
        /// unless it is true.
        /// </summary>
        public LFCollection GetAllTemplateFieldsEx(bool includeHidden) { return GetAllTemplateFields(); }
        public LFTemplateField GetTemplateFieldByID(int id) { SField f; if (!R.Fields.TryGetValue(id, out f)) throw Err.NotFound(); return new LFTemplateField((LFDatabase)this, f); }
        public LFTemplateField GetTemplateFieldByName(string name)
        {
            var f = R.Fields.Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (f == null) throw Err.NotFound(); return new LFTemplateField((LFDatabase)this, f);
        }
        public LFCollection GetAllTags() { return new LFCollection(R.Tags.Values.OrderBy(t => t.Name).Select(t => new LFTag((LFDatabase)this, t))); }
        public LFTag GetTagByID(int id) { STag t; if (!R.Tags.TryGetValue(id, out t)) throw Err.NotFound(); return new LFTag((LFDatabase)this, t); }
        public LFTag GetTagByName(string name)
        {
            var t = R.Tags.Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (t == null) throw Err.NotFound(); return new LFTag((LFDatabase)this, t);
        }
        public LFCollection GetAllLinkTypes() { return new LFCollection(R.LinkTypes.Values.Select(t => new LFLinkType { Db = (LFDatabase)this, T = t })); }
        public LFLinkType GetLinkTypeByID(int id) { SLinkType t; if (!R.LinkTypes.TryGetValue(id, out t)) throw Err.NotFound(); return new LFLinkType { Db = (LFDatabase)this, T = t }; }
        public LFCollection GetAllVolumes() { return new LFCollection(R.Volumes.Values.Select(v => new LFVolume { Db = (LFDatabase)this, V = v })); }
        public LFCollection GetAllVolumesEx(Volume_Listing_Type type) { return GetAllVolumes(); }
        public LFCollection GetWritableVolumes() { return new LFCollection(R.Volumes.Values.Where(v => !v.ReadOnly).Select(v => new LFVolume { Db = (LFDatabase)this, V = v })); }
        public LFVolume GetVolumeByID(int id) { SVolume v; if (!R.Volumes.TryGetValue(id, out v)) throw Err.NotFound(); return new LFVolume { Db = (LFDatabase)this, V = v }; }
        public LFVolume GetVolumeByName(string name)
        {
            var v = R.Volumes.Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (v == null) throw Err.NotFound(); return new LFVolume { Db = (LFDatabase)this, V = v };
        }
        public LFCollection GetAllClassificationLevels() { return new LFCollection(R.ClassLevels.Select(c => new LFClassificationLevel { LevelNumber = c.Number, Name = c.Name })); }
        public LFCollection GetAllUsers() { return new LFCollection(R.Trustees.Values.Where(t => !t.IsGroup).Select(t => LFTrusteeFactory.Wrap((LFDatabase)this, t))); }
        public LFCollection GetAllGroups() { return new LFCollection(R.Trustees.Values.Where(t => t.IsGroup).Select(t => LFTrusteeFactory.Wrap((LFDatabase)this, t))); }
        public object GetTrusteeByID(int id) { STrustee t; if (!R.Trustees.TryGetValue(id, out t)) throw Err.Make(LFError.ENTRY_NOT_FOUND, "The trustee was not found."); return LFTrusteeFactory.Wrap((LFDatabase)this, t); }
        public object GetTrusteeByName(string name)
        {
            var t = R.Trustee(name); if (t == null) throw Err.Make(LFError.ENTRY_NOT_FOUND, "The trustee '" + name + "' was not found.");
            return LFTrusteeFactory.Wrap((LFDatabase)this, t);
        }
        /// <summary>
        /// This stub always returns null. In LFSO the name is looked up as a domain account.
        /// </summary>
        public ILFDomainAccount LookupDomainAccount(string name) { return null; }
        public LFLDAPServerProfile GetLDAPServerProfileByName(string name) { throw Err.NotFound(); }
        public LFCommonStamp GetPublicStampByID(int id) { return Stamp(s => s.Owner == 0 && s.Id == id); }
        public LFCommonStamp GetPublicStampByName(string name) { return Stamp(s => s.Owner == 0 && s.Name == name); }
        public LFCommonStamp GetPersonalStampByID(int id) { return Stamp(s => s.Owner == User.Id && s.Id == id); }
        public LFCommonStamp GetPersonalStampByName(string name) { return Stamp(s => s.Owner == User.Id && s.Name == name); }
        LFCommonStamp Stamp(Func<SStamp, bool> f) { var s = R.Stamps.FirstOrDefault(f); if (s == null) throw Err.NotFound(); return new LFCommonStamp { Db = (LFDatabase)this, S = s }; }
        public LFRecycleBin GetRecycleBin(bool all) { return new LFRecycleBin { Db = (LFDatabase)this }; }
        public LFBusinessProcessDatabase GetBusinessProcessDatabase() { return new LFBusinessProcessDatabase { Db = (LFDatabase)this }; }
        public LFVersionGroup GetVersionGroupByID(int id) { return new LFVersionGroup((LFDatabase)this, id); }
        public ILFPLockListing GetPLockListing(int userId, PLock_Column sortColumn, Sort_Direction direction, bool all)
        {
            var rows = R.AllNodes().Where(n => n.PLockOwner != 0 && (all || userId == 0 ? n.PLockOwner == User.Id || all : n.PLockOwner == userId)).ToList();
            return new ILFPLockListing { Db = (LFDatabase)this, Rows = rows };
        }
        /// <summary>The manifest to sign; with counter-signatures given, it covers those signatures too.</summary>
        public object GetDocumentManifestByID(int id, object counterSignatures) { return Manifest(Get(id), 0, Targets(counterSignatures)); }
        public object GetDocumentManifestByIDAndVersionNumber(int id, int version, object counterSignatures) { return Manifest(Get(id), version, Targets(counterSignatures)); }
        internal static List<SSignature> Targets(object counterSignatures) { var c = counterSignatures as ILFDocumentSignatureCollection; return c == null ? new List<SSignature>() : c.S.ToList(); }
        internal byte[] Manifest(SNode n, int version, IEnumerable<SSignature> countersigned)
        {
            // The manifest is what a signature covers: the entry's identity, pages, text and file, and the signatures it counter-signs.
            var sb = new System.Text.StringBuilder();
            sb.Append(n.Guid).Append('|').Append(version).Append('|').Append(n.Name);
            foreach (var p in n.Pages) sb.Append('|').Append(p.Text).Append(p.Image == null ? 0 : p.Image.Length);
            if (n.Elect != null && n.Elect.Data != null) sb.Append('|').Append(Convert.ToBase64String(System.Security.Cryptography.SHA1.Create().ComputeHash(n.Elect.Data)));
            foreach (var s in countersigned) sb.Append("|sig:").Append(s.Id).Append(':').Append(Convert.ToBase64String(s.Data ?? new byte[0]));
            return System.Text.Encoding.UTF8.GetBytes(sb.ToString());
        }
    }
    public partial class LFDatabase : ILFDatabase, LFSO80Lib.ILFDatabase, LFSO81Lib.ILFDatabase, LFSO82Lib.ILFDatabase, LFSO83Lib.ILFDatabase, LFSO90Lib.ILFDatabase
    {
        object LFSO80Lib.ILFDatabase.GetEntryByID(int id) { return GetEntryByID(id); }
        object LFSO80Lib.ILFDatabase.GetEntryByPath(string path) { return GetEntryByPath(path); }
        object LFSO81Lib.ILFDatabase.GetEntryByID(int id) { return GetEntryByID(id); }
        object LFSO81Lib.ILFDatabase.GetEntryByPath(string path) { return GetEntryByPath(path); }
        object LFSO82Lib.ILFDatabase.GetEntryByID(int id) { return GetEntryByID(id); }
        object LFSO82Lib.ILFDatabase.GetEntryByPath(string path) { return GetEntryByPath(path); }
        object LFSO83Lib.ILFDatabase.GetEntryByID(int id) { return GetEntryByID(id); }
        object LFSO83Lib.ILFDatabase.GetEntryByPath(string path) { return GetEntryByPath(path); }
        LFSO90Lib.ILFEntry LFSO90Lib.ILFDatabase.GetEntryByID(int id) { return GetEntryByID(id); }
        LFSO90Lib.ILFEntry LFSO90Lib.ILFDatabase.GetEntryByPath(string path) { return GetEntryByPath(path); }
    }
    public class LFDatabaseClass : LFDatabase { internal LFDatabaseClass(SRepo r, LFConnection c) { R = r; Conn = c; Db = this; } }

    public partial class ILFLocale : ILFObject
    {
        internal Dictionary<Locale_Format, string> Patterns = new Dictionary<Locale_Format, string>();
        public string Name { get; set; } = CultureInfo.CurrentCulture.Name;
        public string TimeZoneID { get; set; } = TimeZoneInfo.Local.Id;
        /// <summary>The calendar dates are shown in: "gregorian", or "islamic" for the Hijri calendar.</summary>
        public string CalendarType { get; set; } = "gregorian";
        public string get_Pattern(Locale_Format format)
        {
            string p; if (Patterns.TryGetValue(format, out p)) return p;
            return format == Locale_Format.ShortDateFormat ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern;
        }
        public void set_Pattern(Locale_Format format, string pattern) { Patterns[format] = pattern; }
        public object Parse(string text, Locale_Format format) { return DateTime.ParseExact(text, get_Pattern(format), CultureInfo.CurrentCulture); }
        TimeZoneInfo Zone { get { try { return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneID); } catch (TimeZoneNotFoundException) { return TimeZoneInfo.Local; } } }
        public DateTime ToLocalTime(DateTime utc) { return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Unspecified), Zone); }
        public DateTime ToUTC(DateTime local) { return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), Zone); }
        /// <summary>
        /// The name is ignored, and the date is always Gregorian and starts at today, whatever
        /// CalendarType holds. In LFSO the named calendar is used.
        /// </summary>
        public ILFCalendarDate GetCalendar(string name) { return new ILFCalendarDate(); }
        public void Update() { }
    }
    public class LFLocale : ILFLocale { }

    /// <summary>A date in the locale's calendar (Gregorian here).</summary>
    public class ILFCalendarDate : ILFObject
    {
        public int Year { get; set; } = DateTime.Today.Year;
        public int Month { get; set; } = DateTime.Today.Month;
        public int DayOfMonth { get; set; } = DateTime.Today.Day;
        public void AssignFrom(ILFCalendarDate other) { Year = other.Year; Month = other.Month; DayOfMonth = other.DayOfMonth; }
        public DateTime GetOADate() { return new DateTime(Year, Month, DayOfMonth); }
    }

    public partial class ILFConnection : ILFObject
    {
        internal SRepo R; internal STrustee U; internal SSession S; string user, password;
        internal LFLocale locale = new LFLocale();
        internal void Check() { if (S == null || S.Terminated) throw Err.Make(LFError.NOT_CONNECTED, "The connection is not logged in."); S.Activity = DateTime.Now; }

        public string UserName { get { return U != null ? U.Name : user; } set { user = value; } }
        public string Password { set { password = value; } }
        public bool Secure { get; set; }
        public bool Shared { get; set; }
        public string ApplicationName { get; set; } = "Web Access";
        public License_Type LicenseType { get { Check(); return U.ReadOnly ? License_Type.ReadOnly : License_Type.Full; } set { } }

        /// <summary>Logs in to the database with UserName and Password; a wrong pair raises LOGIN_FAILED (9010).</summary>
        public void Create(LFDatabase database)
        {
            var r = database.R;
            var u = r.Trustee(user ?? "");
            if (u == null || u.IsGroup || u.Password != (password ?? "")) throw Err.Make(LFError.LOGIN_FAILED, "Invalid user name or password.");
            R = r; U = u; password = null;
            lock (r.Sessions)
            {
                var last = r.Sessions.Values.Where(s => s.UserId == u.Id).OrderByDescending(s => s.Login).FirstOrDefault();
                lastLogin = last?.Login; lastLogout = last?.Logout;
                S = new SSession { Id = r.NextId(), UserId = u.Id, Token = Guid.NewGuid().ToString("N") };
                r.Sessions[S.Id] = S;
            }
            database.Conn = (LFConnection)this;
            db = new LFDatabaseClass(r, (LFConnection)this);
        }
        public void Connect(LFDatabase database) { Create(database); }
        object lastLogin, lastLogout; LFDatabase db;

        public void Terminate() { if (S != null) { S.Terminated = true; S.Logout = DateTime.Now; } }
        public void Close() { Terminate(); }
        public bool IsTerminated { get { return S == null || S.Terminated; } }
        public bool get_IsTerminatedEx(bool poll) { return IsTerminated; }
        public bool IsTerminatedEx(bool poll) { return IsTerminated; }

        /// <summary>Stand-in for the serialized session: a token naming this session, valid while it is open.</summary>
        public object SerializedConnection { get { Check(); return System.Text.Encoding.UTF8.GetBytes(R.Server.Name + "|" + R.Name + "|" + S.Token); } }
        public string SerializedConnectionString { get { return System.Text.Encoding.UTF8.GetString((byte[])SerializedConnection); } }
        public void CloneFromSerializedConnection(object source)
        {
            var text = source is byte[] ? System.Text.Encoding.UTF8.GetString((byte[])source) : Convert.ToString(source);
            var parts = text.Split('|');
            if (parts.Length != 3) throw Err.Make(LFError.INVALID_PARAMETER, "Invalid serialized connection.");
            var r = Store.Server(parts[0]).Repos[parts[1]];
            var s = r.Sessions.Values.FirstOrDefault(x => x.Token == parts[2] && !x.Terminated);
            if (s == null) throw Err.Make(LFError.NOT_CONNECTED, "The session has ended.");
            R = r; U = r.Trustees[s.UserId]; S = s; db = new LFDatabaseClass(r, (LFConnection)this);
        }
        public void CloneFromSerializedConnectionString(string source) { CloneFromSerializedConnection(source); }
        public void Clone(LFConnection source) { R = source.R; U = source.U; S = source.S; db = new LFDatabaseClass(R, (LFConnection)this); }

        public LFDatabase Database { get { Check(); return db; } }
        public string DatabaseName { get { return R?.Name; } }
        public string ServerName { get { return R?.Server.Name; } }
        public int ID { get { Check(); return S.Id; } }
        public string GUID { get { Check(); return S.Token; } }
        public int UserID { get { Check(); return U.Id; } }
        public string SID { get { Check(); return U.Sid; } }
        public ILFSecurableTrustee Trustee { get { Check(); return (ILFSecurableTrustee)LFTrusteeFactory.Wrap(db, U); } }
        public Trustee_Type TrusteeType { get { return Trustee_Type.TRUSTEE_USER; } }
        public LFLocale Locale { get { return locale; } }
        public object LastLogin { get { return lastLogin; } }
        public object LastLogout { get { return lastLogout; } }
        public DateTime LoginTime { get { Check(); return S.Login; } }
        public DateTime LastActivity { get { Check(); return S.Activity; } }
        /// <summary>
        /// This is a fixed loopback address in this stub. In LFSO it is the address the connection
        /// came from.
        /// </summary>
        public string HostAddress { get { return "127.0.0.1"; } }
        public string OSUserName { get { return Environment.UserName; } }
        public object CertificateInfo { get { return null; } }
        public int MinimumServerVersion { get; set; }
        public int EntryCacheExpiration { get; set; }
        public void FlushEntryCache() { }
        public void Update() { }

        public bool CheckPasswordExpiration() { Check(); return U.Expired; }
        public int CheckPasswordWarning() { Check(); return -1; }

        public void CacheFeatureRights() { }
        public bool HasFeatureRight(Feature_Right right) { Check(); return U.Admin || (U.Features != null ? U.Features.Contains((int)right) : !U.ReadOnly); }
        public bool get_HasFeatureRight(Feature_Right right) { return HasFeatureRight(right); }
        public bool HasPrivilege(Privilege priv) { Check(); return U.Admin || (U.Privileges != null && U.Privileges.Contains((int)priv)); }
        public bool get_HasPrivilege(Privilege priv) { return HasPrivilege(priv); }
        /// <summary>
        /// Every event class counts as audited here. In LFSO the answer follows the repository's
        /// audit settings.
        /// </summary>
        public bool IsEventClassAudited(Audit_Event_Class c) { return true; }
        public bool get_IsEventClassAudited(Audit_Event_Class c) { return true; }

        public LFCollection GetAuthorizedTags()
        {
            Check(); return new LFCollection(R.Tags.Values.Where(t => !t.Secure || U.Admin || HasPrivilege(Privilege.ManageTags)).Select(t => new LFTag(db, t)));
        }
        public LFCollection GetAvailableAuditReasons(Audit_Event e)
        {
            Check(); return new LFCollection(R.AuditReasons.Where(a => a.Kind == (int)e).Select(a => new LFAuditReason { ID = a.Id, ReasonText = a.Text }));
        }
        public LFGroupWatermarks GetEffectiveWatermarks() { Check(); return new LFGroupWatermarks(R.Options.Where(o => o.Key.StartsWith("Watermark:")).Select(o => o.Value)); }
        public LFGroupNameCollection GetGroupNames() { Check(); return new LFGroupNameCollection(U.Groups.Select(g => R.Trustees[g].Name)); }
        public LFCollection GetBackgroundTasks() { return new LFCollection(); }
        public Array GetDelegatedAccessToken(DateTime expiration, int maxUses, int privmask, bool readOnly) { return (byte[])SerializedConnection; }
    }
    public class LFConnection : ILFConnection { }
    public class LFConnectionClass : LFConnection { }

    public partial class ILFGroupNameCollection : ILFCollection { internal ILFGroupNameCollection(IEnumerable<string> n) : base(n) { } public new string this[int i] { get { return (string)Items[i - 1]; } } }
    public class LFGroupNameCollection : ILFGroupNameCollection { internal LFGroupNameCollection(IEnumerable<string> n) : base(n) { } }
    public partial class ILFGroupWatermarks : ILFCollection { internal ILFGroupWatermarks(IEnumerable<string> n) : base(n) { } public new string this[int i] { get { return (string)Items[i - 1]; } } }
    public class LFGroupWatermarks : ILFGroupWatermarks { internal LFGroupWatermarks(IEnumerable<string> n) : base(n) { } }

    public class ILFAuditReason : ILFObject { public int ID { get; set; } public string ReasonText { get; set; } }
    public class LFAuditReason : ILFAuditReason { }
}
