using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common
{
    public enum ExportType
    {
        Image,
        ImageZip,
        Text,
        TextZip,
        Electronic,
        ElectronicZip,
        PDF,
        Briefcase,
        FolderContents,
        OutlookEmail
    }

    /// <summary>Default settings of multi-image (paginated) exports.</summary>
    public static class MultiImageDefaultSettings
    {
        /// <summary>The format of a quick print: PDF.</summary>
        public static readonly string MULTIIMAGE_EXPORT_DEFAULT_PAGES = ((int)WA_Document_Format.PDF).ToString();
    }

    /// <summary>Names of repository features the pages test for.</summary>
    public static class DatabaseFeatures
    {
        public const string Watermarks = "Watermarks";
    }

    /// <summary>
    /// The exports of the site: each runs on a thread of its own and leaves a file in the temp
    /// directory, fetched by its token (Dialogs/Export/GetExportFile.aspx).
    /// </summary>
    public class ExportServiceManager
    {
        /// <summary>No web editor location: the export goes to the browser.</summary>
        public const int NO_WEBEDITOR_TOKEN = -1;

        /// <summary>
        /// One instance per process. Every session's exports share its job table and token
        /// sequence.
        /// </summary>
        public static readonly ExportServiceManager Instance = new ExportServiceManager();

        class Job
        {
            public int Token;
            public Repository Repository;
            public ExportType Type;
            public string[] EntryIds;
            public List<int>[] Pages;
            public string[] Formats;
            public int[] Versions;
            public LFSearch Search;
            public ExportEntry Entry = new ExportEntry();
            /// <summary>For a briefcase: the options the user chose (none: the defaults).</summary>
            public BriefcaseExportOption Briefcase;
            /// <summary>
            /// The worker thread blocks on this until the export may run. It is set at start when
            /// no audit reason is awaited, by SetAuditReason, and by CancelExport.
            /// </summary>
            public readonly ManualResetEvent Released = new ManualResetEvent(false);
            /// <summary>
            /// Set on a request thread and read by the worker thread between entries, so it is
            /// volatile.
            /// </summary>
            public volatile bool Cancel;
        }

        /// <summary>
        /// Guarded by locking itself. Tokens come from m_nextToken under the same lock, so the
        /// first token is 1 and no two jobs share one.
        /// </summary>
        readonly Dictionary<int, Job> m_jobs = new Dictionary<int, Job>();
        int m_nextToken;

        ExportServiceManager()
        {
        }

        public int StartExport(string repositoryName, ExportType type, string[] entryIds, List<int>[] pages, LFSearch search, string watermark,
            string format, int serverLocation, bool waitForWebAccess)
        {
            return StartExport(repositoryName, type, entryIds, pages, search, watermark, null, format, serverLocation, waitForWebAccess);
        }

        public int StartExport(string repositoryName, ExportType type, string[] entryIds, List<int>[] pages, LFSearch search, string watermark,
            List<int> tagWatermarkIds, string format, int serverLocation, bool waitForWebAccess, int[] versions = null)
        {
            // The per-entry arrays below get one element per entry ID, each holding the same
            // watermark, tag list and format.
            entryIds = entryIds ?? new string[0];
            return StartExportEx(repositoryName, type, entryIds, pages, search, entryIds.Select(e => watermark).ToArray(),
                entryIds.Select(e => tagWatermarkIds).ToArray(), entryIds.Select(e => format).ToArray(), serverLocation, null, waitForWebAccess, versions);
        }

        /// <summary>A PDF export with options per entry ("PageRange", "Watermark", "UseSecurity", passwords).</summary>
        public int StartExportWithOptions(string repositoryName, ExportType type, string[] entryIds, Dictionary<string, object> options, bool waitForWebAccess, int[] versions = null)
        {
            // The "PageRange" option counts only when it is a List<int>. Any other value gives
            // null pages.
            List<int> pageRange = options != null && options.ContainsKey("PageRange") ? options["PageRange"] as List<int> : null;
            // Every entry shares the one options dictionary.
            List<Dictionary<string, object>> perEntry = entryIds.Select(e => options).ToList();
            // Always PDF, with no watermark arrays and no web editor location.
            return StartExportEx(repositoryName, type, entryIds, entryIds.Select(e => pageRange).ToArray(), null, null, null,
                entryIds.Select(e => ((int)WA_Document_Format.PDF).ToString()).ToArray(), NO_WEBEDITOR_TOKEN, perEntry, waitForWebAccess, versions);
        }

        /// <summary>Exports every document in the folders.</summary>
        public int StartExportFolderContents(string repositoryName, string[] folderIds, bool waitForWebAccess)
        {
            return StartExport(repositoryName, ExportType.FolderContents, folderIds, null, null, null, null, null, NO_WEBEDITOR_TOKEN, waitForWebAccess);
        }

        /// <summary>
        /// Starts an export with settings per entry (pages, watermark, format). With
        /// <paramref name="waitForWebAccess"/> and exports audited with reasons, the export waits
        /// for <see cref="SetAuditReason(int,int,string)"/>.
        /// </summary>
        public int StartExportEx(string repositoryName, ExportType type, string[] entryIds, List<int>[] pages, LFSearch search, string[] watermarks,
            List<int>[] tagWatermarks, string[] formats, int serverLocation, List<Dictionary<string, object>> options, bool waitForWebAccess, int[] versions)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            Repository repository = session.ConnectionManager.GetRepositoryByNameEx(repositoryName).Clone();
            Job job = new Job
            {
                Repository = repository,
                Type = type,
                EntryIds = entryIds ?? new string[0],
                Pages = pages,
                Formats = formats,
                Versions = versions,
                Search = search
            };
            // The job is registered before its thread starts, so the returned token already finds
            // it in GetStatus.
            lock (m_jobs)
            {
                job.Token = ++m_nextToken;
                m_jobs[job.Token] = job;
            }
            if (type == ExportType.Briefcase)
            {
                // The briefcase options are tied to this export's token.
                job.Briefcase = session.GetBriefcaseExportOptionByToken(session.CurBriefcaseExportOptToken);
                if (job.Briefcase != null)
                {
                    job.Briefcase.ExportToken = job.Token;
                }
            }
            LFConnection connection = repository.Conn;
            // Audited only when the event class is audited and at least one reason exists for
            // exporting documents.
            bool audited = connection.get_IsEventClassAudited(Audit_Event_Class.AEC_REF)
                && connection.GetAvailableAuditReasons(Audit_Event.Audit_Event_Export_Document).Count > 0;
            // The export waits only when the caller asked to and reasons are audited. Otherwise it
            // is released at once, so Run starts straight away.
            job.Entry.Status.State = waitForWebAccess && audited ? ExportState.WaitingForWebAccess : ExportState.Exporting;
            if (job.Entry.Status.State == ExportState.Exporting)
            {
                job.Released.Set();
            }
            Thread thread = new Thread(() => Run(job));
            // A background thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
            return job.Token;
        }

        /// <summary>Offers a file made elsewhere (e.g. a message file) for download under a new token.</summary>
        internal int AddFile(string path, string name, string extension, string mimeType)
        {
            // This job has no repository, entries or thread. It is Completed at once and exists
            // only to be downloaded by token.
            Job job = new Job();
            job.Entry.FilePath = path;
            job.Entry.Name = name;
            job.Entry.Extension = extension;
            job.Entry.MimeType = mimeType;
            job.Entry.Status.State = ExportState.Completed;
            lock (m_jobs)
            {
                job.Token = ++m_nextToken;
                m_jobs[job.Token] = job;
            }
            return job.Token;
        }

        Job Find(int token)
        {
            lock (m_jobs)
            {
                Job job;
                return m_jobs.TryGetValue(token, out job) ? job : null;
            }
        }

        public ExportStatus GetStatus(int token)
        {
            Job job = Find(token);
            // An unknown or already downloaded token gives a new status with state None rather
            // than null.
            return job == null ? new ExportStatus { State = ExportState.None } : job.Entry.Status;
        }

        public ExportEntry GetExportEntry(int token)
        {
            Job job = Find(token);
            return job == null ? null : job.Entry;
        }

        /// <summary>Gives the audit reason an export waits for, and lets it run.</summary>
        public bool SetAuditReason(int token, int reasonId, string comment)
        {
            Job job = Find(token);
            if (job == null)
            {
                return false;
            }
            job.Entry.AuditReasonId = reasonId;
            job.Entry.AuditComment = comment;
            // Only a waiting export moves to Exporting. A cancelling one keeps its state, and Run
            // reads Cancel after the release.
            if (job.Entry.Status.State == ExportState.WaitingForWebAccess)
            {
                job.Entry.Status.State = ExportState.Exporting;
            }
            job.Released.Set();
            return true;
        }

        /// <summary>
        /// The document and pages are not used. Only the token, reason and comment are passed on.
        /// </summary>
        public bool SetAuditReason(int token, int reasonId, string comment, LFDocument document, List<int> pages)
        {
            return SetAuditReason(token, reasonId, comment);
        }

        /// <summary>Chooses the watermark of one document of an export (or of all, with <paramref name="applyToAll"/>).</summary>
        public bool SetDocumentWatermark(int token, string watermark, int[] tagWatermarkIds, int documentId, bool applyToAll)
        {
            Job job = Find(token);
            if (job == null)
            {
                return false;
            }
            // Key 0 holds the watermark chosen for all documents. The tag watermark IDs are not
            // stored.
            job.Entry.Watermarks[applyToAll ? 0 : documentId] = watermark;
            return true;
        }

        public bool CancelExport(int token)
        {
            Job job = Find(token);
            if (job == null)
            {
                return false;
            }
            // Run checks the flag only between entries, so an entry already being exported
            // finishes first. The release lets a job that is still waiting for its audit reason
            // exit.
            job.Cancel = true;
            job.Entry.Status.State = ExportState.Cancelling;
            job.Released.Set();
            return true;
        }

        public void MarkDownloadStart(int token)
        {
            Job job = Find(token);
            if (job != null)
            {
                job.Entry.Downloading = true;
            }
        }

        /// <summary>The file has been sent: the export and its file are removed.</summary>
        public void MarkDownloadEnd(int token)
        {
            Job job;
            // The job is removed under the lock, so a second call finds nothing and returns. The
            // file is deleted outside the lock.
            lock (m_jobs)
            {
                if (!m_jobs.TryGetValue(token, out job))
                {
                    return;
                }
                m_jobs.Remove(token);
            }
            // Only callers still holding this status or entry see this state. GetStatus for the
            // token now returns None.
            job.Entry.Status.State = ExportState.CommitSuccessful;
            try
            {
                if (job.Entry.FilePath != null && File.Exists(job.Entry.FilePath))
                {
                    File.Delete(job.Entry.FilePath);
                }
            }
            catch (IOException)
            {
            }
        }

        void Run(Job job)
        {
            ExportStatus status = job.Entry.Status;
            try
            {
                // Nothing is read from the repository before the release.
                job.Released.WaitOne();
                if (job.Type == ExportType.Briefcase && !job.Cancel)
                {
                    SaveBriefcase(job);
                    // A briefcase reports all its entries as processed at once.
                    status.Processed = job.EntryIds.Length;
                    status.State = ExportState.Completed;
                    return;
                }
                List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
                LFDatabase database = job.Repository.DB;
                for (int i = 0; i < job.EntryIds.Length && !job.Cancel; i++)
                {
                    // Entry IDs are decimal strings. A bad one throws and the export ends as
                    // Failed.
                    ILFEntry entry = (ILFEntry)database.GetEntryByID(int.Parse(job.EntryIds[i]));
                    if (entry is ILFShortcut)
                    {
                        // A shortcut is exported as the entry it points to.
                        entry = (ILFEntry)((ILFShortcut)entry).EntryReferenced;
                    }
                    if (job.Type == ExportType.FolderContents)
                    {
                        foreach (LFDocument document in Documents(entry))
                        {
                            // The contents of a folder are always exported as electronic files,
                            // with all pages and version 0.
                            files.AddRange(Export(document, ExportType.Electronic, null, null, 0));
                        }
                    }
                    else if (entry is LFDocument)
                    {
                        // Pages, formats and versions may be shorter than the entries. The index
                        // is clamped to their last element: with one format and three entries, all
                        // three use Formats[0]. A negative version becomes 0. Entries that are not
                        // documents export nothing but still count as processed.
                        files.AddRange(Export((LFDocument)entry, job.Type, job.Pages == null ? null : job.Pages[Math.Min(i, job.Pages.Length - 1)],
                            job.Formats == null ? null : job.Formats[Math.Min(i, job.Formats.Length - 1)], job.Versions == null ? 0 : Math.Max(0, job.Versions[Math.Min(i, job.Versions.Length - 1)])));
                    }
                    status.Processed = i + 1;
                }
                // The files gathered so far are dropped and nothing is written.
                if (job.Cancel)
                {
                    status.State = ExportState.CancelSuccessful;
                    return;
                }
                if (files.Count == 0)
                {
                    // Exporting nothing, such as only folders, ends as Failed with this localized
                    // message.
                    throw new InvalidOperationException(StringTable.GetString("NO_IMAGES_TO_EXPORT_EXCEPTION"));
                }
                Save(job, files);
                status.State = ExportState.Completed;
            }
            catch (Exception e)
            {
                // Every failure, including a refused briefcase password, becomes the Failed state
                // with a standardized message.
                status.FailMsg = ErrorHandler.Standardize(e).Message;
                status.State = ExportState.Failed;
            }
        }

        /// <summary>
        /// Depth first: the entry itself, then each child. Entries that are neither LFDocument nor
        /// ILFFolder yield nothing.
        /// </summary>
        static IEnumerable<LFDocument> Documents(ILFEntry entry)
        {
            LFDocument document = entry as LFDocument;
            if (document != null)
            {
                yield return document;
            }
            ILFFolder folder = entry as ILFFolder;
            if (folder != null)
            {
                foreach (ILFEntry child in folder.GetChildren())
                {
                    foreach (LFDocument inner in Documents(child))
                    {
                        yield return inner;
                    }
                }
            }
        }

        static List<KeyValuePair<string, byte[]>> Export(LFDocument document, ExportType type, List<int> pages, string format, int version)
        {
            List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
            switch (type)
            {
                case ExportType.Text:
                case ExportType.TextZip:
                    // The text goes into a UTF-8 .txt file named after the document, with
                    // characters illegal in file names removed.
                    files.Add(new KeyValuePair<string, byte[]>(StringUtil.RemoveIllegalFileNameChar(document.Name) + ".txt",
                        Encoding.UTF8.GetBytes(DocumentExport.ExportText(document, pages, version))));
                    break;
                case ExportType.Electronic:
                case ExportType.ElectronicZip:
                case ExportType.OutlookEmail:
                    KeyValuePair<string, byte[]>? file = DocumentExport.ExportElectronicFile(document, version);
                    // Without an electronic file, only Electronic falls back to TIFF G4 images.
                    // ElectronicZip and OutlookEmail add nothing for that document.
                    if (file.HasValue)
                    {
                        files.Add(file.Value);
                    }
                    else if (type == ExportType.Electronic)
                    {
                        files.AddRange(DocumentExport.ExportImages(document, pages, WA_Document_Format.TIFFG4, version, null));
                    }
                    break;
                default:
                    int number;
                    // PDF exports are always PDF. Otherwise the format must parse as an integer
                    // that is a defined WA_Document_Format value, else TIFF G4 is used: "abc" and
                    // undefined numbers both give TIFF G4.
                    WA_Document_Format imageFormat = type == ExportType.PDF ? WA_Document_Format.PDF
                        : int.TryParse(format, out number) && Enum.IsDefined(typeof(WA_Document_Format), number) ? (WA_Document_Format)number : WA_Document_Format.TIFFG4;
                    files.AddRange(DocumentExport.ExportImages(document, pages, imageFormat, version, null));
                    break;
            }
            return files;
        }

        /// <summary>
        /// The entries (folders with what they hold) in one briefcase, named as the user chose, else
        /// after the entry (several: "Briefcase"). A password is not applied here, so a briefcase
        /// asked for with one is not made.
        /// </summary>
        static void SaveBriefcase(Job job)
        {
            // Refused before anything is written, so no temp file is left behind.
            if (job.Briefcase != null && job.Briefcase.ApplyPassword)
            {
                throw new NotSupportedException("Briefcases are not protected with a password here.");
            }
            LFDatabase database = job.Repository.DB;
            List<ILFEntry> entries = job.EntryIds.Select(id => (ILFEntry)database.GetEntryByID(int.Parse(id))).ToList();
            // The temp file has a random name with no extension. The download name and extension
            // are kept in the entry.
            string path = Path.Combine(Configuration.GetTempDirectoryPath(), "export_" + Guid.NewGuid().ToString("N"));
            using (FileStream stream = File.Create(path))
            {
                Briefcase.Write(stream, entries);
            }
            ExportEntry entry = job.Entry;
            entry.Name = job.Briefcase != null && !string.IsNullOrEmpty(job.Briefcase.DownloadName) ? job.Briefcase.DownloadName
                : entries.Count == 1 ? entries[0].Name : "Briefcase";
            entry.Extension = Briefcase.Extension;
            entry.MimeType = "application/octet-stream";
            entry.FilePath = path;
        }

        /// <summary>One file is kept as it is; several (or a zip export) go into a zip.</summary>
        static void Save(Job job, List<KeyValuePair<string, byte[]>> files)
        {
            ExportEntry entry = job.Entry;
            // The contents of a folder are zipped even when there is one file.
            bool zip = files.Count > 1 || job.Type == ExportType.ImageZip || job.Type == ExportType.TextZip || job.Type == ExportType.ElectronicZip
                || job.Type == ExportType.FolderContents;
            string path = Path.Combine(Configuration.GetTempDirectoryPath(), "export_" + Guid.NewGuid().ToString("N"));
            if (zip)
            {
                using (FileStream stream = File.Create(path))
                using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (KeyValuePair<string, byte[]> file in files)
                    {
                        string name = file.Key;
                        // Names are compared without regard to case. Repeats get a counter:
                        // "a.pdf", "A.pdf", "a.pdf" become "a.pdf", "A (2).pdf", "a (3).pdf".
                        for (int n = 2; !names.Add(name); n++)
                        {
                            name = Path.GetFileNameWithoutExtension(file.Key) + " (" + n + ")" + Path.GetExtension(file.Key);
                        }
                        using (Stream zipped = archive.CreateEntry(name).Open())
                        {
                            zipped.Write(file.Value, 0, file.Value.Length);
                        }
                    }
                }
                // A zip of one file takes that file's name. Several files are named "Export".
                entry.Name = files.Count == 1 ? Path.GetFileNameWithoutExtension(files[0].Key) : "Export";
                entry.Extension = ".zip";
                entry.MimeType = "application/zip";
            }
            else
            {
                File.WriteAllBytes(path, files[0].Value);
                entry.Name = Path.GetFileNameWithoutExtension(files[0].Key);
                entry.Extension = Path.GetExtension(files[0].Key);
                // The MIME type follows the extension of the file name.
                entry.MimeType = MimeMapping.GetMimeMapping(files[0].Key);
            }
            entry.FilePath = path;
        }
    }

    /// <summary>The file an export made.</summary>
    public class ExportEntry
    {
        public ExportEntry()
        {
            // The status object stays the same for the entry's whole life. GetStatus hands out
            // this object, and Run updates it.
            Status = new ExportStatus { State = ExportState.None };
            Watermarks = new Dictionary<int, string>();
        }

        public string Name { get; internal set; }
        public string Extension { get; internal set; }
        public string FilePath { get; internal set; }
        public string MimeType { get; internal set; }
        public ExportStatus Status { get; private set; }
        internal int AuditReasonId;
        internal string AuditComment;
        internal bool Downloading;
        internal Dictionary<int, string> Watermarks;
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    public enum ExportState
    {
        None,
        /// <summary>Waits for the browser to give the audit reason.</summary>
        WaitingForWebAccess,
        Exporting,
        Completed,
        Failed,
        Cancelling,
        Cancelled,
        CancelSuccessful,
        /// <summary>The file has been downloaded and removed.</summary>
        CommitSuccessful
    }

    public class ExportStatus
    {
        public ExportState State { get; set; }
        public string FailMsg { get; set; }
        /// <summary>Entries exported so far.</summary>
        public int Processed { get; set; }
    }
}
