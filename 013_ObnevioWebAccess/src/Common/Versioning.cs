using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common
{
    /// <summary>Versions of documents: their histories, what changed between two of them, and folders' automatic versioning.</summary>
    public class VersioningManager
    {
        public static readonly VersioningManager Instance = new VersioningManager();

        /// <summary>The versions of a document, newest first (none when it is not under version control).</summary>
        public static VersionInformation[] GetVersionHistories(LFDocument document)
        {
            LFVersionHistory history = document.VersionControlInfo.VersionHistory;
            if (history == null)
            {
                return new VersionInformation[0];
            }
            return history.Cast<LFDocumentVersion>().OrderByDescending(v => v.VersionNumber).Select(v => new VersionInformation(v, false)).ToArray();
        }

        /// <summary>Every label of every version, each once, sorted.</summary>
        public static List<string> GetAllLabels(LFVersionHistory history)
        {
            return history.Cast<LFDocumentVersion>().SelectMany(v => v.Labels.Cast<string>()).Distinct(StringComparer.CurrentCultureIgnoreCase)
                .OrderBy(l => l, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        /// <summary>What the version changed from the one before it, e.g. "One page added; One field changed (3)".</summary>
        public static string GetVersionChangesString(ILFDocumentVersion version)
        {
            return string.Join("; ", Changes(version.ChangeStats).Select(c => c.Item2 == 1 ? c.Item1 : string.Format(CultureInfo.CurrentCulture, "{0} ({1})", c.Item1, c.Item2)));
        }

        static IEnumerable<Tuple<string, int>> Changes(LFDocumentVersionDiffStats stats)
        {
            Tuple<string, int>[] all =
            {
                Tuple.Create("ONE_PAGE_ADDED", stats.PagesAdded), Tuple.Create("ONE_PAGE_DELETED", stats.PagesDeleted),
                Tuple.Create("ONE_PAGE_WITH_IMAGE_CHANGED", stats.PagesWithImageChanged), Tuple.Create("ONE_PAGE_WITH_TEXT_CHANGED", stats.PagesWithTextChanged),
                Tuple.Create("ONE_ANNOTATION_ADDED", stats.AnnotationsAdded), Tuple.Create("ONE_ANNOTATION_DELETED", stats.AnnotationsDeleted),
                Tuple.Create("ONE_ANNOTATION_CHANGED", stats.AnnotationsChanged), Tuple.Create("ONE_FIELD_ADDED", stats.FieldsAdded),
                Tuple.Create("ONE_FIELD_DELETED", stats.FieldsDeleted), Tuple.Create("ONE_FIELD_CHANGED", stats.FieldsChanged),
                Tuple.Create("ACTION_TEMPLATECHANGED", stats.TemplateChanged ? 1 : 0), Tuple.Create("ACTION_EDOCCHANGED", stats.EdocChanged ? 1 : 0)
            };
            return all.Where(c => c.Item2 > 0).Select(c => Tuple.Create(StringTable.GetString(c.Item1), c.Item2));
        }

        /// <summary>
        /// What changed from version <paramref name="from"/> to <paramref name="to"/>: one record per
        /// version after the first, holding the pages whose text or image changed, the annotations,
        /// the fields and template, and the electronic file.
        /// </summary>
        public VersionDiffReport GetVersionDiffReport(LFDocument document, int from, int to)
        {
            LFVersionHistory history = document.VersionControlInfo.VersionHistory;
            VersionDiffReport report = new VersionDiffReport();
            if (history == null)
            {
                return report;
            }
            List<LFDocumentVersion> versions = history.Cast<LFDocumentVersion>().Where(v => v.VersionNumber >= Math.Min(from, to) && v.VersionNumber <= Math.Max(from, to))
                .OrderBy(v => v.VersionNumber).ToList();
            for (int i = 1; i < versions.Count; i++)
            {
                VersionDiffReportRecord record = new VersionDiffReportRecord(Version_Diff_Type.DIFF_TYPE_VERSION, 0,
                    string.Format(CultureInfo.CurrentCulture, "{0} {1}", StringTable.GetString("VERSION"), versions[i].VersionNumber));
                Compare(versions[i - 1], versions[i], record.ReportRecordChildren);
                report.VersionDiffReportRecords.Add(record);
            }
            return report;
        }

        static void Compare(LFDocumentVersion before, LFDocumentVersion after, List<VersionDiffReportRecord> records)
        {
            List<LFPage> old = Lfso.Items(before.Pages), now = Lfso.Items(after.Pages);
            for (int i = 0; i < Math.Max(old.Count, now.Count); i++)
            {
                LFPage a = i < old.Count ? old[i] : null, b = i < now.Count ? now[i] : null;
                if (a == null || b == null || a.ImageSize != b.ImageSize)
                {
                    records.Add(new VersionDiffReportRecord(Version_Diff_Type.DIFF_TYPE_RECTANGLE_NO_TEXT, i + 1,
                        StringTable.GetString(a == null ? "ONE_PAGE_ADDED" : b == null ? "ONE_PAGE_DELETED" : "ONE_PAGE_WITH_IMAGE_CHANGED")));
                }
                if (a != null && b != null && a.Text.Text != b.Text.Text)
                {
                    records.Add(new VersionDiffReportRecord(Version_Diff_Type.DIFF_TYPE_TEXT, i + 1, StringTable.GetString("ONE_PAGE_WITH_TEXT_CHANGED")));
                }
            }
            LFDocumentVersionDiffStats stats = after.ChangeStats;
            foreach (string key in new[] { "ONE_ANNOTATION_ADDED", "ONE_ANNOTATION_DELETED", "ONE_ANNOTATION_CHANGED" })
            {
                int count = key.EndsWith("ADDED") ? stats.AnnotationsAdded : key.EndsWith("DELETED") ? stats.AnnotationsDeleted : stats.AnnotationsChanged;
                if (count > 0)
                {
                    records.Add(new VersionDiffReportRecord(Version_Diff_Type.DIFF_TYPE_REDACTION, 0, Counted(key, count)));
                }
            }
            if (stats.TemplateChanged || stats.FieldsAdded + stats.FieldsDeleted + stats.FieldsChanged > 0)
            {
                VersionDiffReportRecord metadata = new VersionDiffReportRecord(Version_Diff_Type.DIFF_TYPE_TEMPLATE, 0, StringTable.GetString(stats.TemplateChanged ? "ACTION_TEMPLATECHANGED" : "FIELDS_AND_TEMPLATES"));
                foreach (Tuple<string, int> fields in new[] { Tuple.Create("ONE_FIELD_ADDED", stats.FieldsAdded), Tuple.Create("ONE_FIELD_DELETED", stats.FieldsDeleted), Tuple.Create("ONE_FIELD_CHANGED", stats.FieldsChanged) }.Where(f => f.Item2 > 0))
                {
                    metadata.ReportRecordChildren.Add(new VersionDiffReportRecord(Version_Diff_Type.DIFF_TYPE_TEMPLATE, 0, Counted(fields.Item1, fields.Item2)));
                }
                records.Add(metadata);
            }
            if (stats.EdocChanged)
            {
                records.Add(new VersionDiffReportRecord(Version_Diff_Type.DIFF_TYPE_FILE, 0, StringTable.GetString("ACTION_EDOCCHANGED")));
            }
        }

        static string Counted(string key, int count)
        {
            return count == 1 ? StringTable.GetString(key) : string.Format(CultureInfo.CurrentCulture, "{0} ({1})", StringTable.GetString(key), count);
        }

        /// <summary>
        /// Sets whether documents made in the folder (and, with <paramref name="applyToSubfolders"/>,
        /// in its subfolders) are put under version control. Returns the subfolders left as they were
        /// for want of the right to change their metadata.
        /// </summary>
        public static int[] ApplyAutoVersionSetting(ILFFolder folder, bool autoVersion, bool applyToSubfolders)
        {
            List<int> refused = new List<int>();
            folder.AutoVersionChildren = autoVersion;
            folder.Update();
            if (applyToSubfolders)
            {
                ApplyToSubfolders(folder, autoVersion, refused);
            }
            return refused.ToArray();
        }

        static void ApplyToSubfolders(ILFFolder folder, bool autoVersion, List<int> refused)
        {
            foreach (ILFFolder child in folder.GetChildren().OfType<ILFFolder>())
            {
                if (!child.EffectiveRights.HasRight(Access_Right.WriteMetadata))
                {
                    refused.Add(child.ID);
                    continue;
                }
                child.AutoVersionChildren = autoVersion;
                child.Update();
                ApplyToSubfolders(child, autoVersion, refused);
            }
        }
    }

    /// <summary>Reads the metadata of a linked-group version.</summary>
    public static class LinkedGroupsWrapper
    {
        /// <summary>The version group of the document and its place in it.</summary>
        public static EntryLinkedGroupInfo GetEntryVersionInfo(LFDocument document, LFVersionData data)
        {
            LFVersionGroup group = data.VersionGroup;
            return new EntryLinkedGroupInfo
            {
                groupId = group == null ? 0 : group.ID,
                version = data.Version,
                notes = data.VersionNotes,
                members = group == null ? new int[0] : group.Cast<ILFEntry>().Select(e => e.ID).ToArray(),
                latestVersion = group == null ? 0 : group.LatestVersionNumber
            };
        }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>A document in a linked group (version group): the group, the document's version in it and its notes.</summary>
    public class EntryLinkedGroupInfo
    {
        public int groupId;
        public int version;
        public string notes;
        public int[] members;
        public int latestVersion;
    }

    /// <summary>A version of a document as the history lists it.</summary>
    public class VersionInformation
    {
        /// <param name="details">Also say what the version changed and how many pages it has.</param>
        public VersionInformation(LFDocumentVersion version, bool details)
        {
            VersionNumber = version.VersionNumber;
            Comment = version.Comment;
            Labels = version.Labels.Cast<string>().ToArray();
            CreateDate = DateTimeUtil.GetString(version.CreateDate);
            CreatorName = version.CreatorName;
            IsDeleted = version.IsDeleted;
            if (details)
            {
                Changes = VersioningManager.GetVersionChangesString(version);
                PageCount = version.Pages.Count;
            }
        }

        public int VersionNumber { get; set; }
        public string Comment { get; set; }
        public string[] Labels { get; set; }
        public string CreateDate { get; set; }
        public string CreatorName { get; set; }
        public bool IsDeleted { get; set; }
        public string Changes { get; set; }
        public int PageCount { get; set; }
    }

    public class VersionDiffReport
    {
        public VersionDiffReport()
        {
            VersionDiffReportRecords = new List<VersionDiffReportRecord>();
        }

        public List<VersionDiffReportRecord> VersionDiffReportRecords { get; private set; }
    }

    /// <summary>One change: its kind, its page (0 for the whole document), its description, and the changes it groups.</summary>
    public class VersionDiffReportRecord
    {
        public VersionDiffReportRecord(Version_Diff_Type type, int page, string detail)
        {
            diffType = type;
            pageIndex = page;
            actionDetail = detail;
            ReportRecordChildren = new List<VersionDiffReportRecord>();
        }

        public Version_Diff_Type diffType { get; set; }
        public int pageIndex { get; set; }
        public string actionDetail { get; set; }
        public List<VersionDiffReportRecord> ReportRecordChildren { get; private set; }
    }

    /// <summary>
    /// Sets the labels and comment of a version. A label another version holds is refused unless
    /// overwriting is asked for (then it moves to this version); what failed is told by
    /// <see cref="LabelErr"/>, <see cref="LabelErrMsg"/>, <see cref="DupLabel"/> and <see cref="CommentErrMsg"/>.
    /// </summary>
    public class VersionDetailsUpdater
    {
        readonly LFDocumentVersion m_version;
        readonly string[] m_originalLabels;
        readonly string m_originalComment;

        public VersionDetailsUpdater(LFDocumentVersion version)
        {
            m_version = version;
            m_originalLabels = version.Labels.Cast<string>().ToArray();
            m_originalComment = version.Comment;
        }

        /// <summary>The repository error of the last label refused (e.g. 9164, a label in use), else 0.</summary>
        public int LabelErr { get; private set; }
        public string LabelErrMsg { get; private set; }
        public bool DupLabel { get; private set; }
        public string CommentErrMsg { get; private set; }

        /// <summary>Whether a version of the history other than the newest holds one of the labels.</summary>
        public static bool LabelExistsInAnotherVersion(string[] labels, LFVersionHistory history)
        {
            if (labels == null || history == null)
            {
                return false;
            }
            return history.Cast<LFDocumentVersion>().Any(v => v.Labels.Cast<string>().Any(l => labels.Contains(l, StringComparer.CurrentCultureIgnoreCase)));
        }

        /// <summary>Replaces the labels and, when <paramref name="comment"/> is not null, the comment.</summary>
        public bool Update(string[] labels, string comment, bool overwriteLabels)
        {
            return Update(labels, comment, overwriteLabels, false);
        }

        /// <param name="keepPageLock">The document is being changed in place (its pages stay locked by the caller).</param>
        public bool Update(string[] labels, string comment, bool overwriteLabels, bool keepPageLock)
        {
            if (comment != null && !SetComment(comment))
            {
                return false;
            }
            labels = labels ?? new string[0];
            foreach (string label in m_version.Labels.Cast<string>().Where(l => !labels.Contains(l, StringComparer.CurrentCultureIgnoreCase)).ToList())
            {
                m_version.RemoveLabel(label);
            }
            return AppendLabels(labels, overwriteLabels);
        }

        /// <summary>Adds the labels, keeping those the version has.</summary>
        public bool AppendLabels(string[] labels, bool overwriteLabels)
        {
            foreach (string label in (labels ?? new string[0]).Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                try
                {
                    m_version.AddLabel(label, overwriteLabels);
                }
                catch (COMException e)
                {
                    LabelErr = ErrorHandler.ConvertToLfError(e.ErrorCode);
                    DupLabel = LabelErr == LFError.ERR_DUPLICATE_VERSION_LABEL;
                    LabelErrMsg = ErrorHandler.Standardize(e).Message;
                    return false;
                }
            }
            m_version.Update();
            return true;
        }

        bool SetComment(string comment)
        {
            try
            {
                m_version.Comment = comment;
                return true;
            }
            catch (COMException e)
            {
                CommentErrMsg = ErrorHandler.Standardize(e).Message;
                return false;
            }
        }

        /// <summary>Puts back the labels and comment the version had.</summary>
        public void RestoreOriginalDetails()
        {
            m_version.ClearLabels();
            foreach (string label in m_originalLabels)
            {
                m_version.AddLabel(label, true);
            }
            m_version.Comment = m_originalComment;
            m_version.Update();
        }
    }

    /// <summary>Sets automatic versioning on folders (and their subfolders) in the background.</summary>
    public class SetAutoVersionChildrenOperation : AsynchronousBaseClass
    {
        readonly LFDatabase m_database;
        readonly int[] m_folderIds;
        readonly bool m_autoVersion, m_applyToSubfolders;

        public SetAutoVersionChildrenOperation(LFDatabase database, int[] folderIds, bool autoVersion, bool applyToSubfolders)
        {
            m_database = database;
            m_folderIds = folderIds ?? new int[0];
            m_autoVersion = autoVersion;
            m_applyToSubfolders = applyToSubfolders;
            Result.Total = m_folderIds.Length;
            Start(WebAccessSession.GetSessionObject());
        }

        protected override void Run()
        {
            List<int> refused = new List<int>();
            foreach (int id in m_folderIds)
            {
                if (CancelRequested)
                {
                    return;
                }
                refused.AddRange(VersioningManager.ApplyAutoVersionSetting((ILFFolder)m_database.GetEntryByID(id), m_autoVersion, m_applyToSubfolders));
                Result.Processed++;
            }
            if (refused.Count > 0)
            {
                Result.Message = StringTable.GetString("ERROR_NO_METADATA_RIGHTS_FOR_SUBFOLDERS");
            }
        }
    }

    /// <summary>
    /// Checks in a new version of each versioned document in folders, one document at a time: the
    /// client asks for the comment and labels of <see cref="NextDocumentId"/>, then hands them to
    /// <see cref="SetCommentAndLabels"/> (with "apply to all", the rest get the same at once).
    /// </summary>
    public class VersionAllWithCommentOperation : AsynchronousBaseClass
    {
        readonly LFDatabase m_database;
        readonly Queue<int> m_documents;

        public VersionAllWithCommentOperation(LFDatabase database, int[] folderIds, bool recursive)
        {
            m_database = database;
            m_documents = new Queue<int>((folderIds ?? new int[0]).SelectMany(id => Documents((ILFFolder)database.GetEntryByID(id), recursive)));
            Result.Total = m_documents.Count;
            LastDocumentStatus = string.Empty;
            Register(WebAccessSession.GetSessionObject());
        }

        static IEnumerable<int> Documents(ILFFolder folder, bool recursive)
        {
            foreach (ILFEntry entry in folder.GetChildren())
            {
                LFDocument document = entry as LFDocument;
                if (document != null && document.VersionControlInfo.IsVersionControlled)
                {
                    yield return document.ID;
                }
                else if (recursive && entry is ILFFolder)
                {
                    foreach (int id in Documents((ILFFolder)entry, true))
                    {
                        yield return id;
                    }
                }
            }
        }

        protected override void Run() { }

        /// <summary>The document to be versioned next; 0 when none is left.</summary>
        public int NextDocumentId { get { return m_documents.Count == 0 ? 0 : m_documents.Peek(); } }
        public bool HasMoreDocuments { get { return m_documents.Count > 0; } }
        /// <summary>How the last document went (empty when it was versioned).</summary>
        public string LastDocumentStatus { get; private set; }

        public void SetCommentAndLabels(string comment, string[] labels, bool applyToAll)
        {
            do
            {
                VersionNext(comment, labels);
            }
            while (applyToAll && HasMoreDocuments && !CancelRequested);
            if (!HasMoreDocuments)
            {
                Result.State = AsynchronousBaseClass_State.AsynchronousBaseClass_State_Completed;
            }
        }

        void VersionNext(string comment, string[] labels)
        {
            int id = m_documents.Dequeue();
            try
            {
                LFDocument document = (LFDocument)m_database.GetEntryByID(id);
                LFVersionControlInfo info = document.VersionControlInfo;
                if (!info.IsCheckedOut)
                {
                    info.CheckOut();
                }
                info.CheckIn(0);
                LFVersionHistory history = info.VersionHistory;
                VersionDetailsUpdater updater = new VersionDetailsUpdater(history[history.Count]);
                LastDocumentStatus = updater.Update(labels, comment ?? string.Empty, true) ? string.Empty : document.Name + ": " + (updater.LabelErrMsg ?? updater.CommentErrMsg);
            }
            catch (Exception e)
            {
                LastDocumentStatus = ErrorHandler.Standardize(e).Message;
            }
            Result.Processed++;
        }
    }
}
