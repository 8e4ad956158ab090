// Stands in for LFSO91Lib's entry objects (ILFEntry/LFEntry, ILFHasTemplate, ILFFolder/LFFolder,
// ILFDocument/LFDocument, ILFShortcut/LFShortcut, folder statistics, copy progress): views of the
// entries of one repository, read and written through the connection that fetched them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LFSO91Lib
{
    public class ILFEntry : ILFObject, LFSO80Lib.ILFEntry, LFSO81Lib.ILFEntry, LFSO82Lib.ILFEntry, LFSO83Lib.ILFEntry, LFSO90Lib.ILFEntry
    {
        internal SNode N; internal bool Attached;
        internal SRepo R { get { return Db.R; } }
        string loadedName;
        internal void Bind(LFDatabase db, SNode n) { Db = db; N = n; Attached = true; loadedName = n.Name; }
        internal static ILFEntry Wrap(LFDatabase db, SNode n)
        {
            ILFEntry e = n.Type == Entry_Type.Document ? new LFDocumentClass() : n.Type == Entry_Type.Shortcut ? new LFShortcutClass() : (ILFEntry)new LFFolderClass();
            e.Bind(db, n); return e;
        }
        internal void Live() { if (!Attached) throw Err.Make(LFError.INVALID_PARAMETER, "The entry has not been created."); if (!R.Nodes.ContainsKey(N.Id)) throw Err.Make(LFError.OBJECT_DELETED, "The entry has been deleted."); }
        internal void Need(Access_Right right) { Live(); Db.Need(N, right); }
        internal void Touch() { N.Changed = DateTime.Now; }

        public int ID { get { return N.Id; } }
        public string Name { get { return N.Name; } set { N.Name = value; } }
        public string DisplayName { get { return N.Id == 1 ? R.Name : N.Name; } }
        public string FullPath { get { return R.PathOf(N); } }
        public Entry_Type EntryType { get { return N.Type == Entry_Type.Folder && N.Series ? Entry_Type.Series : N.Type; } }
        public string EntryGUID { get { return N.Guid.ToString("B").ToUpperInvariant(); } }
        public LFDatabase Database { get { return Db; } }
        public LFFolder ParentFolder { get { return N.Id == 1 ? null : (LFFolder)Wrap(Db, R.Node(N.ParentId)); } }
        public string Comment { get { return N.Comment; } set { N.Comment = value ?? ""; } }
        public DateTime CreateDate { get { return N.Created; } }
        public DateTime LastChanged { get { return N.Changed; } }
        public string CreatorName { get { STrustee t; return R.Trustees.TryGetValue(N.CreatorId, out t) ? t.Name : ""; } }
        public string OwnerName { get { STrustee t; return R.Trustees.TryGetValue(N.OwnerId, out t) ? t.Name : ""; } }
        public string OwnerSID { get { STrustee t; return R.Trustees.TryGetValue(N.OwnerId, out t) ? t.Sid : ""; } }
        public ILFSecurableTrustee Owner
        {
            get { STrustee t; return R.Trustees.TryGetValue(N.OwnerId, out t) ? (ILFSecurableTrustee)LFTrusteeFactory.Wrap(Db, t) : null; }
            set { Need(Access_Right.WriteSecurity); N.OwnerId = value.T.Id; }
        }
        public LFFlagsValue Flags
        {
            get
            {
                int f = 0;
                if (N.Elect != null && N.Elect.Data != null) f |= (int)Entry_Flag.EF_ED;
                if (N.RecordFolder) f |= (int)EntryAttribute.EntryAttribute_IsRecordFolder;
                if (N.Series) f |= (int)EntryAttribute.EntryAttribute_IsRecordSeries;
                return new LFFlagsValue(f | N.Flags);
            }
        }
        public int ClassificationLevel { get { return N.ClassLevel; } set { N.ClassLevel = value; } }
        public bool IsShortcut { get { return N.Type == Entry_Type.Shortcut; } }
        public bool IsRecord { get { return N.IsRecord; } }
        public bool IsLocked { get { return N.LockOwner != 0; } }
        public Lock_Type LockType { get { return N.LockOwner == 0 ? (N.CheckedOutBy != 0 ? Lock_Type.LFSO_LOCK_TYPE_CHECKED_OUT : Lock_Type.LFSO_LOCK_TYPE_UNLOCKED) : N.LockType; } }
        public LFEffectiveRights EffectiveRights { get { Live(); return new LFEffectiveRights(Db.Rights(N)); } }
        public LFEffectiveRights get_EffectiveRightsByName(string trustee) { Live(); return new LFEffectiveRights(R.Rights(Trustee(trustee), N)); }
        public LFEffectiveRights get_ACLDisplayRightsByName(string trustee)
        {
            Live(); var t = Trustee(trustee);
            var aces = N.Acl.Where(a => a.Sid == t.Sid).ToList();
            return new LFEffectiveRights(aces.Aggregate(0, (m, a) => m | a.Allow), aces.Aggregate(0, (m, a) => m | a.Deny));
        }
        STrustee Trustee(string name)
        {
            if (name == "Everyone") return new STrustee { Sid = SRepo.EveryoneSid, Name = name };
            var t = R.Trustee(name); if (t == null) throw Err.Make(LFError.ENTRY_NOT_FOUND, "The trustee '" + name + "' was not found."); return t;
        }
        public ILFAccessRights Rights { get { Live(); return new ILFAccessRights(this); } }
        public LFTagData TagData { get { Live(); return new LFTagData(this); } }
        public LFRecordProperties RecordProperties { get { Live(); return N.IsRecord ? new LFRecordProperties(this) : null; } }

        public void LockObject(Lock_Type type)
        {
            Live();
            lock (N)
            {
                if (N.LockOwner != 0 && N.LockOwner != Db.Conn.S.Id) throw Err.Make(LFError.ALREADY_LOCKED, "The entry is locked by another user.");
                N.LockOwner = Db.Conn.S.Id; N.LockType = type == Lock_Type.LFSO_LOCK_TYPE_UNLOCKED ? Lock_Type.LFSO_LOCK_TYPE_PESSIMISTIC : type;
            }
        }
        public void UnlockObject() { if (Attached && N.LockOwner == Db.Conn.S.Id) N.LockOwner = 0; }
        internal void CheckLock() { if (N.LockOwner != 0 && N.LockOwner != Db.Conn.S.Id) throw Err.Make(LFError.ALREADY_LOCKED, "The entry is locked by another user."); }

        public virtual void Update()
        {
            Need(Access_Right.Browse); CheckLock();
            if (N.Name != loadedName)
            {
                Db.Need(N, Access_Right.Rename);
                if (!ValidName(N.Name) || NameTaken(N.ParentId, N.Name, N.Id)) { var bad = N.Name; N.Name = loadedName; throw Err.Make(LFError.NAME_CONFLICT, "An entry named '" + bad + "' already exists or the name is invalid."); }
                loadedName = N.Name;
            }
            Touch();
        }

        internal static bool ValidName(string name) { return !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0; }
        internal bool NameTaken(int parent, string name, int self) { return R.Children(parent).Any(c => c.Id != self && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)); }
        internal string FreeName(int parent, string name)
        {
            if (!NameTaken(parent, name, 0)) return name;
            for (int i = 2; ; i++) { var n = name + " (" + i + ")"; if (!NameTaken(parent, n, 0)) return n; }
        }

        /// <summary>Inserts this (new) entry under the parent; autoRename picks "name (2)" on a clash.</summary>
        internal void Insert(string name, ILFEntry parent, bool autoRename)
        {
            if (Attached) throw Err.Make(LFError.INVALID_PARAMETER, "The entry already exists.");
            var db = parent.Db; Db = db;
            parent.Need(N.Type == Entry_Type.Folder ? Access_Right.CreateFolder : Access_Right.CreateDocument);
            if (!ValidName(name)) throw Err.Make(LFError.NAME_CONFLICT, "The name '" + name + "' is invalid.");
            lock (Store.Sync)
            {
                if (NameTaken(parent.N.Id, name, 0)) { if (!autoRename) throw Err.Make(LFError.NAME_CONFLICT, "An entry named '" + name + "' already exists."); name = FreeName(parent.N.Id, name); }
                N.Id = db.R.NextId(); N.Name = name; N.ParentId = parent.N.Id; N.OwnerId = N.CreatorId = db.User.Id;
                N.Created = N.Changed = DateTime.Now; N.ClassLevel = Math.Max(N.ClassLevel, 0);
                if (N.TemplateId == 0 && parent.N.Type == Entry_Type.Folder && N.Type != Entry_Type.Shortcut) N.AutoVersion = parent.N.AutoVersion;
                db.R.Nodes[N.Id] = N;
            }
            Bind(db, N);
        }

        public void Move(ILFFolder folder, bool autoRename) { MoveEx(folder, N.Name, autoRename ? 4 : 0); }
        public void MoveEx(ILFFolder folder, string newName, int options)
        {
            Need(Access_Right.Browse); CheckLock();
            if (folder.N.Id != N.ParentId) { Db.Need(N, Access_Right.Move); folder.Need(Access_Right.CreateDocument); }
            if (N.Id == folder.N.Id || R.IsAncestor(N.Id, folder.N.Id)) throw Err.Make(LFError.Ldpd_Cant_Move_Ancestor_Folder_To_Descendant, "A folder cannot be moved into itself or one of its subfolders.");
            lock (Store.Sync)
            {
                var name = newName ?? N.Name;
                if (NameTaken(folder.N.Id, name, N.Id)) { if ((options & 4) == 0) throw Err.Make(LFError.NAME_CONFLICT, "An entry named '" + name + "' already exists."); name = FreeName(folder.N.Id, name); }
                N.ParentId = folder.N.Id; N.Name = name; loadedName = name; Touch();
            }
        }

        public LFProgress CreateCopyOfEx(ILFEntry source, string name, ILFFolder parent, int options)
        {
            source.Need(Access_Right.Read);
            N = source.N.Clone(source.R); N.Id = 0;
            if (N.Type == Entry_Type.Folder) N.Pages.Clear();
            Insert(name, parent, (options & 4) != 0 || options == 0);
            if ((options & (int)Copy_Options.LFS_COPY_OPTION_COPY_METADATA) == 0 && options != 0) { N.Fields.Clear(); N.Tags.Clear(); N.TemplateId = 0; }
            if (source.N.Type == Entry_Type.Folder) CopyChildren(source.N, N);
            // The copy, folder children included, is finished before this returns, so the progress
            // is complete from the start. The library can return while the copy is still running,
            // and callers then poll the progress with Refresh until IsComplete.
            return new LFProgress { IsComplete = true };
        }
        public void CreateCopyOf(ILFEntry source, string name, ILFFolder parent, bool autoRename) { CreateCopyOfEx(source, name, parent, autoRename ? 4 : (int)Copy_Options.LFS_COPY_OPTION_COPY_METADATA); }
        void CopyChildren(SNode from, SNode to)
        {
            foreach (var c in R.Children(from.Id).ToList())
            {
                var n = c.Clone(R); n.ParentId = to.Id; n.OwnerId = n.CreatorId = Db.User.Id; R.Nodes[n.Id] = n;
                if (c.Type == Entry_Type.Folder) CopyChildren(c, n);
            }
        }

        public void Delete()
        {
            Need(Access_Right.Delete); CheckLock();
            if (N.Id == 1) throw Err.Denied();
            LFRecycleBin.Recycle(Db, N, Recycle_Bin_Type.RB_FULLENTRY);
        }
    }

    public class LFEntry : ILFEntry { }

    /// <summary>Entry flags as callers mask them: with an int or a flags enumeration.</summary>
    public struct LFFlagsValue
    {
        readonly int f;
        public LFFlagsValue(int f) { this.f = f; }
        public static implicit operator int(LFFlagsValue v) { return v.f; }
        public static int operator &(LFFlagsValue a, int b) { return a.f & b; }
        public static int operator &(LFFlagsValue a, LFDocumentFlags b) { return a.f & (int)b; }
        public static int operator &(LFFlagsValue a, Entry_Flag b) { return a.f & (int)b; }
        public override string ToString() { return f.ToString(); }
    }

    /// <summary>Indexed-property shape for FieldDataEx[includeSupplemental].</summary>
    public class LFFieldDataAccessor { internal ILFHasTemplate E; public LFFieldData this[bool supplemental] { get { return E.get_FieldDataEx(supplemental); } } }

    public class ILFHasTemplate : LFEntry
    {
        public LFTemplate Template
        {
            get { STemplate t; return R.Templates.TryGetValue(N.TemplateId, out t) ? new LFTemplate(Db, t) : null; }
            set { N.TemplateId = value == null ? 0 : value.T.Id; }
        }
        public LFFieldData FieldData { get { Live(); return new LFFieldData(this); } }
        public LFFieldData get_FieldDataEx(bool supplemental) { return FieldData; }
        public LFFieldDataAccessor FieldDataEx { get { return new LFFieldDataAccessor { E = this }; } }
        public bool IsIndexed { get { return N.Indexed; } }
    }

    public class ILFFolderStats : ILFObject
    {
        public int NumberOfDocuments { get; internal set; }
        public int NumberOfFolders { get; internal set; }
        public int NumberOfShortcuts { get; internal set; }
        public int NumberOfElectronicFiles { get; internal set; }
        public int NumberOfImagePages { get; internal set; }
        public int NumberOfTextPages { get; internal set; }
        public long ElectronicFileSize { get; internal set; }
        public long ImageFileSize { get; internal set; }
        public long TextFileSize { get; internal set; }
    }
    public class LFFolderStats : ILFFolderStats { }

    public class ILFFolder : ILFHasTemplate
    {
        /// <summary>A folder made in a record series is a record folder, with the series' schedule and cutoff.</summary>
        public void Create(string name, ILFFolder parent, bool autoRename)
        {
            N.Type = Entry_Type.Folder;
            if (parent.N.Series)
            {
                var series = parent.N.Record ?? new SRecord();
                N.RecordFolder = true; N.Record = new SRecord { RetentionId = series.RetentionId, CutoffId = series.CutoffId, FilingDate = DateTime.Today };
            }
            Insert(name, parent, autoRename);
        }
        public void CreateAsSeries(string name, string code, ILFFolder parent, bool autoRename)
        {
            N.Type = Entry_Type.Folder; N.Series = true; N.Record = new SRecord { Code = code }; Insert(name, parent, autoRename);
        }
        public LFEntries GetChildren() { Need(Access_Right.Browse); return new LFEntries(R.Children(N.Id).Where(c => (Db.Rights(c) & (int)Access_Right.Browse) != 0).Select(c => Wrap(Db, c))); }
        public LFEntryListing GetEntryListing(LFEntryListingParams listingParams, int rowsToPrefetch) { Need(Access_Right.Browse); return new LFEntryListing(this, listingParams); }
        public string GetNameSuggestion(string name) { Live(); return FreeName(N.Id, name); }
        public LFFolderStats get_Stats(bool recursive)
        {
            Live(); var s = new LFFolderStats(); Stats(N, recursive, s); return s;
        }
        void Stats(SNode f, bool recursive, LFFolderStats s)
        {
            foreach (var c in R.Children(f.Id))
            {
                if (c.Type == Entry_Type.Folder) { s.NumberOfFolders++; if (recursive) Stats(c, true, s); }
                else if (c.Type == Entry_Type.Shortcut) s.NumberOfShortcuts++;
                else
                {
                    s.NumberOfDocuments++;
                    if (c.Elect != null && c.Elect.Data != null) { s.NumberOfElectronicFiles++; s.ElectronicFileSize += c.Elect.Data.Length; }
                    foreach (var p in c.Pages)
                    {
                        if (p.Image != null) { s.NumberOfImagePages++; s.ImageFileSize += p.Image.Length; }
                        if (!string.IsNullOrEmpty(p.Text)) { s.NumberOfTextPages++; s.TextFileSize += p.Text.Length; }
                    }
                }
            }
        }
        public LFVolume DefaultVolume
        {
            get { SVolume v; return R.Volumes.TryGetValue(N.VolumeId, out v) ? new LFVolume { Db = Db, V = v } : null; }
            set { N.VolumeId = value == null ? 1 : value.V.Id; }
        }
        public string FilterExpression { get { return N.Filter; } }
        public bool InheritFilter { get { return N.InheritFilter; } }
        public void SetFilterExpression(bool inherit, string expression) { N.InheritFilter = inherit; N.Filter = inherit ? "" : expression ?? ""; }
        public bool AutoVersionChildren { get { return N.AutoVersion; } set { N.AutoVersion = value; } }
        public bool IsRecordFolder { get { return N.RecordFolder; } set { N.RecordFolder = value; if (value && N.Record == null) N.Record = new SRecord(); } }
        public bool IsRecordSeries { get { return N.Series; } }
        public LFRecordFolderProperties RecordFolderProperties { get { Live(); return N.RecordFolder ? new LFRecordFolderProperties(this) : null; } }
        public LFRecordSeriesProperties RecordSeriesProperties { get { Live(); return N.Series ? new LFRecordSeriesProperties(this) : null; } }
        public void Migrate(LFVolume volume)
        {
            Need(Access_Right.WriteContent); N.VolumeId = volume.V.Id;
            foreach (var c in R.Children(N.Id)) if (c.Type == Entry_Type.Document) c.VolumeId = volume.V.Id;
        }
    }
    public class LFFolder : ILFFolder { }
    public class LFFolderClass : LFFolder { public LFFolderClass() { N = new SNode { Type = Entry_Type.Folder }; } }

    public class LFEntries : ILFCollection { internal LFEntries(IEnumerable<ILFEntry> e) : base(e) { } }

    public class ILFShortcut : LFEntry
    {
        public LFEntry EntryReferenced { get { Live(); var t = R.Node(N.TargetId); if (t == null) throw Err.NotFound(); Db.Need(t, Access_Right.Browse); return (LFEntry)Wrap(Db, t); } }
        public Entry_Type EntryReferencedType { get { var t = R.Node(N.TargetId); return t == null ? Entry_Type.ETVoid : t.Type; } }
        public void Create(string name, ILFFolder parent, ILFEntry target, bool autoRename)
        {
            N.Type = Entry_Type.Shortcut; N.TargetId = target.N.Type == Entry_Type.Shortcut ? target.N.TargetId : target.N.Id; Insert(name, parent, autoRename);
        }
    }
    /// <summary>A new shortcut (the interop's coclass), as LFShortcutClass.</summary>
    public class LFShortcut : ILFShortcut { public LFShortcut() { N = new SNode { Type = Entry_Type.Shortcut }; } }
    public class LFShortcutClass : LFShortcut { public LFShortcutClass() { N = new SNode { Type = Entry_Type.Shortcut }; } }

    public class ILFDocument : ILFHasTemplate
    {
        public void Create(string name, ILFFolder parent, object volume, bool autoRename)
        {
            N.Type = Entry_Type.Document;
            var v = volume as ILFVolume;
            if (v == null && volume is string) v = parent.Db.GetVolumeByName((string)volume);
            N.VolumeId = v != null ? v.V.Id : parent.N.VolumeId;
            Insert(name, parent, autoRename);
            if (parent.N.AutoVersion) N.VersionControlled = true;
            if (parent.N.RecordFolder) N.IsRecord = true;
        }
        public void DeleteEx(int options) { Delete(); }
        public LFVolume Volume
        {
            get { SVolume v; return R.Volumes.TryGetValue(N.VolumeId, out v) ? new LFVolume { Db = Db, V = v } : null; }
            set { Need(Access_Right.WriteContent); N.VolumeId = value.V.Id; }
        }
        public LFDocumentPages Pages { get { Live(); return new LFDocumentPages(this, N.Pages, 0); } }
        public LFDocumentPages get_PagesEx(int flags) { return Pages; }
        public int PageCount { get { return N.Pages.Count; } }
        public LFDocumentPageStats PageStats { get { return new LFDocumentPageStats(N.Pages); } }
        public LFElectFile ElectFile { get { Live(); return new LFElectFile(this); } }
        public long ElectFileSize { get { return N.Elect == null || N.Elect.Data == null ? 0 : N.Elect.Data.Length; } }
        public LFVersionControlInfo VersionControlInfo { get { Live(); return new LFVersionControlInfo(this); } }
        public LFVersionData VersionData { get { Live(); return new LFVersionData(this); } }
        public LFPLockData PLockData { get { Live(); return new LFPLockData(this); } }
        public bool IsCheckedOutByMe { get { return N.CheckedOutBy != 0 && N.CheckedOutBy == Db.User.Id; } }
        public LFCollection FindLinks() { Live(); return new LFCollection(R.Links.Where(l => l.Source == N.Id || l.Target == N.Id).Select(l => new LFEntryLink { Db = Db, L = l })); }
        public LFTagWatermarkListing GetTagWatermarks() { Live(); return new LFTagWatermarkListing(N.Tags.Keys.Where(R.Tags.ContainsKey).Select(k => R.Tags[k]).Where(t => t.Watermark != "").ToList()); }
        public LFDocumentSignatureCollection GetSignatures(Document_Signature_Property properties) { Live(); return new LFDocumentSignatureCollection(this); }
        public LFDocumentSignature AddRawSignature(object algorithm, object signature, object keyPair, object counterSignatures, object image, string imageMimeType, string comment)
        {
            return LFDocumentSignatureCollection.Add(this, 0, signature, keyPair, counterSignatures, image, imageMimeType, comment);
        }
    }
    public class LFDocument : ILFDocument { }
    public class LFDocumentClass : LFDocument { public LFDocumentClass() { N = new SNode { Type = Entry_Type.Document }; } }

    public class LFProgress : ILFObject
    {
        public bool IsComplete { get; internal set; }
        /// <summary>
        /// This stub gives an empty body, since its copies are already complete when the progress
        /// is returned. The library's Refresh re-reads the state of a copy that is still running.
        /// </summary>
        public void Refresh() { }
    }
}
