// Stands in for the repository server's client library (Obnevio.RepositoryAccess): volumes, their
// settings, statistics, security, encryption, export and attach, over the in-memory server of
// Store.cs. An exported volume is a description file in the export folder, which Attach reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Xml.Linq;

namespace Obnevio.RepositoryAccess
{
    public enum VolumeType { Physical, Logical }
    [Flags]
    public enum VolumeReaderOptions { Requested = 0, Disks = 1, Exported = 2, Logical = 4 }
    public enum VolumeDeleteOptions { LeaveFilesOnDisk, RemoveFilesFromDisk }
    public enum VolumeRolloverUnit { None, Daily, Weekly, Monthly }
    public enum VolumeEncryptionAlgorithm { None, Aes128Ctr, Aes128Gcm, Aes192Gcm, Aes256Gcm }
    public enum VolumeFormatVersion { Original, Version1, Version2 }
    public enum DocumentConflictStrategy { KeepBoth, UseOriginal, OverwriteWithNew, StopOperation }
    public enum FolderConflictStrategy { UseOriginalFolder, StopOperation }
    public enum VolumeErrorCodes { volIncorrectVolumePassword = 9180, volVolumeLocked = 9181, volVolumeReadOnly = 9183 }
    public enum RecordErrorCodes { VolumeRecordProcessCorruptedFiles = 9190 }

    /// <summary>Volume rights (bit values as the Web Admin's WebVolumeRight).</summary>
    [Flags]
    public enum VolumeRights { Browse = 1, CreateFolders = 2, Append = 4, CreateDocuments = 8, ViewDocuments = 16, Delete = 65536, Manage = 262144, All = 0x5001F }

    public static class Volume
    {
        public static VolumeInfo GetInfo(int id, Session session) { return Store.Get<VolumeInfo>(session, id); }
        public static VolumeInfo GetInfo(string name, Session session) { return Store.Get<VolumeInfo>(session, name); }

        /// <summary>Top-level volumes (physical volumes of a logical one are listed by it).</summary>
        public static VolumeInfoReader EnumAll(VolumeReaderOptions options, Session session)
        {
            return new VolumeInfoReader(Store.All<VolumeInfo>(session).Where(v => v.ParentId == 0));
        }

        public static VolumeStatistics GetVolumeStatistics(int id, Session session) { return GetInfo(id, session).GetStatistics(); }
        public static VolumeStatistics GetVolumeStatistics(string name, Session session) { return GetInfo(name, session).GetStatistics(); }

        public static void Delete(int id, VolumeDeleteOptions options, Session session)
        {
            VolumeInfo v = GetInfo(id, session);
            v.Delete();
            v.Save();
            if (options == VolumeDeleteOptions.RemoveFilesFromDisk)
                foreach (string p in new[] { v.FixedPath, v.RemovablePath })
                    if (!string.IsNullOrEmpty(p) && Directory.Exists(p) && !Directory.EnumerateFileSystemEntries(p).Any())
                        Directory.Delete(p);
        }

        /// <summary>Queues the volume's documents for indexing.</summary>
        public static void Index(int id, IndexOption option, Session session)
        {
            GetInfo(id, session);
            IndexConfiguration ic = Repository.GetIndexConfiguration(session);
            ic.Reindex(option);
            ic.Save();
        }

        public static VolumeSecurity GetDefaultAccessControl(Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return r.Content.DefaultVolumeSecurity.CopyAs<VolumeSecurity>();
        }

        public static void SetDefaultAccessControl(VolumeSecurity security, Session session)
        {
            if (!session.HasAnyPrivileges(Privileges.Volume))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                r.Content.DefaultVolumeSecurity = security.CopyAs<VolumeSecurity>();
        }

        public static VolumeRights GetDefaultAclDisplayRights(SecurityIdentifier sid, Session session) { return (VolumeRights)VolumeSecurity.Granted(GetDefaultAccessControl(session).Rules, sid); }

        public static VolumeRights GetEffectiveRights(int id, Session session)
        {
            return (VolumeRights)VolumeSecurity.Effective(GetInfo(id, session).GetAccessControl().Rules, session.Identities(), (int)VolumeRights.All);
        }

        static string DescriptionFile(string path) { return Path.Combine(path ?? "", "volume.xml"); }

        /// <summary>True when path holds an exported volume; encrypted tells whether it needs a password.</summary>
        public static bool ValidateExportedVolumePath(string path, out bool encrypted, Session session)
        {
            session.Repo.ToString();
            encrypted = false;
            if (!File.Exists(DescriptionFile(path)))
                return false;
            encrypted = XDocument.Load(DescriptionFile(path)).Root.Attribute("password") != null;
            return true;
        }

        public static bool ValidateExportedVolumePassword(string path, string password, Session session)
        {
            bool encrypted;
            if (!ValidateExportedVolumePath(path, out encrypted, session))
                return false;
            return !encrypted || (string)XDocument.Load(DescriptionFile(path)).Root.Attribute("password") == VolumeInfo.Hash(password);
        }

        /// <summary>Writes the volume's description to the export folder.</summary>
        public static LongOperation Export(int id, VolumeExportSettings settings, Session session)
        {
            VolumeInfo v = GetInfo(id, session);
            return new LongOperation(session, OperationType.ExportVolume, op =>
            {
                if (!session.HasAnyPrivileges(Privileges.Volume))
                    throw Store.Denied();
                if (v.IsLocked)
                    throw new ObnevioRepositoryException("The volume is locked.", (int)VolumeErrorCodes.volVolumeLocked);
                Directory.CreateDirectory(settings.Path);
                XElement e = new XElement("Volume", new XAttribute("name", v.Name), new XAttribute("format", settings.VolumeFormatVersion),
                    new XAttribute("writeOnce", v.IsWriteOnce), new XAttribute("checksummed", v.IsDataChecksummed));
                if (settings.EncryptFiles && !string.IsNullOrEmpty(settings.Password))
                    e.Add(new XAttribute("password", VolumeInfo.Hash(settings.Password)));
                e.Save(DescriptionFile(settings.Path));
                return null;
            });
        }

        /// <summary>Attaches an exported volume under a new name.</summary>
        public static LongOperation Attach(string name, VolumeAttachSettings settings, Session session)
        {
            return new LongOperation(session, OperationType.ImportVolume, op =>
            {
                if (!Volume.ValidateExportedVolumePassword(settings.ExternalPath, settings.Password, session))
                    throw new ObnevioRepositoryException("The folder holds no exported volume, or the password is wrong.", (int)VolumeErrorCodes.volIncorrectVolumePassword);
                XElement e = XDocument.Load(DescriptionFile(settings.ExternalPath)).Root;
                VolumeInfo v = new VolumeInfo
                {
                    Session = session, Name = name, FixedPath = settings.FixedPath, RemovablePath = settings.RemovablePath,
                    IsImageFixed = settings.IsImageFixed, IsTextFixed = settings.IsTextFixed, IsEDocFixed = settings.IsEDocFixed,
                    IsReadOnly = settings.IsReadOnly, IsWriteOnce = settings.IsWriteOnce || (bool)e.Attribute("writeOnce"), IsDataChecksummed = (bool)e.Attribute("checksummed")
                };
                v.Save();
                return v.Id;
            });
        }
    }

    public sealed class VolumeInfoReader : InfoReader<VolumeInfo> { internal VolumeInfoReader(IEnumerable<VolumeInfo> e) : base(e) { } }

    /// <summary>A volume: where documents' files are stored.</summary>
    public class VolumeInfo : InfoBase
    {
        internal int ParentId;
        internal List<string> Passwords = new List<string>();
        internal VolumeSecurity Security;
        bool unlocked;

        public string Name { get; set; }
        public VolumeType VolumeType { get; set; }
        public string FixedPath { get; set; }
        public string RemovablePath { get; set; }
        public bool IsImageFixed { get; set; }
        public bool IsTextFixed { get; set; }
        public bool IsEDocFixed { get; set; }
        public long MaximumSize { get; set; }
        public bool IsWriteOnce { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsOffline { get; set; }
        public bool IsCompressed { get; set; }
        public bool IsDataChecksummed { get; set; }
        public VolumeRolloverUnit RolloverUnit { get; set; }
        public int RolloverPeriod { get; set; }
        public DateTime RolloverBaseDate { get; set; }
        public VolumeEncryptionAlgorithm EncryptionAlgorithm { get; set; }
        public bool IsEncrypted { get { return Passwords.Count > 0; } }
        public bool IsLocked { get { return IsEncrypted && !unlocked; } }
        internal override string Key { get { return Name; } }

        internal static string Hash(string password) { return Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(password ?? ""))); }

        public void AddPassword(string password) { Passwords.Add(Hash(password)); unlocked = true; }
        public void ClearPasswords() { Passwords.Clear(); }

        public void Unlock(string password)
        {
            if (IsEncrypted && !Passwords.Contains(Hash(password)))
                throw new ObnevioRepositoryException("The volume password is incorrect.", (int)VolumeErrorCodes.volIncorrectVolumePassword);
            unlocked = true;
        }

        public void Relock() { unlocked = false; }

        public VolumeInfoReader GetPhysicalVolumes()
        {
            Session s = RequireSession();
            return new VolumeInfoReader(Store.All<VolumeInfo>(s).Where(v => v.ParentId == Id));
        }

        public VolumeSecurity GetAccessControl() { return (Security ?? Volume.GetDefaultAccessControl(RequireSession())).CopyAs<VolumeSecurity>(); }
        public void SetAccessControl(VolumeSecurity security) { Security = security.CopyAs<VolumeSecurity>(); }

        public VolumeStatistics GetStatistics() { return GetStatistics(VolumeStatistics.Flags.All); }

        /// <summary>Counts the volume's documents and measures its folders on disk.</summary>
        public VolumeStatistics GetStatistics(VolumeStatistics.Flags flags)
        {
            RepositoryState r = RequireSession().Repo;
            List<int> ids = new List<int> { Id };
            lock (Store.Gate)
                ids.AddRange(r.Table(typeof(VolumeInfo)).Cast<VolumeInfo>().Where(v => v.ParentId == Id).Select(v => v.Id));
            List<EntryRecord> docs;
            lock (Store.Gate)
                docs = r.Content.Entries.Where(e => e.Type == EntryType.Document && ids.Contains(e.VolumeId)).ToList();
            VolumeStatistics st = new VolumeStatistics
            {
                DocumentCount = docs.Count, LiveDocumentCount = docs.Count(d => !d.Deleted),
                PageCount = docs.Sum(d => d.PageCount), LivePageCount = docs.Where(d => !d.Deleted).Sum(d => d.PageCount),
                LiveUniqueTemplateCount = 0, FixedFileCount = Files(FixedPath).Count(), RemovableFileCount = Files(RemovablePath).Count(),
                LiveFixedFileSize = Files(FixedPath).Sum(f => f.Length), LiveRemovableFileSize = Files(RemovablePath).Sum(f => f.Length)
            };
            st.SizeOnDisk = st.LiveFixedFileSize + st.LiveRemovableFileSize;
            if (!string.IsNullOrEmpty(FixedPath) && Directory.Exists(FixedPath))
            {
                DriveInfo d = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(FixedPath)));
                st.FreeDiskSpace = d.AvailableFreeSpace;
                st.TotalDiskSpace = d.TotalSize;
            }
            return st;
        }

        static IEnumerable<FileInfo> Files(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path) ? new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories) : Enumerable.Empty<FileInfo>();
        }

        /// <summary>Saves changes that rework the volume's files (compression, encryption) as a long operation.</summary>
        public LongOperation SaveAsync()
        {
            return new LongOperation(RequireSession(), IsDataChecksummed ? OperationType.DocumentVerification : OperationType.VolumeUpdate, op => { Save(); return null; });
        }

        internal override InfoBase Clone()
        {
            VolumeInfo c = (VolumeInfo)base.Clone();
            c.Passwords = Passwords.ToList();
            return c;
        }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Volume))
                throw Store.Denied();
            if (string.IsNullOrEmpty(Name))
                throw new ObnevioRepositoryException("A volume needs a name.", Errors.InvalidEntryId);
            VolumeInfo old = repo.Table(typeof(VolumeInfo)).Cast<VolumeInfo>().FirstOrDefault(v => v.Id == Id);
            if (old != null && old.IsWriteOnce && !IsWriteOnce)
                throw new ObnevioRepositoryException("A permanent volume stays permanent.", (int)VolumeErrorCodes.volVolumeReadOnly);
            if (old != null && old.IsLocked && IsLocked)
                throw new ObnevioRepositoryException("The volume is locked.", (int)VolumeErrorCodes.volVolumeLocked);
            if (Security == null)
                Security = repo.Content.DefaultVolumeSecurity.CopyAs<VolumeSecurity>();
            foreach (string p in new[] { FixedPath, RemovablePath })
                if (!string.IsNullOrEmpty(p) && old == null)
                    Directory.CreateDirectory(p);
        }

        /// <summary>Saves the volume; a new logical volume starts with its first physical volume.</summary>
        public override void Save()
        {
            bool created = Id <= 0;
            base.Save();
            if (created && VolumeType == VolumeType.Logical)
                new VolumeInfo { Session = Session, Name = Name + "0001", ParentId = Id, FixedPath = FixedPath, RemovablePath = RemovablePath, IsDataChecksummed = IsDataChecksummed }.Save();
        }

        internal override void OnDelete(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Volume))
                throw Store.Denied();
            if (repo.Content.Entries.Any(e => e.VolumeId == Id))
                throw new ObnevioRepositoryException(string.Format("The volume {0} holds documents.", Name), Errors.InUse);
            repo.Table(typeof(VolumeInfo)).RemoveAll(v => ((VolumeInfo)v).ParentId == Id && Id != 0);
        }
    }

    /// <summary>Figures of one volume.</summary>
    public class VolumeStatistics
    {
        [Flags]
        public enum Flags { SizeOnDisk = 1, FixedFileSize = 2, RemovableFileSize = 4, PageCount = 8, DocumentCount = 16, All = 31 }

        public int DocumentCount { get; internal set; }
        public int LiveDocumentCount { get; internal set; }
        public int PageCount { get; internal set; }
        public int LivePageCount { get; internal set; }
        public int LiveUniqueTemplateCount { get; internal set; }
        public long FixedFileCount { get; internal set; }
        public long RemovableFileCount { get; internal set; }
        public long LiveFixedFileSize { get; internal set; }
        public long LiveRemovableFileSize { get; internal set; }
        public long SizeOnDisk { get; internal set; }
        public long FreeDiskSpace { get; internal set; }
        public long TotalDiskSpace { get; internal set; }
        public DateTime OldestDocumentCreation { get; internal set; }
        public DateTime NewestDocumentCreation { get; internal set; }
        public DateTime MostRecentModification { get; internal set; }
    }

    public class VolumeAccessRule : AccessRule, IRuleMask
    {
        public VolumeAccessRule(IdentityReference identity, VolumeRights rights, AccessControlType type)
            : base(identity, (int)rights, false, InheritanceFlags.None, PropagationFlags.None, type) { }
        public VolumeRights VolumeRights { get { return (VolumeRights)AccessMask; } }
        int IRuleMask.Mask { get { return AccessMask; } }
    }

    public class VolumeSecurity : LfSecurity<VolumeAccessRule>
    {
        internal override VolumeAccessRule Make(IdentityReference identity, int mask, AccessControlType type) { return new VolumeAccessRule(identity, (VolumeRights)mask, type); }
    }

    public class VolumeAttachSettings
    {
        public string ExternalPath { get; set; }
        public string FixedPath { get; set; }
        public string RemovablePath { get; set; }
        public string ImportPath { get; set; }
        public string Password { get; set; }
        public FolderConflictStrategy OnFolderConflict { get; set; }
        public DocumentConflictStrategy OnDocumentConflict { get; set; }
        public IndexOption IndexOption { get; set; }
        public bool TemplateNamesMustMatch { get; set; }
        public bool IncludeAllMetaData { get; set; }
        public bool IsImageFixed { get; set; }
        public bool IsTextFixed { get; set; }
        public bool IsEDocFixed { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsWriteOnce { get; set; }
    }

    public class VolumeExportSettings
    {
        public string Path { get; set; }
        public bool EncryptFiles { get; set; }
        public string Password { get; set; }
        public VolumeFormatVersion VolumeFormatVersion { get; set; }
    }

    /// <summary>The result of checking a volume's files against their checksums.</summary>
    public class VolumeChecksumReport
    {
        /// <summary>Starts checking the files of a volume.</summary>
        public VolumeChecksumReport(int volumeId, int maxReported, Session session)
        {
            VolumeInfo v = Volume.GetInfo(volumeId, session);
            Operation = new LongOperation(session, OperationType.DocumentVerification, op => Check(v, session));
        }

        VolumeChecksumReport() { }

        // the stand-in keeps no document files, so every check is of zero files
        static VolumeChecksumReport Check(VolumeInfo v, Session session)
        {
            if (!v.IsDataChecksummed)
                throw new ObnevioRepositoryException(string.Format("The volume {0} keeps no checksums.", v.Name), (int)RecordErrorCodes.VolumeRecordProcessCorruptedFiles);
            return new VolumeChecksumReport();
        }

        public static VolumeChecksumReport ConstructReport(LongOperation operation)
        {
            VolumeChecksumReport r = operation.Result as VolumeChecksumReport;
            if (r == null)
                throw new ObnevioRepositoryException("The operation is not a checksum check.", Errors.InvalidEntryId);
            r.Operation = operation;
            return r;
        }

        public LongOperation Operation { get; private set; }
        public int ElectronicFilesChecked { get; private set; }
        public int ImageFilesChecked { get; private set; }
        public int AttachmentFilesChecked { get; private set; }
        public int[] ElectronicFileMismatches { get; private set; } = new int[0];
        public int[] ElectronicFilesMissingChecksum { get; private set; } = new int[0];
        public int[] ElectronicFilesMissingData { get; private set; } = new int[0];
        public int[] ImageFileMismatches { get; private set; } = new int[0];
        public int[] ImageFilesMissingChecksum { get; private set; } = new int[0];
        public int[] ImageFilesMissingData { get; private set; } = new int[0];
        public int[] AttachmentFileMismatches { get; private set; } = new int[0];
        public int[] AttachmentFilesMissingChecksum { get; private set; } = new int[0];
        public int[] AttachmentFilesMissingData { get; private set; } = new int[0];
    }
}
