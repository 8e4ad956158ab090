// Stands in for the repository server behind LFSO91Lib: the repositories, their trustees, entries,
// pages, metadata, security, records management and business processes, held in memory for the
// life of the process and started from a seed file.
//
// Seed file location (first that is set wins):
//   environment variable LFSO_SEED_FILE  - full path of the seed XML
//   appSettings key      LFSO.SeedFile   - full path (or a path relative to the application base)
//   otherwise            LFSO.seed.xml beside LFSO91Lib.dll
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace LFSO91Lib
{
    internal class SServer
    {
        public string Name, Version = "9.1.0.0";
        public int Port = 5051;
        public List<string> Features = new List<string>();
        public Dictionary<string, SRepo> Repos = new Dictionary<string, SRepo>(StringComparer.OrdinalIgnoreCase);
    }

    internal class STrustee
    {
        public int Id;
        public string Name, Sid, Password = "";
        public bool IsGroup, Admin, ReadOnly, Expired;
        public int TemporaryPassword = -1;
        public List<int> Groups = new List<int>();
        public HashSet<int> Features, Privileges;
        public List<string> Stamps = new List<string>();
    }

    internal class SAce { public string Sid; public EntryAce_Scope Scope = EntryAce_Scope.ThisEntryAndChildren; public int Allow, Deny; }

    internal class SAnnotation
    {
        public int Id; public Annotation_Type Type; public int Color; public int Left, Top, Right, Bottom;
        public int Start = -1, End = -1; public string Text = "", Filename, MimeType; public byte[] Data; public int StampId;
        public string Creator = ""; public DateTime Created = DateTime.Now, Modified = DateTime.Now;
    }

    internal class SWord { public string Text, Delimiters = " "; public int Left, Top, Right, Bottom; }

    internal class SPage
    {
        public int Id; public byte[] Image; public int Width = 1700, Height = 2200, XDpi = 200, YDpi = 200, Bpp = 1, Rotation;
        public string Text = ""; public List<SWord> Words = new List<SWord>(); public List<SAnnotation> Anns = new List<SAnnotation>();
        public DateTime Changed = DateTime.Now;
        public SPage Copy(SRepo r)
        {
            var p = (SPage)MemberwiseClone(); p.Id = r.NextId();
            p.Words = Words.ToList(); p.Anns = Anns.ToList(); return p;
        }
    }

    internal class SElect { public byte[] Data; public string Extension = "", MimeType = "application/octet-stream"; public DateTime Changed = DateTime.Now; }

    internal class SVersion
    {
        public int Number; public string Comment = "", Creator, CreatorSid; public DateTime Date = DateTime.Now; public bool Deleted;
        public List<string> Labels = new List<string>(); public List<SPage> Pages; public SElect Elect;
        public Dictionary<int, object> Fields; public int TemplateId;
    }

    internal class SRecord
    {
        public int RetentionId, CutoffId, ReviewInterval; public string ReviewCycle, Authority, Code;
        public Review_Interval_Unit ReviewUnit; public bool Closed, Cutoff, Permanent, Cascade;
        public DateTime? CutoffDate, TriggerDate, FilingDate, LastReview; public int LastTransfer; public bool Disposed;
        public Dictionary<int, DateTime?> Events = new Dictionary<int, DateTime?>();
        public List<SFreeze> Freezes = new List<SFreeze>();
    }

    internal class SFreeze { public int Id; public string Reason = ""; public DateTime Date = DateTime.Now; }

    internal class SNode
    {
        public int Id, ParentId, TargetId, VolumeId = 1, TemplateId, ClassLevel, Flags, OwnerId, CreatorId;
        public Guid Guid = Guid.NewGuid();
        public Entry_Type Type;
        public string Name = "", Comment = "", Filter = "";
        public bool InheritFilter = true, InheritsRights = true, Series, RecordFolder, AutoVersion, Indexed = true;
        public DateTime Created = DateTime.Now, Changed = DateTime.Now;
        public Dictionary<int, object> Fields = new Dictionary<int, object>();
        public Dictionary<int, string> Tags = new Dictionary<int, string>();
        public List<SAce> Acl = new List<SAce>();
        public List<SPage> Pages = new List<SPage>();
        public SElect Elect;
        public bool VersionControlled; public int CheckedOutBy; public List<SVersion> Versions = new List<SVersion>();
        public int VersionGroup, GroupVersion; public string VersionNotes = "";
        public int LockOwner; public Lock_Type LockType;
        public string PLockComment; public int PLockOwner; public DateTime PLockDate;
        public SRecord Record; public bool IsRecord;
        public List<SSignature> Signatures = new List<SSignature>();
        public SNode Clone(SRepo r)
        {
            var n = (SNode)MemberwiseClone(); n.Id = r.NextId(); n.Guid = Guid.NewGuid();
            n.Fields = new Dictionary<int, object>(Fields); n.Tags = new Dictionary<int, string>(Tags);
            n.Acl = Acl.Select(a => new SAce { Sid = a.Sid, Scope = a.Scope, Allow = a.Allow, Deny = a.Deny }).ToList();
            n.Pages = Pages.Select(p => p.Copy(r)).ToList(); n.Versions = new List<SVersion>(); n.VersionControlled = false;
            n.CheckedOutBy = 0; n.LockOwner = 0; n.PLockOwner = 0; n.Signatures = new List<SSignature>(); n.Created = n.Changed = DateTime.Now;
            return n;
        }
    }

    internal class SSignature
    {
        public int Id, Version, SignerId; public string SignerSid, Comments = "", Subject = "", Thumbprint = "", MimeType = "image/png";
        public byte[] Data, Image; public DateTime Time = DateTime.Now; public List<int> Targets = new List<int>();
    }

    internal class SField
    {
        public int Id; public string Name, Regex = "", Default = "", Format = "", Currency = ""; public Field_Type Type; public int Size = 100;
        public bool Required, MultiValued, Indexed = true; public List<string> Items = new List<string>();
        public Field_Format FieldFormat = Field_Format.NUMERIC_GENERAL;
    }

    internal class STemplate { public int Id; public string Name, Description = ""; public int Color = 0xFFFFFF; public List<int> Fields = new List<int>(); }
    internal class STag { public int Id; public string Name, Description = "", Watermark = ""; public bool Secure; }
    internal class SLinkType { public int Id; public string Source, Target, Description = ""; }
    internal class SLink { public int Id, Source, Target, Type; public string Notes = ""; }
    internal class SVolume { public int Id; public string Name; public bool ReadOnly, Encrypted; }
    internal class SStamp { public int Id, Owner; public string Name; public byte[] Data; }
    internal class SNamed { public int Id; public string Name, Text = "", Code = ""; public int Number, Kind; public DateTime? Date; public List<int> Events = new List<int>(); }
    internal class SRecycled { public SNode Node; public List<SNode> Children = new List<SNode>(); public DateTime Deleted = DateTime.Now; public string By; public Recycle_Bin_Type Kind; public string Path; }
    internal class SAudit { public Audit_Event Event; public int User, Entry; public string Reason; public DateTime Time = DateTime.Now; }
    internal class SProcess { public int Id, Flags; public string Name, StartInstructions = "", SecurityPolicy = ""; }
    internal class SEntity { public int Id, ProcessId, EntryId; public string Name, Status = "", Instructions = ""; public DateTime Start = DateTime.Now; public DateTime? End; public List<string[]> Journal = new List<string[]>(); }

    internal class SSession { public int Id, UserId; public string Token; public DateTime Login = DateTime.Now, Activity = DateTime.Now; public DateTime? Logout; public bool Terminated; }

    internal class SRepo
    {
        public string Name; public Guid Guid = Guid.NewGuid(); public SServer Server;
        int nextId = 100;
        public int NextId() { lock (this) return ++nextId; }
        public Dictionary<int, STrustee> Trustees = new Dictionary<int, STrustee>();
        public Dictionary<int, SNode> Nodes = new Dictionary<int, SNode>();
        public Dictionary<int, SField> Fields = new Dictionary<int, SField>();
        public Dictionary<int, STemplate> Templates = new Dictionary<int, STemplate>();
        public Dictionary<int, STag> Tags = new Dictionary<int, STag>();
        public Dictionary<int, SLinkType> LinkTypes = new Dictionary<int, SLinkType>();
        public List<SLink> Links = new List<SLink>();
        public Dictionary<int, SVolume> Volumes = new Dictionary<int, SVolume>();
        public List<SStamp> Stamps = new List<SStamp>();
        public List<SNamed> AuditReasons = new List<SNamed>(), ClassLevels = new List<SNamed>(), Cycles = new List<SNamed>(),
            Events = new List<SNamed>(), Locations = new List<SNamed>(), Retention = new List<SNamed>(), Cutoffs = new List<SNamed>();
        public List<SRecycled> Recycle = new List<SRecycled>();
        public List<SAudit> Audit = new List<SAudit>();
        public List<SProcess> Processes = new List<SProcess>();
        public List<SEntity> Entities = new List<SEntity>();
        public Dictionary<int, SSession> Sessions = new Dictionary<int, SSession>();
        public Dictionary<string, string> Options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public bool UseRecycleBin = true, VersionTrackingDisabled;
        public const string EveryoneSid = "S-1-1-0";

        public SNode Node(int id) { SNode n; return Nodes.TryGetValue(id, out n) ? n : null; }
        /// <summary>The nodes as they stand now, read under the lock their writers take, so a request may read while another adds or removes.</summary>
        public List<SNode> AllNodes() { lock (Store.Sync) return Nodes.Values.ToList(); }
        public IEnumerable<SNode> Children(int id) { return AllNodes().Where(n => n.ParentId == id && n.Id != id).OrderBy(n => n.Name, StringComparer.OrdinalIgnoreCase); }
        public string PathOf(SNode n)
        {
            if (n == null) return "";
            if (n.Id == 1) return "\\";
            var parts = new List<string>();
            for (var c = n; c != null && c.Id != 1; c = Node(c.ParentId)) parts.Insert(0, c.Name);
            return "\\" + string.Join("\\", parts);
        }
        public SNode ByPath(string path)
        {
            var n = Node(1);
            foreach (var part in (path ?? "").Replace('/', '\\').Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                n = Children(n.Id).FirstOrDefault(c => string.Equals(c.Name, part, StringComparison.OrdinalIgnoreCase));
                if (n == null) return null;
            }
            return n;
        }
        public bool IsAncestor(int ancestor, int id)
        {
            for (var c = Node(id); c != null && c.Id != 1; c = Node(c.ParentId)) if (c.ParentId == ancestor) return true;
            return false;
        }
        public STrustee Trustee(string name)
        {
            return Trustees.Values.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase) || t.Sid == name);
        }
        public IEnumerable<string> SidsOf(STrustee u)
        {
            yield return EveryoneSid; yield return u.Sid;
            foreach (var g in u.Groups) if (Trustees.ContainsKey(g)) yield return Trustees[g].Sid;
        }
        public const int AllRights = -1;
        public int Rights(STrustee u, SNode n)
        {
            if (u == null || n == null) return 0;
            if (u.Admin) return AllRights;
            var sids = new HashSet<string>(SidsOf(u)); int allow = 0, deny = 0;
            for (var c = n; c != null; c = c.Id == 1 ? null : Node(c.ParentId))
            {
                foreach (var a in c.Acl.Where(a => sids.Contains(a.Sid)))
                {
                    bool applies = c == n ? (a.Scope & EntryAce_Scope.ThisEntry) != 0 : (a.Scope & EntryAce_Scope.Children) != 0;
                    if (applies) { allow |= a.Allow; deny |= a.Deny; }
                }
                if (!c.InheritsRights) break;
            }
            if (n.OwnerId == u.Id) allow |= (int)(Access_Right.ReadSecurity | Access_Right.WriteSecurity);
            int r = allow & ~deny;
            if (u.ReadOnly) r &= (int)(Access_Right.Browse | Access_Right.Read | Access_Right.ReadSecurity | Access_Right.Export);
            return r;
        }
        public void Audited(Audit_Event e, int user, int entry, string reason) { lock (Audit) Audit.Add(new SAudit { Event = e, User = user, Entry = entry, Reason = reason }); }
    }

    /// <summary>The whole in-memory server farm, loaded once from the seed file.</summary>
    internal static class Store
    {
        static Dictionary<string, SServer> servers;
        public static readonly object Sync = new object();

        public static string SeedPath()
        {
            var p = Environment.GetEnvironmentVariable("LFSO_SEED_FILE");
            if (string.IsNullOrEmpty(p))
            {
                try { p = ConfigurationManager.AppSettings["LFSO.SeedFile"]; } catch (ConfigurationErrorsException) { }
                if (!string.IsNullOrEmpty(p) && !Path.IsPathRooted(p)) p = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p);
            }
            if (string.IsNullOrEmpty(p))
            {
                // CodeBase names the original folder even when the assembly is shadow-copied.
                var dir = Path.GetDirectoryName(new Uri(typeof(Store).Assembly.CodeBase).LocalPath);
                p = Path.Combine(dir, "LFSO.seed.xml");
            }
            return p;
        }

        public static Dictionary<string, SServer> Servers
        {
            get { lock (Sync) return servers ?? (servers = Load(XDocument.Load(SeedPath()))); }
        }

        public static SServer Server(string name)
        {
            SServer s;
            if (name == "." || string.Equals(name, "127.0.0.1") || string.Equals(name, Environment.MachineName, StringComparison.OrdinalIgnoreCase)) name = "localhost";
            if (!Servers.TryGetValue(name ?? "", out s)) throw Err.Make(LFError.SERVER_NOT_FOUND, "The server '" + name + "' could not be found.");
            return s;
        }

        static string A(XElement e, string n, string d = null) { var a = e.Attribute(n); return a == null ? d : a.Value; }
        static bool B(XElement e, string n) { return string.Equals(A(e, n), "true", StringComparison.OrdinalIgnoreCase); }

        static Dictionary<string, SServer> Load(XDocument doc)
        {
            var result = new Dictionary<string, SServer>(StringComparer.OrdinalIgnoreCase);
            foreach (var se in doc.Root.Elements("server"))
            {
                var s = new SServer { Name = A(se, "name"), Version = A(se, "version", "9.1.0.0") };
                s.Features.AddRange((A(se, "features", "") ?? "").Split(';').Where(f => f != ""));
                result[s.Name] = s;
                foreach (var re in se.Elements("repository")) s.Repos[A(re, "name")] = LoadRepo(re, s);
            }
            return result;
        }

        static HashSet<int> EnumSet<T>(string list) where T : struct
        {
            if (list == null) return null;
            if (list == "*") return new HashSet<int>(Enum.GetValues(typeof(T)).Cast<object>().Select(Convert.ToInt32));
            return new HashSet<int>(list.Split(new[] { ' ', ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(Enum.Parse(typeof(T), x))));
        }

        static int Mask(string list)
        {
            if (list == null) return 0;
            if (list == "*") return SRepo.AllRights;
            return list.Split(new[] { ' ', ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Aggregate(0, (m, x) => m | (int)Enum.Parse(typeof(Access_Right), x));
        }

        static SRepo LoadRepo(XElement re, SServer s)
        {
            var r = new SRepo { Name = A(re, "name"), Server = s };
            r.UseRecycleBin = A(re, "recycleBin", "true") == "true";
            r.Nodes[1] = new SNode { Id = 1, ParentId = 1, Type = Entry_Type.Folder, Name = "" };
            int tid = 0;
            foreach (var e in re.Elements())
            {
                switch (e.Name.LocalName)
                {
                    case "option": r.Options[A(e, "name")] = A(e, "value"); break;
                    case "volume": r.Volumes[int.Parse(A(e, "id"))] = new SVolume { Id = int.Parse(A(e, "id")), Name = A(e, "name"), ReadOnly = B(e, "readonly") }; break;
                    case "user":
                    case "group":
                        var t = new STrustee { Id = ++tid, Name = A(e, "name"), Password = A(e, "password", ""), IsGroup = e.Name.LocalName == "group", Admin = B(e, "admin"), ReadOnly = B(e, "readonly"), Expired = B(e, "expired") };
                        t.Sid = "S-1-5-21-1904-" + t.Id;
                        t.Features = EnumSet<Feature_Right>(A(e, "features")); t.Privileges = EnumSet<Privilege>(A(e, "privileges"));
                        r.Trustees[t.Id] = t;
                        foreach (var m in (A(e, "members", "") ?? "").Split(' ').Where(x => x != ""))
                        {
                            var u = r.Trustee(m); if (u != null) u.Groups.Add(t.Id);
                        }
                        break;
                    case "field":
                        var f = new SField { Id = r.Fields.Count + 1, Name = A(e, "name"), Type = (Field_Type)Enum.Parse(typeof(Field_Type), A(e, "type", "FIELD_TYPE_STRING")), Size = int.Parse(A(e, "size", "100")), Required = B(e, "required"), MultiValued = B(e, "multivalued") };
                        f.Items.AddRange((A(e, "items", "") ?? "").Split(';').Where(x => x != ""));
                        r.Fields[f.Id] = f; break;
                    case "template":
                        var tp = new STemplate { Id = r.Templates.Count + 1, Name = A(e, "name"), Description = A(e, "description", "") };
                        foreach (var fn in A(e, "fields", "").Split(';').Where(x => x != "")) tp.Fields.Add(r.Fields.Values.First(x => x.Name == fn).Id);
                        r.Templates[tp.Id] = tp; break;
                    case "tag": var tg = new STag { Id = r.Tags.Count + 1, Name = A(e, "name"), Description = A(e, "description", ""), Secure = B(e, "secure"), Watermark = A(e, "watermark", "") }; r.Tags[tg.Id] = tg; break;
                    case "linktype": var lt = new SLinkType { Id = r.LinkTypes.Count + 1, Source = A(e, "source"), Target = A(e, "target"), Description = A(e, "description", "") }; r.LinkTypes[lt.Id] = lt; break;
                    case "auditreason": r.AuditReasons.Add(new SNamed { Id = r.AuditReasons.Count + 1, Kind = (int)(Audit_Event)Enum.Parse(typeof(Audit_Event), A(e, "event")), Text = A(e, "text") }); break;
                    case "classlevel": r.ClassLevels.Add(new SNamed { Id = r.ClassLevels.Count + 1, Number = int.Parse(A(e, "level")), Name = A(e, "name") }); break;
                    case "cycle": r.Cycles.Add(new SNamed { Id = r.Cycles.Count + 1, Code = A(e, "code"), Text = A(e, "description", "") }); break;
                    case "event": r.Events.Add(new SNamed { Id = r.Events.Count + 1, Name = A(e, "name") }); break;
                    case "location": r.Locations.Add(new SNamed { Id = r.Locations.Count + 1, Name = A(e, "name") }); break;
                    case "retention": r.Retention.Add(new SNamed { Id = r.Retention.Count + 1, Name = A(e, "name"), Number = int.Parse(A(e, "months", "12")), Kind = (int)(Disposition_Action)Enum.Parse(typeof(Disposition_Action), A(e, "action", "DA_DESTROY")) }); break;
                    case "cutoff":
                        r.Cutoffs.Add(new SNamed { Id = r.Cutoffs.Count + 1, Name = A(e, "name"), Number = int.Parse(A(e, "interval", "1")), Code = A(e, "cycle", ""),
                            Events = A(e, "events", "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => r.Events.First(v => v.Name == x).Id).ToList() }); break;
                    case "process": r.Processes.Add(new SProcess { Id = r.Processes.Count + 1, Name = A(e, "name"), StartInstructions = e.Value }); break;
                    case "folder":
                    case "document":
                        var path = A(e, "path").TrimEnd('\\'); int cut = path.LastIndexOf('\\');
                        var parent = r.ByPath(path.Substring(0, Math.Max(0, cut))) ?? r.Node(1);
                        var n = new SNode { Id = r.NextId(), ParentId = parent.Id, Name = path.Substring(cut + 1), Type = e.Name.LocalName == "folder" ? Entry_Type.Folder : Entry_Type.Document, OwnerId = 1, CreatorId = 1, Series = B(e, "series"), RecordFolder = B(e, "recordfolder") };
                        if (n.RecordFolder || n.Series) n.Record = new SRecord
                        {
                            RetentionId = r.Retention.Where(x => x.Name == A(e, "retention")).Select(x => x.Id).FirstOrDefault(),
                            CutoffId = r.Cutoffs.Where(x => x.Name == A(e, "cutoff")).Select(x => x.Id).FirstOrDefault()
                        };
                        if (A(e, "text") != null) n.Pages.Add(new SPage { Id = r.NextId(), Text = A(e, "text") });
                        r.Nodes[n.Id] = n; break;
                    case "ace":
                        var target = r.ByPath(A(e, "path"));
                        var who = A(e, "trustee") == "Everyone" ? SRepo.EveryoneSid : r.Trustee(A(e, "trustee")).Sid;
                        target.Acl.Add(new SAce { Sid = who, Allow = Mask(A(e, "allow")), Deny = Mask(A(e, "deny")) }); break;
                }
            }
            if (r.Volumes.Count == 0) r.Volumes[1] = new SVolume { Id = 1, Name = "DEFAULT" };
            return r;
        }
    }

    /// <summary>Repository error codes raised as COM exceptions (HRESULT 0x8004xxxx, the code in the low word).</summary>
    public static class LFError
    {
        public const int ENTRY_NOT_FOUND = 9001, NAME_CONFLICT = 9002, ALREADY_LOCKED = 9003, OBJECT_DELETED = 9004, NOT_CONNECTED = 9005,
            INVALID_PARAMETER = 9006, NOT_LOCKED = 9007, SERVER_NOT_FOUND = 9008, DATABASE_NOT_FOUND = 9009, LOGIN_FAILED = 9010,
            ACCESS_DENIED = 9013, PASSWORD_SIMPLE = 9027, PASSWORD_EXPIRED = 9075, PASSWORD_PREVIOUSLY_USED = 9113,
            PASSWORD_CONTAINS_USERNAME = 9157, PASSWORD_TOO_SHORT = 9158, CHECKED_OUT = 9160, NOT_CHECKED_OUT = 9161, VERSION_NOT_FOUND = 9162;
        public const int XAPI_INACCESSIBLE_PATH = ENTRY_NOT_FOUND, VLD_E_LF_FILE_FOLDER_NOT_FOUND = ENTRY_NOT_FOUND,
            Ldpd_Cant_Move_Ancestor_Folder_To_Descendant = 9163, ERR_DUPLICATE_VERSION_LABEL = 9164;
    }

    internal static class Err
    {
        public static COMException Make(int code, string message) { return new COMException(message, unchecked((int)0x80040000) | code); }
        public static COMException NotFound() { return Make(LFError.ENTRY_NOT_FOUND, "The entry was not found."); }
        public static COMException Denied() { return Make(LFError.ACCESS_DENIED, "Access denied."); }
    }
}
