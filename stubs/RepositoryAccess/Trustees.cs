// Stands in for the repository server's client library (Obnevio.RepositoryAccess): trustees
// (repository users and groups, Windows and LDAP accounts), their privileges, feature rights,
// attributes, tags and watermarks, LDAP server profiles and the named-user licences, over the
// in-memory server of Store.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.DirectoryServices;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Obnevio.RepositoryAccess.Audit;
using Obnevio.RepositoryAccess.ServiceAccess;

namespace Obnevio.RepositoryAccess
{
    /// <summary>Repository privileges (bit values as the Web Admin's WebPrivileges). Of names for one value
    /// the last declared is the one ToString gives (under Mono).</summary>
    [Flags]
    public enum Privileges
    {
        None = 0,
        ManageTrustees = 1, ManageAccounts = 1, ManageUsersAndGroups = 1, ManageTrusteeAttributes = 1, ModifyWindowsUsersGroups = 1,
        TRUSTEE_ADMINISTRATION = 1, TrusteeManagementPermission = 1, Administration = 1, AnyTrusteeRight = 1, Trustee = 1,
        Volumes = 2, Volume = 2,
        Metadata = 4, ManageTemplateAndField = 4, CreateTemplate = 4, ModifyFields = 4,
        EntryAccess = 8,
        ReadAccess = 16,
        RecordManager = 32, ManageRetentionSchedules = 32,
        Connection = 64, ModifyPolicies = 64, ManageSecurityPermission = 64, Connections = 64,
        ViewAudit = 128, RetrieveData = 128, AccessAuditTrail = 128,
        BypassPropertyPasswords = 256,
        ConfigureAudit = 512, Audit = 512, AUDIT_TRAIL_ADMINISTRATION = 512, ManageSettings = 512, ConfigureAuditTrail = 512,
        ConfigureRepository = 1024, Repository = 1024, ConfigureSettings = 1024,
        ConfigureSearch = 2048, SearchRepository = 2048, ConfigurationPermission = 2048, RebuildIndex = 2048,
        SetPrivileges = 4096,
        ViewActivityLog = 8192, ViewSystemActivityLog = 8192,
        PurgeEntries = 16384, PurgeDeletedEntries = 16384, Purge = 16384,
        BypassFilters = 32768, BypassSecurityFilter = 32768,
        ExternalTable = 65536, ManageExternalTable = 65536,
        BypassBrowse = 131072, BypassSecurityBrowsing = 131072,
        SeeAllUserAreas = 262144,
        ClassificationLevels = 524288, ManageClassification = 524288,
        Stamp = 1048576, CreatePersonalStamps = 1048576, Stamps = 1048576,
        FilterExpressions = 2097152, ManageSecurityFilter = 2097152,
        Tag = 4194304, ManageTags = 4194304, Tags = 4194304,
        CreateField = 8388608, CreateFields = 8388608,
        EntryLink = 16777216, Document_Links_Manage_link_types = 16777216, Links = 16777216,
        RepositoryProperties = 33554432,
        Certificates = 67108864, GetCertificates = 67108864, ManageCertification = 67108864,
        SetEntryComment = 134217728, CommentOnEntries = 134217728,
        DeleteRevision = 268435456, DeleteRevisions = 268435456,
        Discussions = 536870912,
        All = 0x3FFFFFFF
    }

    /// <summary>Feature rights (bit values as the Web Admin's WebFeatureRights).</summary>
    [Flags]
    public enum FeatureRights
    {
        None = 0, Scan = 1, ExportTags = 2, Export = 2, PrintTags = 4, Print = 4, Search = 8, Delete = 16, Import = 32,
        Move = 256, Process = 512, EditText = 1024, Migrate = 4096, Extended = 8192, ApplyWatermarks = 536870912,
        All = 0x7FFFFFFF
    }

    /// <summary>The kind of a trustee; whether it is a user or a group is AccountReference.IsUser.</summary>
    public enum TrusteeType
    {
        Unknown = 0,
        User = 1, ObnevioUser = 1, LfUser = 1, Account = 1, DatabaseAccount = 1,
        Group = 2, ObnevioGroup = 2, DatabaseGroup = 2,
        WindowsUser = 3, WindowsGroup = 3, WindowsAccount = 3, WindowsUserOrGroup = 3, WindowsUserGroup = 3, Windows = 3,
        LDAP = 4, LdapEntry = 4, LdapUser = 4, LdapGroup = 4, Ldap = 4,
        System = 5,
        SystemGroup = 6,
        Local = 7,
        Role = 8,
        IDPUser = 9
    }

    public enum NamedUserStatus { None = 0, NotRegistered = 0, Registered = 2, Unlicensed = 3 }

    /// <summary>The security settings a repository keeps for one SID.</summary>
    public class TrusteeInfo
    {
        internal Session session;
        internal string AccountName;
        internal bool IsUser = true;
        internal bool? LogOn;
        internal Dictionary<string, string> Attributes = new Dictionary<string, string>();
        internal List<string> Watermarks = new List<string>();
        internal List<int> TagIds = new List<int>();

        [Flags]
        public enum TrusteeFields { None = 0, Sid = 1, LdapFriendlyAccountName = 2, LdapDistinguishedName = 4 }

        public TrusteeInfo() { }

        public SecurityIdentifier Sid { get; internal set; }
        public bool IsSecured { get; internal set; }
        public Privileges Privileges { get; set; }
        public FeatureRights FeatureRights { get; set; }
        public bool ReadOnlyAccess { get; set; }
        public bool AuditMaskAssigned { get; set; }
        public AuditClasses SuccessAuditMask { get; set; }
        public AuditClasses FailureAuditMask { get; set; }
        public DateTime LastLogOn { get; internal set; }
        public DateTime LastLogOut { get; internal set; }
        public bool IsLdapUser { get; set; }
        public string LdapFriendlyName { get; set; }
        public string LdapDistinguishedName { get; set; }
        public TrusteeType TrusteeType { get { return Trustee.KindOf(Sid, session == null ? null : session.Repo); } }

        public bool HasAnyPrivileges(Privileges p) { return (Privileges & p) != 0; }
        public bool HasAllPrivileges(Privileges p) { return (Privileges & p) == p; }
        public bool HasAnyFeatureRights(FeatureRights f) { return (FeatureRights & f) != 0; }

        /// <summary>The repository accounts linked to this Windows account.</summary>
        public IEnumerable<AccountReference> LinkedAccounts
        {
            get
            {
                RepositoryState r = session.Repo;
                lock (Store.Gate)
                    return r.Table(typeof(AccountInfo)).Cast<AccountInfo>().Where(a => a.LinkedSids.Contains(Sid.Value)).Select(a => new AccountReference(a.Sid, session)).ToList();
            }
        }

        public AssignedTagCollection Tags
        {
            get
            {
                List<AssignedTag> tags = new List<AssignedTag>();
                if (session != null)
                    lock (Store.Gate)
                        foreach (int id in TagIds)
                        {
                            InfoBase t = session.Repo.Table(typeof(TagInfo)).FirstOrDefault(x => x.Id == id);
                            if (t != null)
                                tags.Add(new AssignedTag(id, t.Key));
                        }
                return new AssignedTagCollection(tags);
            }
        }

        public void AssignTag(TagInfo tag) { if (!TagIds.Contains(tag.Id)) TagIds.Add(tag.Id); }
        public void AssignTag(AssignedTag tag) { if (!TagIds.Contains(tag.TagId)) TagIds.Add(tag.TagId); }
        public void UnassignTag(TagInfo tag) { TagIds.Remove(tag.Id); }
        public void UnassignTag(AssignedTag tag) { TagIds.Remove(tag.TagId); }

        public IEnumerable<string> GetWatermarks() { return Watermarks.ToList(); }
        public void AddWatermark(string watermark) { if (!Watermarks.Contains(watermark)) Watermarks.Add(watermark); }
        public void RemoveWatermark(string watermark) { Watermarks.Remove(watermark); }

        public TrusteeAttributeCollection GetAttributes() { return new TrusteeAttributeCollection(this); }

        public void Save()
        {
            if (session == null)
                throw new ObnevioRepositoryException("The trustee is not attached to a session.", Errors.NotLoggedIn);
            Trustee.Write(session, this);
        }

        internal TrusteeInfo Copy(Session s)
        {
            TrusteeInfo c = (TrusteeInfo)MemberwiseClone();
            c.session = s;
            c.Attributes = new Dictionary<string, string>(Attributes);
            c.Watermarks = Watermarks.ToList();
            c.TagIds = TagIds.ToList();
            return c;
        }
    }

    /// <summary>The attributes (name/value pairs) of a trustee; Save writes them.</summary>
    public class TrusteeAttributeCollection : Dictionary<string, string>
    {
        readonly TrusteeInfo trustee;
        internal TrusteeAttributeCollection(TrusteeInfo trustee) : base(trustee.Attributes) { this.trustee = trustee; }

        public void Add(KeyValuePair<string, string> pair) { this[pair.Key] = pair.Value; }

        public void Save()
        {
            TrusteeInfo stored = Trustee.GetInfo(trustee.Sid, trustee.session);
            stored.Attributes = new Dictionary<string, string>(this);
            stored.Save();
            trustee.Attributes = new Dictionary<string, string>(this);
        }
    }

    public class AssignedTag
    {
        internal AssignedTag(int id, string name) { TagId = id; TagName = name; }
        public int TagId { get; private set; }
        public string TagName { get; private set; }
    }

    public sealed class AssignedTagCollection : ReadOnlyCollection<AssignedTag> { internal AssignedTagCollection(IList<AssignedTag> e) : base(e) { } }

    public sealed class WindowsAccountReader : InfoReader<TrusteeInfo> { internal WindowsAccountReader(IEnumerable<TrusteeInfo> e) : base(e) { } }

    /// <summary>Calls on the security settings of any trustee.</summary>
    public static class Trustee
    {
        internal const string LdapSidPrefix = "S-1-9-1-";

        /// <summary>Everyone and the built-in Windows groups: Windows accounts that are groups.</summary>
        internal static bool IsWellKnownGroup(string sid) { return sid == "S-1-1-0" || sid == "S-1-5-11" || sid.StartsWith("S-1-5-32-"); }

        internal static TrusteeType KindOf(SecurityIdentifier sid, RepositoryState r)
        {
            if (sid == null) return TrusteeType.Unknown;
            string v = sid.Value;
            if (v == "S-1-3-0" || v == "S-1-5-18" || v == "S-1-5-19" || v == "S-1-5-20") return TrusteeType.System;
            if (v.StartsWith(LdapSidPrefix)) return TrusteeType.Ldap;
            AccountInfo a = Account.Find(sid, r);
            if (a != null) return a is GroupInfo ? TrusteeType.DatabaseGroup : TrusteeType.DatabaseAccount;
            return TrusteeType.Windows;
        }

        /// <summary>The stored record of a SID; with create, a new one is added.</summary>
        internal static TrusteeInfo Record(RepositoryState r, SecurityIdentifier sid, bool create)
        {
            TrusteeInfo t;
            if (!r.Trustees.TryGetValue(sid.Value, out t) && create)
                r.Trustees[sid.Value] = t = new TrusteeInfo { Sid = sid, IsSecured = true };
            return t;
        }

        internal static void Write(Session s, TrusteeInfo t)
        {
            if (!s.HasAnyPrivileges(Privileges.Trustee | Privileges.SetPrivileges | Privileges.Tag | Privileges.ConfigureAudit))
                throw Store.Denied();
            RepositoryState r = s.Repo;
            lock (Store.Gate)
            {
                TrusteeInfo c = t.Copy(null);
                c.IsSecured = true;
                TrusteeInfo old = Record(r, t.Sid, false);
                if (old != null)
                {
                    c.LogOn = old.LogOn;
                    c.LastLogOn = old.LastLogOn;
                    c.LastLogOut = old.LastLogOut;
                }
                r.Trustees[t.Sid.Value] = c;
            }
            t.IsSecured = true;
        }

        public static TrusteeInfo GetInfo(SecurityIdentifier sid, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                TrusteeInfo t = Record(r, sid, false);
                if (t != null)
                    return t.Copy(session);
                AccountReference a = new AccountReference(sid, session);
                return new TrusteeInfo { Sid = sid, session = session, IsUser = a.IsUser, AccountName = a.AccountName };
            }
        }

        public static TrusteeInfo GetInfo(AccountReference account, Session session)
        {
            TrusteeInfo t = GetInfo(account.ToSecurityIdentifier(), session);
            t.AccountName = account.AccountName;
            t.IsUser = account.IsUser;
            if (account.TrusteeType == TrusteeType.Ldap)
            {
                t.IsLdapUser = account.IsUser;
                t.LdapDistinguishedName = account.AccountName;
                t.LdapFriendlyName = account.LdapFriendlyName;
            }
            return t;
        }

        /// <summary>Looks a trustee up by account name (Windows name, LDAP distinguished name or repository account).</summary>
        public static TrusteeInfo GetInfo(string name, Session session) { return GetInfo(new AccountReference(name, session), session); }

        /// <summary>Stores the security settings of an account; its SID comes from the account.</summary>
        public static void SetInfo(AccountReference account, TrusteeInfo info, Session session)
        {
            TrusteeInfo t = info.Copy(session);
            t.Sid = account.ToSecurityIdentifier();
            t.AccountName = account.AccountName;
            t.IsUser = account.IsUser;
            if (account.TrusteeType == TrusteeType.Ldap)
            {
                t.IsLdapUser = account.IsUser;
                t.LdapDistinguishedName = account.AccountName;
                t.LdapFriendlyName = account.LdapFriendlyName;
            }
            Write(session, t);
        }

        /// <summary>Removes the security settings of a SID.</summary>
        public static void DeleteSecurity(SecurityIdentifier sid, Session session)
        {
            if (!session.HasAnyPrivileges(Privileges.Trustee))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                if (!r.Trustees.Remove(sid.Value))
                    throw new ObjectNotFoundException(string.Format("{0} has no security settings.", sid));
        }

        public static TrusteeAttributeCollection GetAttributes(AccountReference account, Session session) { return GetInfo(account, session).GetAttributes(); }

        public static void AddWatermark(SecurityIdentifier sid, string watermark, Session session)
        {
            TrusteeInfo t = GetInfo(sid, session);
            t.AddWatermark(watermark);
            t.Save();
        }

        /// <summary>The repository accounts linked to a Windows account.</summary>
        public static AccountReferenceCollection GetLinkedAccounts(SecurityIdentifier sid, Session session)
        {
            return new AccountReferenceCollection(GetInfo(sid, session).LinkedAccounts);
        }

        /// <summary>The repository groups a trustee is in, directly or through other groups.</summary>
        public static AccountReferenceCollection EnumInheritedGroups(SecurityIdentifier sid, Session session)
        {
            RepositoryState r = session.Repo;
            List<string> found = new List<string>();
            lock (Store.Gate)
            {
                List<GroupInfo> groups = r.Table(typeof(AccountInfo)).OfType<GroupInfo>().ToList();
                Queue<string> todo = new Queue<string>(new[] { sid.Value });
                while (todo.Count > 0)
                {
                    string s = todo.Dequeue();
                    foreach (GroupInfo g in groups.Where(g => (g.MemberSids.Contains(s) || g.LinkedSids.Contains(s)) && !found.Contains(g.Sid.Value)))
                    {
                        found.Add(g.Sid.Value);
                        todo.Enqueue(g.Sid.Value);
                    }
                }
            }
            return new AccountReferenceCollection(found.Select(s => new AccountReference(new SecurityIdentifier(s), session)));
        }

        static IEnumerable<TrusteeInfo> Enum(Session session, TrusteeType kind, Func<TrusteeInfo, bool> match)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return r.Trustees.Values.Where(t => KindOf(t.Sid, r) == kind && match(t)).Select(t => t.Copy(session)).ToList();
        }

        public static WindowsAccountReader EnumAllWindowsAccounts(Session session) { return new WindowsAccountReader(Enum(session, TrusteeType.Windows, t => t.IsSecured)); }
        public static WindowsAccountReader EnumAllWindowsAccounts(TrusteeInfo.TrusteeFields fields, Session session) { return EnumAllWindowsAccounts(session); }
        public static IEnumerable<TrusteeInfo> EnumGrantedWindowsAccounts(Session session) { return Enum(session, TrusteeType.Windows, t => t.LogOn == true); }
        public static IEnumerable<TrusteeInfo> EnumDeniedWindowsAccounts(Session session) { return Enum(session, TrusteeType.Windows, t => t.LogOn == false); }
        public static IEnumerable<TrusteeInfo> EnumGrantedLdapAccounts(Session session) { return Enum(session, TrusteeType.Ldap, t => t.LogOn == true); }
        public static IEnumerable<TrusteeInfo> EnumDeniedLdapAccounts(Session session) { return Enum(session, TrusteeType.Ldap, t => t.LogOn == false); }
        public static IEnumerable<TrusteeInfo> EnumSecuredLdapAccounts(Session session) { return Enum(session, TrusteeType.Ldap, t => t.IsSecured && t.LogOn == null); }
        public static IEnumerable<TrusteeInfo> EnumDeniedLdapAccounts(TrusteeInfo.TrusteeFields fields, Session session) { return EnumDeniedLdapAccounts(session); }
        public static IEnumerable<TrusteeInfo> EnumSecuredLdapAccounts(TrusteeInfo.TrusteeFields fields, Session session) { return EnumSecuredLdapAccounts(session); }
        public static IEnumerable<TrusteeInfo> EnumGrantedLdapAccounts(TrusteeInfo.TrusteeFields fields, Session session) { return EnumGrantedLdapAccounts(session); }
    }

    /// <summary>Names one trustee (repository account, Windows or LDAP account, well-known SID).</summary>
    public class AccountReference
    {
        readonly SecurityIdentifier sid;

        public AccountReference(SecurityIdentifier sid, Session session)
        {
            this.sid = sid;
            RepositoryState r = session.Repo;
            Resolve(r);
        }

        public AccountReference(AccountInfo account)
        {
            sid = account.Sid;
            AccountName = account.Name;
            IsUser = account is UserInfo;
            TrusteeType = account is GroupInfo ? TrusteeType.DatabaseGroup : TrusteeType.DatabaseAccount;
        }

        /// <summary>Resolves an account name: a repository account, a known Windows or LDAP account, or a Windows name the machine can translate.</summary>
        public AccountReference(string name, Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
            {
                AccountInfo a = r.Table(typeof(AccountInfo)).Cast<AccountInfo>().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                TrusteeInfo t = r.Trustees.Values.FirstOrDefault(x => string.Equals(x.AccountName, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(x.LdapDistinguishedName, name, StringComparison.OrdinalIgnoreCase));
                if (a != null)
                    sid = a.Sid;
                else if (t != null)
                    sid = t.Sid;
                else if (name.IndexOf("=", StringComparison.Ordinal) > 0 && name.IndexOf(",", StringComparison.Ordinal) > 0)
                {
                    sid = LdapSid(name);
                    AccountName = name;
                }
                else if (string.Equals(name, "Everyone", StringComparison.OrdinalIgnoreCase))
                    sid = new SecurityIdentifier("S-1-1-0");
                else
                {
                    try { sid = (SecurityIdentifier)new NTAccount(name).Translate(typeof(SecurityIdentifier)); }
                    catch (Exception) { throw new ObjectNotFoundException(string.Format("The account {0} could not be found.", name)); }
                    AccountName = name;
                }
            }
            Resolve(r);
        }

        /// <summary>The SID the server gives an LDAP entry: derived from its distinguished name.</summary>
        internal static SecurityIdentifier LdapSid(string dn)
        {
            byte[] h = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(dn.ToLowerInvariant()));
            return new SecurityIdentifier(Trustee.LdapSidPrefix + string.Join("-", Enumerable.Range(0, 4).Select(i => BitConverter.ToUInt32(h, i * 4))));
        }

        void Resolve(RepositoryState r)
        {
            string given = AccountName;
            lock (Store.Gate)
            {
                TrusteeType = Trustee.KindOf(sid, r);
                AccountInfo a = Account.Find(sid, r);
                TrusteeInfo t;
                r.Trustees.TryGetValue(sid.Value, out t);
                IsUser = true;
                if (a != null)
                {
                    AccountName = a.Name;
                    IsUser = a is UserInfo;
                }
                else if (TrusteeType == TrusteeType.Ldap)
                {
                    AccountName = t != null ? t.LdapDistinguishedName : given;
                    LdapFriendlyName = t != null && !string.IsNullOrEmpty(t.LdapFriendlyName) ? t.LdapFriendlyName : FriendlyOf(AccountName);
                    IsUser = t == null || t.IsLdapUser;
                }
                else if (sid.Value == "S-1-1-0")
                {
                    AccountName = "Everyone";
                    IsUser = false;
                }
                else if (sid.Value == "S-1-3-0")
                    AccountName = "CREATOR OWNER";
                else
                {
                    IsUser = !Trustee.IsWellKnownGroup(sid.Value);
                    if (t != null && t.AccountName != null)
                    {
                        AccountName = t.AccountName;
                        IsUser = t.IsUser;
                    }
                    if (AccountName == null)
                        try { AccountName = sid.Translate(typeof(NTAccount)).Value; }
                        catch (Exception) { AccountName = sid.Value; }
                }
            }
        }

        static string FriendlyOf(string dn)
        {
            if (string.IsNullOrEmpty(dn)) return dn;
            string first = dn.Split(',')[0];
            int eq = first.IndexOf('=');
            return eq < 0 ? first : first.Substring(eq + 1);
        }

        public string AccountName { get; set; }
        public string LdapFriendlyName { get; set; }
        public bool IsUser { get; private set; }
        public TrusteeType TrusteeType { get; private set; }
        public SecurityIdentifier ToSecurityIdentifier() { return sid; }

        public static bool IsLdapAccountSid(SecurityIdentifier sid) { return sid.Value.StartsWith(Trustee.LdapSidPrefix); }
        public static bool IsAccountSid(SecurityIdentifier sid) { return Store.FindRepo(r => Account.Find(sid, r) != null) != null; }
        public static bool IsWindowsAccountSid(SecurityIdentifier sid) { return !IsLdapAccountSid(sid) && !IsAccountSid(sid); }
    }

    public sealed class AccountReferenceCollection : ReadOnlyCollection<AccountReference>
    {
        internal AccountReferenceCollection(IEnumerable<AccountReference> e) : base(e.ToList()) { }
    }

    /// <summary>Calls on the repository's own accounts (users and groups).</summary>
    public static class Account
    {
        internal static AccountInfo Find(SecurityIdentifier sid, RepositoryState r)
        {
            if (r == null || sid == null) return null;
            lock (Store.Gate)
                return r.Table(typeof(AccountInfo)).Cast<AccountInfo>().FirstOrDefault(a => a.Sid == sid);
        }

        public static AccountInfo Create(AccountInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }

        public static AccountInfo GetInfo(SecurityIdentifier sid, Session session)
        {
            AccountInfo a = Find(sid, session.Repo);
            if (a == null)
                throw new ObjectNotFoundException(string.Format("The account {0} was not found.", sid));
            return (AccountInfo)a.Copy(session);
        }

        public static AccountInfo GetInfo(string name, Session session) { return Store.Get<AccountInfo>(session, name); }

        public static void Delete(SecurityIdentifier sid, Session session)
        {
            AccountInfo a = GetInfo(sid, session);
            a.Delete();
            a.Save();
        }

        public static AccountInfoReader EnumAll(Session session) { return new AccountInfoReader(Store.All<AccountInfo>(session)); }
        public static AccountInfoReader EnumUsers(Session session) { return new AccountInfoReader(Store.All<AccountInfo>(session).OfType<UserInfo>()); }
        public static AccountInfoReader EnumGroups(Session session) { return new AccountInfoReader(Store.All<AccountInfo>(session).OfType<GroupInfo>()); }
        public static AccountInfoReader EnumUsers(AccountInfo.AccountFields fields, Session session) { return EnumUsers(session); }
        public static AccountInfoReader EnumGroups(AccountInfo.AccountFields fields, Session session) { return EnumGroups(session); }
    }

    public sealed class AccountInfoReader : InfoReader<AccountInfo>
    {
        internal AccountInfoReader(IEnumerable<AccountInfo> e) : base(e) { }
        public static implicit operator List<AccountInfo>(AccountInfoReader reader) { return reader.ToList(); }
    }

    /// <summary>A repository account; its security settings are kept with the trustee record of its SID.</summary>
    public abstract class AccountInfo : InfoBase
    {
        [Flags]
        public enum AccountFields { Name = 1, AutoDefault = 2, Sid = 4, UserType = 8 }

        internal List<string> LinkedSids = new List<string>();
        Privileges? privileges;
        FeatureRights? featureRights;
        bool? readonlyAccess;

        public string Name { get; set; }
        public string Description { get; set; }
        public SecurityIdentifier Sid { get; internal set; }
        public TrusteeType TrusteeType { get { return this is GroupInfo ? TrusteeType.DatabaseGroup : TrusteeType.DatabaseAccount; } }
        internal override string Key { get { return Name; } }
        internal override void AddSuffix(string suffix) { Name += suffix; }
        internal override Type Table { get { return typeof(AccountInfo); } }

        internal TrusteeInfo Record()
        {
            TrusteeInfo t = null;
            if (Session != null && Sid != null)
                lock (Store.Gate)
                    t = Trustee.Record(Session.Repo, Sid, false);
            return t ?? new TrusteeInfo();
        }

        public Privileges Privileges { get { return privileges ?? Record().Privileges; } set { privileges = value; } }
        public FeatureRights FeatureRights { get { return featureRights ?? Record().FeatureRights; } set { featureRights = value; } }
        public bool ReadonlyAccess { get { return readonlyAccess ?? Record().ReadOnlyAccess; } set { readonlyAccess = value; } }

        /// <summary>Names of the groups the account is in.</summary>
        public string[] Groups
        {
            get
            {
                if (Session == null || Sid == null) return new string[0];
                RepositoryState r = Session.Repo;
                lock (Store.Gate)
                    return r.Table(typeof(AccountInfo)).OfType<GroupInfo>().Where(g => g.MemberSids.Contains(Sid.Value)).Select(g => g.Name).ToArray();
            }
        }

        public List<SecurityIdentifier> LinkedAccounts { get { return LinkedSids.Select(s => new SecurityIdentifier(s)).ToList(); } }
        public void LinkWindowsAccount(SecurityIdentifier sid) { if (!LinkedSids.Contains(sid.Value)) LinkedSids.Add(sid.Value); }
        public void UnlinkWindowsAccount(SecurityIdentifier sid) { LinkedSids.Remove(sid.Value); }
        public TrusteeInfo GetTrusteeInfo() { return Trustee.GetInfo(Sid, RequireSession()); }

        internal override InfoBase Clone()
        {
            AccountInfo c = (AccountInfo)base.Clone();
            c.LinkedSids = LinkedSids.ToList();
            return c;
        }

        internal override void OnSave(RepositoryState repo)
        {
            bool self = this is UserInfo && Sid == Session.UserIdentity && !privileges.HasValue && !featureRights.HasValue && !readonlyAccess.HasValue;
            if (!self && !Session.HasAnyPrivileges(Privileges.Trustee))
                throw Store.Denied();
            if (string.IsNullOrEmpty(Name))
                throw new ObnevioRepositoryException("An account needs a name.", Errors.InvalidEntryId);
            if (Sid == null)
                Sid = new SecurityIdentifier(repo.DomainSid + "-" + repo.NextRid++);
            TrusteeInfo t = Trustee.Record(repo, Sid, true);
            if (privileges.HasValue) t.Privileges = privileges.Value;
            if (featureRights.HasValue) t.FeatureRights = featureRights.Value;
            if (readonlyAccess.HasValue) t.ReadOnlyAccess = readonlyAccess.Value;
            privileges = null;
            featureRights = null;
            readonlyAccess = null;
        }

        internal override void OnDelete(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Trustee))
                throw Store.Denied();
            if (Sid == Session.UserIdentity)
                throw new ObnevioRepositoryException("An account can't delete itself.", Errors.InUse);
            repo.Trustees.Remove(Sid.Value);
            foreach (GroupInfo g in repo.Table(typeof(AccountInfo)).OfType<GroupInfo>())
                g.MemberSids.Remove(Sid.Value);
            repo.Server.ObnevioNamedUsers.RemoveAll(u => u.Sid == Sid);
        }
    }

    /// <summary>A repository user.</summary>
    public class UserInfo : AccountInfo
    {
        string passwordHash;
        List<string> joins = new List<string>();
        bool leaveAll;
        AuditClasses? success, failure;
        bool? auditAssigned;

        public UserInfo() { CanUsePassword = true; CanChangePassword = true; }

        public bool CanUsePassword { get; set; }
        public bool CanChangePassword { get; set; }
        public bool MustChangePassword { get; set; }
        public bool PasswordNeverExpires { get; set; }
        public int TemporaryPasswordAgeLimit { get; set; }
        public bool IsDisabled { get; set; }
        public NamedUserStatus NamedUserStatus { get; set; }
        public DateTime LastLogOn { get; internal set; }
        public DateTime LastLogOut { get; internal set; }
        internal DateTime PasswordSet { get; private set; }

        /// <summary>Sets a new password; only its hash is kept.</summary>
        public string Password { set { SetPassword(value); } }

        public AuditClasses SuccessAuditMask { get { return success ?? Record().SuccessAuditMask; } set { success = value; } }
        public AuditClasses FailureAuditMask { get { return failure ?? Record().FailureAuditMask; } set { failure = value; } }
        public bool AuditMaskAssigned { get { return auditAssigned ?? Record().AuditMaskAssigned; } set { auditAssigned = value; } }

        internal void SetPassword(string password)
        {
            passwordHash = Hash(password);
            PasswordSet = DateTime.UtcNow;
        }

        internal bool CheckPassword(string password) { return CanUsePassword && passwordHash != null && passwordHash == Hash(password); }

        static string Hash(string password)
        {
            return Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(password ?? "")));
        }

        public void JoinGroup(string groupName) { joins.Add(groupName); }
        public void LeaveAllGroups() { leaveAll = true; }

        internal override InfoBase Clone()
        {
            UserInfo c = (UserInfo)base.Clone();
            c.joins = joins.ToList();
            return c;
        }

        internal override void OnSave(RepositoryState repo)
        {
            base.OnSave(repo);
            TrusteeInfo t = Trustee.Record(repo, Sid, true);
            if (success.HasValue) t.SuccessAuditMask = success.Value;
            if (failure.HasValue) t.FailureAuditMask = failure.Value;
            if (auditAssigned.HasValue) t.AuditMaskAssigned = auditAssigned.Value;
            success = failure = null;
            auditAssigned = null;
            List<GroupInfo> groups = repo.Table(typeof(AccountInfo)).OfType<GroupInfo>().ToList();
            if (leaveAll)
                groups.ForEach(g => g.MemberSids.Remove(Sid.Value));
            foreach (string name in joins)
            {
                GroupInfo g = groups.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (g == null)
                    throw new ObjectNotFoundException(string.Format("The group {0} was not found.", name));
                if (!g.MemberSids.Contains(Sid.Value))
                    g.MemberSids.Add(Sid.Value);
            }
            joins.Clear();
            leaveAll = false;
            ObnevioNamedUserStatus(repo);
        }

        // the named-user status is a registration in the server's named-user database
        void ObnevioNamedUserStatus(RepositoryState repo)
        {
            List<Admin.ObnevioNamedUser> list = repo.Server.ObnevioNamedUsers;
            list.RemoveAll(u => u.Sid == Sid && NamedUserStatus != NamedUserStatus.Registered);
            if (NamedUserStatus == NamedUserStatus.Registered && !list.Any(u => u.Sid == Sid))
                list.Add(new Admin.ObnevioNamedUser(Name, repo.Name, false, Sid));
        }
    }

    /// <summary>A repository group.</summary>
    public class GroupInfo : AccountInfo
    {
        internal List<string> MemberSids = new List<string>();

        public List<AccountReference> Members
        {
            get { Session s = RequireSession(); return MemberSids.Select(m => new AccountReference(new SecurityIdentifier(m), s)).ToList(); }
        }

        public void AddMember(AccountReference member) { AddSid(member.ToSecurityIdentifier()); }
        public void AddMember(AccountInfo member) { AddSid(member.Sid); }
        /// <summary>Removes the member with the given account name.</summary>
        public void RemoveMember(string accountName)
        {
            Session s = RequireSession();
            MemberSids.RemoveAll(m => string.Equals(new AccountReference(new SecurityIdentifier(m), s).AccountName, accountName, StringComparison.OrdinalIgnoreCase));
        }
        public void ClearMembers() { MemberSids.Clear(); }

        void AddSid(SecurityIdentifier sid)
        {
            if (sid == Sid)
                throw new ObnevioRepositoryException("A group can't be its own member.", Errors.InvalidEntryId);
            if (!MemberSids.Contains(sid.Value))
                MemberSids.Add(sid.Value);
        }

        internal override InfoBase Clone()
        {
            GroupInfo c = (GroupInfo)base.Clone();
            c.MemberSids = MemberSids.ToList();
            return c;
        }
    }

    // ---- LDAP ----

    public enum LdapAuthenticationType { AnonymousBinding, SimpleBinding, WindowsAuthentication }
    public enum LdapSchemaType { Generic, ActiveDirectory, NovellEDirectory, Rfc2307 }

    public static class LdapServerProfile
    {
        public static LdapServerProfileInfo Create(LdapServerProfileInfo info, Session session) { return Store.Create(info, false, session); }
        public static LdapServerProfileInfo GetInfo(int id, Session session) { return Store.Get<LdapServerProfileInfo>(session, id); }
        public static LdapServerProfileInfoReader EnumLdapServerProfiles(Session session) { return new LdapServerProfileInfoReader(Store.All<LdapServerProfileInfo>(session)); }
        public static void Delete(int id, Session session) { Store.Delete<LdapServerProfileInfo>(session, id); }
    }

    /// <summary>How the repository reaches one LDAP server.</summary>
    public class LdapServerProfileInfo : InfoBase
    {
        public string Name { get; set; }
        public string ServerName { get; set; }
        public string DistinguishedNameBase { get; set; }
        public LdapSchemaType SchemaType { get; set; }
        public LdapAuthenticationType AuthenticationType { get; set; }
        public bool IsUsingTls { get; set; }
        public string LdapUserName { get; set; }
        public string LdapPassword { internal get; set; }
        public string UniqueAttribute { get; set; }
        internal override string Key { get { return Name; } }

        public LfDirectorySearcher GetSearcher() { return new LfDirectorySearcher(RequireSession()) { LdapServerProfileId = Id }; }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Trustee))
                throw Store.Denied();
        }

        internal override void OnDelete(RepositoryState repo) { OnSave(repo); }
    }

    public sealed class LdapServerProfileInfoReader : InfoReader<LdapServerProfileInfo> { internal LdapServerProfileInfoReader(IEnumerable<LdapServerProfileInfo> e) : base(e) { } }

    /// <summary>An entry of an LDAP directory.</summary>
    public class LfDirectoryEntry
    {
        public LfDirectoryEntry(int ldapServerProfileId, string distinguishedName)
        {
            LdapServerProfileId = ldapServerProfileId;
            DistinguishedName = distinguishedName;
            Properties = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
        }

        public int LdapServerProfileId { get; private set; }
        public string DistinguishedName { get; private set; }
        public DirectoryEntryType DirectoryEntryType { get; internal set; }
        public Dictionary<string, List<object>> Properties { get; private set; }
    }

    public sealed class LfSearchResultCollection : InfoReader<LfDirectoryEntry> { internal LfSearchResultCollection(IEnumerable<LfDirectoryEntry> e) : base(e) { } }

    /// <summary>Searches an LDAP directory through a server profile of the repository.</summary>
    public class LfDirectorySearcher
    {
        readonly Session session;
        public LfDirectorySearcher(Session session) { this.session = session; }

        public int LdapServerProfileId { get; set; }
        public bool Asynchronous { get; set; }
        public string Filter { get; set; }
        public int PageSize { get; set; }
        public SearchScope SearchScope { get; set; }
        public bool LoadProperties { get; set; }
        public StringCollection PropertiesToLoad { get; set; }
        public LfDirectoryEntry SearchRoot { get; set; }
        public LfDirectorySearchFlags Flags { get; set; }

        public LfSearchResultCollection FindAll() { return Search(); }
        public LfSearchResultCollection FindChildren() { return Search(); }

        // the stand-in holds no directory: the profile's LDAP server is never reachable
        LfSearchResultCollection Search()
        {
            LdapServerProfileInfo p = LdapServerProfile.GetInfo(LdapServerProfileId, session);
            throw new ObnevioRepositoryException(string.Format("The LDAP server {0} could not be contacted.", p.ServerName), Errors.ServerUnavailable);
        }
    }
}

namespace Obnevio.RepositoryAccess.ServiceAccess
{
    public enum DirectoryEntryType { Unknown, User, Group, Container }
    [Flags]
    public enum LfDirectorySearchFlags { None = 0, LoadSidFromDomain = 1 }
}

namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>A Windows or LDAP account registered as a named user of the server.</summary>
    public class NamedUser
    {
        public NamedUser() { }
        internal NamedUser(string name, SecurityIdentifier sid, bool readOnly) { Name = name; Sid = sid; ReadOnly = readOnly; }
        public string Name { get; private set; }
        public SecurityIdentifier Sid { get; private set; }
        public bool ReadOnly { get; private set; }
    }

    /// <summary>The server's named-user licences of Windows and LDAP accounts.</summary>
    public class NamedUserDatabase
    {
        readonly Server server;
        public NamedUserDatabase(Server server) { this.server = server; }
        public NamedUserDatabase(string serverName) : this(new Server(serverName)) { }

        List<NamedUser> Users { get { return server.State.NamedUsers; } }
        public int UserCount { get { lock (Store.Gate) return Users.Count; } }
        public IEnumerable<NamedUser> GetNamedUserCollection() { lock (Store.Gate) return Users.ToList(); }

        public bool GetNamedUser(SecurityIdentifier sid, out NamedUser user)
        {
            lock (Store.Gate)
                user = Users.FirstOrDefault(u => u.Sid == sid);
            return user != null;
        }

        public void RegisterNamedUser(SecurityIdentifier sid, bool readOnly) { RegisterNamedUser(sid.Value, sid, readOnly); }
        public void RegisterNamedUser(string name, SecurityIdentifier sid) { RegisterNamedUser(name, sid, false); }

        public void RegisterNamedUser(string name, SecurityIdentifier sid, bool readOnly)
        {
            server.RequireAdministrator();
            lock (Store.Gate)
            {
                int total = server.TotalNamedUserLicenses;
                if (!Users.Any(u => u.Sid == sid) && Users.Count + server.State.ObnevioNamedUsers.Count >= total)
                    throw new ObnevioRepositoryException("No named-user licence is left.", Errors.AccessDenied);
                Users.RemoveAll(u => u.Sid == sid);
                Users.Add(new NamedUser(name, sid, readOnly));
            }
        }

        public void UnregisterNamedUser(SecurityIdentifier sid)
        {
            server.RequireAdministrator();
            lock (Store.Gate)
                if (Users.RemoveAll(u => u.Sid == sid) == 0)
                    throw new ObjectNotFoundException(string.Format("{0} is not a named user.", sid));
        }
    }

    public class NamedDevice
    {
        internal NamedDevice(string name, string deviceId, bool readOnly) { Name = name; DeviceId = deviceId; ReadOnly = readOnly; }
        public string Name { get; private set; }
        public string DeviceId { get; private set; }
        public bool ReadOnly { get; private set; }
    }

    /// <summary>The server's named-device licences.</summary>
    public class NamedDeviceDatabase
    {
        readonly Server server;
        public NamedDeviceDatabase(Server server) { this.server = server; }

        public int DeviceCount { get { lock (Store.Gate) return server.State.NamedDevices.Count; } }
        public IEnumerable<NamedDevice> GetNamedDeviceCollection() { lock (Store.Gate) return server.State.NamedDevices.ToList(); }

        public void RegisterNamedDevice(string name, string deviceId, bool readOnly)
        {
            server.RequireAdministrator();
            lock (Store.Gate)
            {
                if (server.State.NamedDevices.Any(d => string.Equals(d.DeviceId, deviceId, StringComparison.OrdinalIgnoreCase)))
                    throw new ObnevioRepositoryException(string.Format("The device {0} is already registered.", deviceId), Errors.ObjectExists);
                server.State.NamedDevices.Add(new NamedDevice(name, deviceId, readOnly));
            }
        }

        public void UnregisterNamedDevice(string deviceId)
        {
            server.RequireAdministrator();
            lock (Store.Gate)
                if (server.State.NamedDevices.RemoveAll(d => string.Equals(d.DeviceId, deviceId, StringComparison.OrdinalIgnoreCase)) == 0)
                    throw new ObjectNotFoundException(string.Format("The device {0} is not registered.", deviceId));
        }
    }

    /// <summary>A repository user registered as a named user of the server.</summary>
    public class ObnevioNamedUser
    {
        internal ObnevioNamedUser(string name, string repositoryName, bool readOnly, SecurityIdentifier sid)
        {
            Name = name; RepositoryName = repositoryName; ReadOnly = readOnly; Sid = sid;
        }

        public string Name { get; private set; }
        public string RepositoryName { get; private set; }
        public bool ReadOnly { get; internal set; }
        public SecurityIdentifier Sid { get; private set; }
    }

    /// <summary>A live view of the server's repository named users.</summary>
    public class ObnevioNamedUserCollection : IEnumerable<ObnevioNamedUser>
    {
        readonly List<ObnevioNamedUser> list;
        internal ObnevioNamedUserCollection(List<ObnevioNamedUser> list) { this.list = list; }
        public int Count { get { lock (Store.Gate) return list.Count; } }
        public ObnevioNamedUser this[int index] { get { lock (Store.Gate) return list[index]; } }
        public IEnumerator<ObnevioNamedUser> GetEnumerator() { lock (Store.Gate) return list.ToList().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The server's named-user licences of repository users.</summary>
    public class ObnevioNamedUserDatabase
    {
        readonly Server server;
        public ObnevioNamedUserDatabase(Server server) { this.server = server; }

        List<ObnevioNamedUser> Users { get { return server.State.ObnevioNamedUsers; } }
        public void Refresh() { server.Refresh(); }
        public ObnevioNamedUserCollection GetObnevioNamedUserCollection() { return new ObnevioNamedUserCollection(Users); }
        public int ObnevioUserCount { get { lock (Store.Gate) return Users.Count; } }
        public int ReadOnlyCount { get { lock (Store.Gate) return Users.Count(u => u.ReadOnly); } }
        public int ReadWriteCount { get { lock (Store.Gate) return Users.Count(u => !u.ReadOnly); } }

        /// <summary>Registers a repository user, found by name in the named repository.</summary>
        public void RegisterObnevioNamedUser(string userName, string repositoryName, bool readOnly)
        {
            server.RequireAdministrator();
            lock (Store.Gate)
            {
                RepositoryState repo = server.GetRepository(repositoryName);
                UserInfo u = repo.Table(typeof(AccountInfo)).OfType<UserInfo>().FirstOrDefault(x => string.Equals(x.Name, userName, StringComparison.OrdinalIgnoreCase));
                if (u == null)
                    throw new ObjectNotFoundException(string.Format("The user {0} was not found in {1}.", userName, repositoryName));
                if (!Users.Any(x => x.Sid == u.Sid) && Users.Count + server.State.NamedUsers.Count >= server.TotalLfNamedUserLicenses + server.TotalNamedUserLicenses)
                    throw new ObnevioRepositoryException("No named-user licence is left.", Errors.AccessDenied);
                Users.RemoveAll(x => x.Sid == u.Sid);
                Users.Add(new ObnevioNamedUser(u.Name, repo.Name, readOnly, u.Sid));
                u.NamedUserStatus = NamedUserStatus.Registered;
            }
        }

        public void UnregisterObnevioNamedUser(SecurityIdentifier sid) { Unregister(u => u.Sid == sid); }

        public void UnregisterObnevioNamedUser(string userName, string repositoryName)
        {
            Unregister(u => string.Equals(u.Name, userName, StringComparison.OrdinalIgnoreCase) && string.Equals(u.RepositoryName, repositoryName, StringComparison.OrdinalIgnoreCase));
        }

        void Unregister(Predicate<ObnevioNamedUser> match)
        {
            server.RequireAdministrator();
            lock (Store.Gate)
            {
                List<ObnevioNamedUser> gone = Users.FindAll(match);
                if (gone.Count == 0)
                    throw new ObjectNotFoundException("The user is not a named user.");
                Users.RemoveAll(match);
                foreach (ObnevioNamedUser g in gone)
                {
                    RepositoryState repo;
                    if (server.State.Repositories.TryGetValue(g.RepositoryName, out repo))
                        foreach (UserInfo u in repo.Table(typeof(AccountInfo)).OfType<UserInfo>().Where(x => x.Sid == g.Sid))
                            u.NamedUserStatus = NamedUserStatus.NotRegistered;
                }
            }
        }

        public void UpdateObnevioNamedUser(SecurityIdentifier sid, bool readOnly)
        {
            server.RequireAdministrator();
            lock (Store.Gate)
            {
                ObnevioNamedUser u = Users.FirstOrDefault(x => x.Sid == sid);
                if (u == null)
                    throw new ObjectNotFoundException(string.Format("{0} is not a named user.", sid));
                u.ReadOnly = readOnly;
            }
        }
    }
}
