// Stands in for LFSO91Lib's version control (LFVersionControlInfo, LFVersionHistory,
// LFDocumentVersion, differences), version groups (LFVersionData, LFVersionGroup) and persistent
// locks (LFPLockData): check-out/in and versions are snapshots of an entry's pages, file and fields.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LFSO91Lib
{
    public class ILFVersionControlInfo : ILFObject
    {
        internal ILFDocument D; internal SNode N { get { return D.N; } }
        public LFDocument Document { get { return (LFDocument)D; } }
        public bool IsVersionControlled { get { return N.VersionControlled; } }
        public bool IsCheckedOut { get { return N.CheckedOutBy != 0; } }
        public bool IsCheckedOutByMe { get { return N.CheckedOutBy != 0 && N.CheckedOutBy == D.Db.User.Id; } }
        public LFVersionHistory VersionHistory { get { return N.VersionControlled ? new LFVersionHistory(D) : null; } }

        internal static SVersion Snapshot(ILFDocument d, int number, string comment)
        {
            var n = d.N;
            return new SVersion
            {
                Number = number, Comment = comment ?? "", Creator = d.Db.User.Name, CreatorSid = d.Db.User.Sid, Date = DateTime.Now,
                Pages = n.Pages.Select(p => p.Copy(d.R)).ToList(), Elect = n.Elect == null ? null : new SElect { Data = n.Elect.Data, Extension = n.Elect.Extension, MimeType = n.Elect.MimeType },
                Fields = new Dictionary<int, object>(n.Fields), TemplateId = n.TemplateId
            };
        }
        internal static void Restore(ILFDocument d, SVersion v)
        {
            var n = d.N; n.Pages = v.Pages.Select(p => p.Copy(d.R)).ToList();
            n.Elect = v.Elect == null ? null : new SElect { Data = v.Elect.Data, Extension = v.Elect.Extension, MimeType = v.Elect.MimeType };
            n.Fields = new Dictionary<int, object>(v.Fields); n.TemplateId = v.TemplateId; d.Touch();
        }
        public void PutUnderVersionControl()
        {
            D.Need(Access_Right.VersionControl);
            if (N.VersionControlled) return;
            N.VersionControlled = true; N.Versions.Add(Snapshot(D, 1, N.Comment));
        }
        public void CheckOut()
        {
            D.Need(Access_Right.VersionControl);
            if (!N.VersionControlled) throw Err.Make(LFError.INVALID_PARAMETER, "The document is not under version control.");
            lock (N)
            {
                if (N.CheckedOutBy != 0 && N.CheckedOutBy != D.Db.User.Id) throw Err.Make(LFError.CHECKED_OUT, "The document is checked out by another user.");
                N.CheckedOutBy = D.Db.User.Id;
            }
        }
        public void CheckIn() { CheckIn(0); }
        public void CheckIn(CheckIn_Option options) { CheckIn((int)options); }
        /// <summary>Makes a new version of the document as it is now; the version's comment is the document's comment.</summary>
        public void CheckIn(int options)
        {
            if (!IsCheckedOutByMe) throw Err.Make(LFError.NOT_CHECKED_OUT, "The document is not checked out to you.");
            N.Versions.Add(Snapshot(D, N.Versions.Count == 0 ? 1 : N.Versions.Max(v => v.Number) + 1, N.Comment));
            if ((options & (int)CheckIn_Option.KeepCheckedOut) == 0) N.CheckedOutBy = 0;
        }
        public void UndoCheckOut()
        {
            if (!IsCheckedOut) return;
            if (!IsCheckedOutByMe && !D.Db.User.Admin) throw Err.Make(LFError.CHECKED_OUT, "The document is checked out by another user.");
            var last = N.Versions.Where(v => !v.Deleted).OrderBy(v => v.Number).LastOrDefault();
            if (last != null) Restore(D, last);
            N.CheckedOutBy = 0;
        }
        SVersion Find(int number) { var v = N.Versions.FirstOrDefault(x => x.Number == number); if (v == null) throw Err.Make(LFError.VERSION_NOT_FOUND, "Version " + number + " does not exist."); return v; }
        public void RevertToRevision(int number) { RevertToRevisionEx(number, 0); }
        /// <summary>
        /// Gives the document the content of the version. Checked out to the caller, the check-in
        /// makes the new version; else the revert makes it at once.
        /// </summary>
        public void RevertToRevisionEx(int number, int flags)
        {
            D.Need(Access_Right.VersionControl); var v = Find(number); if (v.Deleted) throw Err.Make(LFError.VERSION_NOT_FOUND, "Version " + number + " was deleted.");
            Restore(D, v);
            if (!IsCheckedOutByMe) N.Versions.Add(Snapshot(D, N.Versions.Max(x => x.Number) + 1, "Reverted to version " + number));
        }
        public void DeleteRevision(int number, string reason) { D.Need(Access_Right.VersionControl); Find(number).Deleted = true; }
        public LFDocumentVersionDiffStats get_DocumentVersionDifferences(int a, int b) { return new LFDocumentVersionDiffStats(Find(a), Find(b)); }
    }
    public class LFVersionControlInfo : ILFVersionControlInfo { internal LFVersionControlInfo(ILFDocument d) { D = d; Db = d.Db; } }

    public class LFVersionByNumber { internal ILFVersionHistory H; public LFDocumentVersion this[int number] { get { return H.get_VersionByNumber(number); } } }

    public class ILFVersionHistory : ILFObject, System.Collections.IEnumerable
    {
        internal ILFDocument D; List<SVersion> V { get { return D.N.Versions; } }
        public int Count { get { return V.Count; } }
        public int LatestVersionNumber { get { return V.Count == 0 ? 0 : V.Max(v => v.Number); } }
        /// <summary>Indexed by version number.</summary>
        [System.Runtime.CompilerServices.IndexerName("Member")]
        public LFDocumentVersion this[int number] { get { return get_VersionByNumber(number); } }
        public LFDocumentVersion get_Item(int index) { return new LFDocumentVersion(D, V[index - 1]); }
        public LFDocumentVersion get_VersionByNumber(int number)
        {
            var v = V.FirstOrDefault(x => x.Number == number); if (v == null) throw Err.Make(LFError.VERSION_NOT_FOUND, "Version " + number + " does not exist.");
            return new LFDocumentVersion(D, v);
        }
        public LFVersionByNumber VersionByNumber { get { return new LFVersionByNumber { H = this }; } }
        public System.Collections.IEnumerator GetEnumerator() { return V.Select(v => new LFDocumentVersion(D, v)).ToList().GetEnumerator(); }
        /// <summary>Adds a version from the current document state (file, when given, replaces the electronic file).</summary>
        public LFDocumentVersion Add(object file, string comment, object labels)
        {
            D.Need(Access_Right.VersionControl);
            var v = ILFVersionControlInfo.Snapshot(D, LatestVersionNumber + 1, comment);
            if (file is byte[]) v.Elect = new SElect { Data = (byte[])file };
            V.Add(v); return new LFDocumentVersion(D, v);
        }
    }
    public class LFVersionHistory : ILFVersionHistory { internal LFVersionHistory(ILFDocument d) { D = d; Db = d.Db; } }

    public class ILFDocumentVersion : ILFObject
    {
        internal ILFDocument D; internal SVersion V;
        public int VersionNumber { get { return V.Number; } }
        public int EntryID { get { return D.N.Id; } }
        public string Comment { get { return V.Comment; } set { V.Comment = value ?? ""; } }
        public DateTime CreateDate { get { return V.Date; } }
        public string CreatorName { get { return V.Creator; } }
        public string CreatorSID { get { return V.CreatorSid; } }
        public bool IsDeleted { get { return V.Deleted; } }
        public LFDatabase Database { get { return D.Db; } }
        public LFVersionHistory VersionHistory { get { return new LFVersionHistory(D); } }
        public LFCollection Labels { get { return new LFCollection(V.Labels); } }
        public void AddLabel(string label, bool force)
        {
            var holder = D.N.Versions.FirstOrDefault(x => x != V && x.Labels.Contains(label));
            if (holder != null) { if (!force) throw Err.Make(LFError.ERR_DUPLICATE_VERSION_LABEL, "The label '" + label + "' is already used by version " + holder.Number + "."); holder.Labels.Remove(label); }
            if (!V.Labels.Contains(label)) V.Labels.Add(label);
        }
        public void RemoveLabel(string label) { V.Labels.Remove(label); }
        public void ClearLabels() { V.Labels.Clear(); }
        public LFDocumentPages Pages { get { return new LFDocumentPages(D, V.Pages, 0) { ReadOnly = true }; } }
        public LFDocumentPageStats PageStats { get { return new LFDocumentPageStats(V.Pages); } }
        public LFElectFile ElectFile { get { return new LFVersionElectFile(D, V); } }
        public LFDocumentVersionDiffStats ChangeStats
        {
            get { var prev = D.N.Versions.Where(x => x.Number < V.Number).OrderBy(x => x.Number).LastOrDefault(); return new LFDocumentVersionDiffStats(prev ?? new SVersion { Pages = new List<SPage>(), Fields = new Dictionary<int, object>() }, V); }
        }
        public LFDocumentSignature AddRawSignature(object algorithm, object signature, object keyPair, object counterSignatures, object image, string imageMimeType, string comment)
        {
            return LFDocumentSignatureCollection.Add(D, V.Number, signature, keyPair, counterSignatures, image, imageMimeType, comment);
        }
        public LFCollection SignatureSignerSubjects() { return new LFCollection(D.N.Signatures.Where(s => s.Version == V.Number).Select(s => s.Subject)); }
        /// <summary>
        /// Update does nothing in this stub, because Comment and the label methods change the
        /// stored version at once; in LFSO, Update is what saves changes to the repository.
        /// </summary>
        public void Update() { }
    }
    public class LFDocumentVersion : ILFDocumentVersion { internal LFDocumentVersion(ILFDocument d, SVersion v) { D = d; V = v; Db = d.Db; } }

    internal class LFVersionElectFile : LFElectFile
    {
        readonly SVersion v;
        internal LFVersionElectFile(ILFDocument d, SVersion v) : base(d) { this.v = v; }
        public new bool IsEmpty { get { return v.Elect == null || v.Elect.Data == null; } }
    }

    public class LFDocumentVersionDiffStats : ILFObject
    {
        internal LFDocumentVersionDiffStats(SVersion a, SVersion b)
        {
            var ap = a.Pages.Select(p => p.Id).ToList(); var bp = b.Pages.ToList();
            PagesAdded = Math.Max(0, b.Pages.Count - a.Pages.Count); PagesDeleted = Math.Max(0, a.Pages.Count - b.Pages.Count);
            int common = Math.Min(a.Pages.Count, b.Pages.Count);
            for (int i = 0; i < common; i++)
            {
                if (!Equals(a.Pages[i].Image?.Length, b.Pages[i].Image?.Length)) PagesWithImageChanged++;
                if (a.Pages[i].Text != b.Pages[i].Text) PagesWithTextChanged++;
                AnnotationsAdded += Math.Max(0, b.Pages[i].Anns.Count - a.Pages[i].Anns.Count);
                AnnotationsDeleted += Math.Max(0, a.Pages[i].Anns.Count - b.Pages[i].Anns.Count);
            }
            FieldsAdded = b.Fields.Keys.Count(k => !a.Fields.ContainsKey(k)); FieldsDeleted = a.Fields.Keys.Count(k => !b.Fields.ContainsKey(k));
            FieldsChanged = b.Fields.Count(kv => a.Fields.ContainsKey(kv.Key) && !Equals(ILFFieldData.AsString(a.Fields[kv.Key]), ILFFieldData.AsString(kv.Value)));
            TemplateChanged = a.TemplateId != b.TemplateId;
            EdocChanged = (a.Elect?.Data?.Length ?? -1) != (b.Elect?.Data?.Length ?? -1) || !ReferenceEquals(a.Elect?.Data, b.Elect?.Data) && a.Elect?.Data != null && !a.Elect.Data.SequenceEqual(b.Elect?.Data ?? new byte[0]);
        }
        public int PagesAdded { get; } public int PagesDeleted { get; } public int PagesWithImageChanged { get; } public int PagesWithTextChanged { get; }
        public int AnnotationsAdded { get; } public int AnnotationsDeleted { get; } public int AnnotationsChanged { get; }
        public int FieldsAdded { get; } public int FieldsDeleted { get; } public int FieldsChanged { get; }
        public bool TemplateChanged { get; } public bool EdocChanged { get; }
    }

    public class ILFVersionGroup : ILFObject, System.Collections.IEnumerable
    {
        internal int Id;
        List<SNode> Members() { return Db.R.AllNodes().Where(n => n.VersionGroup == Id && Id != 0).OrderBy(n => n.GroupVersion).ToList(); }
        public int Count { get { return Members().Count; } }
        public int LatestVersionNumber { get { var m = Members(); return m.Count == 0 ? 0 : m.Max(n => n.GroupVersion); } }
        public LFDocument this[int index] { get { return (LFDocument)LFEntry.Wrap(Db, Members()[index - 1]); } }
        public System.Collections.IEnumerator GetEnumerator() { return Members().Select(n => LFEntry.Wrap(Db, n)).ToList().GetEnumerator(); }
        public int ID { get { return Id; } }
        /// <summary>
        /// Update does nothing in this stub, because nothing on a version group can be changed
        /// here; in LFSO, Update saves changes to the repository.
        /// </summary>
        public void Update() { }
    }
    public class LFVersionGroup : ILFVersionGroup { internal LFVersionGroup(LFDatabase db, int id) { Db = db; Id = id; } }

    public class LFVersionData : ILFObject
    {
        internal ILFDocument D; int group, version; string notes;
        internal LFVersionData(ILFDocument d) { D = d; Db = d.Db; group = d.N.VersionGroup; version = d.N.GroupVersion; notes = d.N.VersionNotes; }
        public LFVersionGroup VersionGroup { get { return group == 0 ? null : new LFVersionGroup(Db, group); } set { group = value == null ? 0 : value.Id; } }
        public int Version { get { return version; } set { version = value; } }
        public string VersionNotes { get { return notes; } set { notes = value ?? ""; } }
        public bool IsLocked { get { return D.IsLocked; } }
        public void LockObject(Lock_Type t) { D.LockObject(t); }
        public void UnlockObject() { D.UnlockObject(); }
        public LFVersionGroup AddToNewVersionGroup() { group = Db.R.NextId(); version = 1; Update(); return new LFVersionGroup(Db, group); }
        public void Update() { D.Need(Access_Right.WriteMetadata); D.N.VersionGroup = group; D.N.GroupVersion = version; D.N.VersionNotes = notes; D.Touch(); }
    }

    public class ILFPLockData : ILFObject
    {
        internal ILFDocument D; bool locked; string comment;
        internal void Load(ILFDocument d) { D = d; Db = d.Db; locked = d.N.PLockOwner != 0; comment = d.N.PLockComment ?? ""; }
        public bool IsLocked { get { return locked; } set { locked = value; } }
        public string Comment { get { return comment; } set { comment = value ?? ""; } }
        public bool IsOwnedByMe { get { return D.N.PLockOwner == Db.User.Id; } }
        public string OwnerName { get { STrustee t; return Db.R.Trustees.TryGetValue(D.N.PLockOwner, out t) ? t.Name : ""; } }
        public DateTime DateLocked { get { return D.N.PLockDate; } }
        /// <summary>Takes or releases the persistent lock; another user's lock raises ALREADY_LOCKED.</summary>
        public void Update()
        {
            var n = D.N;
            lock (n)
            {
                if (n.PLockOwner != 0 && n.PLockOwner != Db.User.Id && !Db.User.Admin) throw Err.Make(LFError.ALREADY_LOCKED, "The document is locked by " + OwnerName + ".");
                if (locked) { if (n.PLockOwner == 0) n.PLockDate = DateTime.Now; n.PLockOwner = Db.User.Id; n.PLockComment = comment; }
                else { n.PLockOwner = 0; n.PLockComment = null; }
            }
        }
    }
    public class LFPLockData : ILFPLockData { internal LFPLockData(ILFDocument d) { Load(d); } }
}
