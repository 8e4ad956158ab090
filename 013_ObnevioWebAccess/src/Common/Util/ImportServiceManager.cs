using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using DocumentProcessor91;
using LFSO91Lib;
using Obnevio.WebAccess.Common.OutlookStorage;
using Obnevio.WebAccess.Resources;
using PdfImporter91;

namespace Obnevio.WebAccess.Common
{
    /// <summary>How an import (or page generation) is going.</summary>
    public class ImportProgress
    {
        public Util.Import_State importState;
        public string errMessage;
        /// <summary>The document made or changed, once there is one.</summary>
        public int entryId;
        public string entryName;
    }

    /// <summary>
    /// Makes the pages (or only the text) of documents from their PDF electronic file, in the
    /// background. A PDF that asks for a password waits for <see cref="Restart"/>.
    /// </summary>
    public class PdfImporterManager
    {
        public static readonly PdfImporterManager Instance = new PdfImporterManager();
        static int s_lastId;
        readonly Dictionary<int, Run> m_runs = new Dictionary<int, Run>();

        class Run
        {
            public LFDatabase Database;
            public int DocumentId;
            public bool TextOnly;
            public Util.PdfImportProgress Progress = new Util.PdfImportProgress();
        }

        /// <summary>Where the PDFs are written while they are read.</summary>
        public string TempPath { get; set; }

        public int StartGeneratePagePdf(string repositoryName, int documentId, string password, System.Web.SessionState.HttpSessionState session)
        {
            return Start(repositoryName, documentId, password, session, false);
        }

        public int StartGenerateTextPdf(string repositoryName, int documentId, string password, System.Web.SessionState.HttpSessionState session)
        {
            return Start(repositoryName, documentId, password, session, true);
        }

        int Start(string repositoryName, int documentId, string password, System.Web.SessionState.HttpSessionState session, bool textOnly)
        {
            Run run = new Run { Database = ConnectionManager.GetConnectionManager(session).GetRepositoryByName(repositoryName), DocumentId = documentId, TextOnly = textOnly };
            int id = Interlocked.Increment(ref s_lastId);
            lock (m_runs)
            {
                m_runs[id] = run;
            }
            Go(run, password);
            return id;
        }

        void Go(Run run, string password)
        {
            run.Progress.state = Util.Import_State.RUNNING;
            ThreadPool.QueueUserWorkItem(state =>
            {
                string file = Path.Combine(TempPath ?? Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
                try
                {
                    LFDocument document = (LFDocument)run.Database.GetEntryByID(run.DocumentId);
                    if (run.TextOnly)
                    {
                        new TextExtractorClass().ExtractText(document, 1, Import_Page_Action.IPA_Overwrite);
                    }
                    else
                    {
                        File.WriteAllBytes(file, Util.ImportTask.Read(document.ElectFile.ReadStream));
                        PdfImportOptions options = new PdfImportOptions();
                        options.SetImportPDFPages(true);
                        options.SetUserPassword(password);
                        new PdfImporter(options).ImportPDFFile(file, document);
                    }
                    run.Progress.pageCount = document.PageCount;
                    run.Progress.state = Util.Import_State.SUCCEEDED;
                }
                catch (Exception e)
                {
                    run.Progress.errMessage = Util.ErrorHandler.Standardize(e).Message;
                    run.Progress.state = Util.Import_State.FAILED;
                }
                finally
                {
                    File.Delete(file);
                }
            });
        }

        Run Find(int id)
        {
            lock (m_runs)
            {
                Run run;
                if (!m_runs.TryGetValue(id, out run))
                {
                    throw new ArgumentException("The page generation has ended or is not known.", "id");
                }
                return run;
            }
        }

        /// <summary>Runs the generation again, with the PDF's password.</summary>
        public int Restart(int id, string password)
        {
            Go(Find(id), password);
            return id;
        }

        public Util.PdfImportProgress GetProgress(int id)
        {
            return Find(id).Progress;
        }

        /// <summary>Forgets the generation (pages already made stay).</summary>
        public void Cancel(int id)
        {
            lock (m_runs)
            {
                m_runs.Remove(id);
            }
        }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    public enum Import_State
    {
        RUNNING,
        SUCCEEDED,
        FAILED,
        CANCELLED
    }

    public class PdfImportProgress
    {
        public Import_State state;
        public int pageCount;
        public string errMessage;
    }

    /// <summary>The templates the documents of a briefcase are to be matched to (or all ignored).</summary>
    public class BriefcaseTemplateConfigureInfoList
    {
        public bool ignoreAll;
        /// <summary>The briefcase's templates the repository has not.</summary>
        public string[] templates;
    }

    /// <summary>A file uploaded (by its handle) to import as a new document, or as a new version of one.</summary>
    public class ImportParameters
    {
        public string RepositoryName;
        /// <summary>The upload manager's handle of the file.</summary>
        public string Handle;
        /// <summary>The document's name (empty: the file's name) and the path or ID of its folder.</summary>
        public string DestName;
        public string DestFolder;
        public int VolumeID;
        public bool AutoRename;
        public MetadataChanges Metadata;
        /// <summary>Put the text of the electronic file on the document's pages.</summary>
        public bool GenerateText;
        public int CheckInSourceID;
        public Dictionary<string, object> MsgOptions;
        /// <summary>For a PDF: "importPages" (make pages of it), "keepPdf" (keep it as the electronic file), "password".</summary>
        public Dictionary<string, object> PdfOptions;
        /// <summary>When set, the file becomes a new version of this document, with the comment and labels.</summary>
        public int NewVersionEntryId;
        public string VersionComment;
        public string[] VersionLabel;
    }

    /// <summary>An import run in the background, followed through <see cref="ImportServiceManager"/> by its token.</summary>
    public class ImportTask
    {
        readonly ImportParameters m_parameters;

        public ImportTask(ImportParameters parameters)
        {
            m_parameters = parameters;
        }

        /// <summary>Starts the import and returns its token.</summary>
        public string Start()
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase database = m_parameters.NewVersionEntryId > 0 && string.IsNullOrEmpty(m_parameters.RepositoryName)
                ? session.ConnectionManager.GetLoggedInRepository()
                : session.ConnectionManager.GetRepositoryByName(m_parameters.RepositoryName);
            return ImportServiceManager.Instance.Run(db => Import(db, session), database);
        }

        LFDocument Import(LFDatabase database, WebAccessSession session)
        {
            string file = UploadManager.Instance.getFilePath(m_parameters.Handle);
            if (file == null)
            {
                throw new FileNotFoundException("The uploaded file is no longer available; upload it again.");
            }
            if (m_parameters.NewVersionEntryId > 0)
            {
                return NewVersion((LFDocument)database.GetEntryByID(m_parameters.NewVersionEntryId), file);
            }
            LFFolder folder = EntryHelper.GetLFFolderEntry(database, m_parameters.DestFolder);
            string name = string.IsNullOrEmpty(m_parameters.DestName) ? Path.GetFileNameWithoutExtension(UploadManager.Instance.getFileName(m_parameters.Handle) ?? file) : m_parameters.DestName;
            LFDocument document = new LFDocumentClass();
            document.Create(name, folder, m_parameters.VolumeID > 0 ? database.GetVolumeByID(m_parameters.VolumeID) : null, m_parameters.AutoRename);
            Fill(document, file, m_parameters.PdfOptions, m_parameters.GenerateText);
            new MetadataWrapper(new ILFHasTemplate[] { document }).UpdateMetadata(m_parameters.Metadata, null);
            return document;
        }

        LFDocument NewVersion(LFDocument document, string file)
        {
            LFVersionControlInfo control = document.VersionControlInfo;
            if (!control.IsVersionControlled)
            {
                control.PutUnderVersionControl();
            }
            if (!control.IsCheckedOut)
            {
                control.CheckOut();
            }
            Fill(document, file, m_parameters.PdfOptions, m_parameters.GenerateText);
            control.CheckIn(0);
            LFVersionHistory history = control.VersionHistory;
            new VersionDetailsUpdater(history[history.Count]).Update(m_parameters.VersionLabel, m_parameters.VersionComment ?? string.Empty, true);
            return document;
        }

        /// <summary>
        /// Puts the file in the document: an image file becomes pages, a PDF pages and/or the
        /// electronic file (as its options say), anything else the electronic file.
        /// </summary>
        internal static void Fill(LFDocument document, string file, Dictionary<string, object> pdfOptions, bool generateText)
        {
            DocumentImporter importer = new DocumentImporterClass { Document = document, PageIndex = document.PageCount + 1 };
            bool isPdf = string.Equals(Path.GetExtension(file), ".pdf", StringComparison.OrdinalIgnoreCase);
            if (!isPdf && importer.IsAnImageFile(file))
            {
                importer.ImportImagesFromFile(file);
                return;
            }
            if (isPdf && Option(pdfOptions, "importPages", false))
            {
                PdfImportOptions options = new PdfImportOptions();
                options.SetImportPDFPages(true);
                options.SetImportPDFEdoc(Option(pdfOptions, "keepPdf", true));
                options.SetUserPassword(pdfOptions.ContainsKey("password") ? Convert.ToString(pdfOptions["password"], CultureInfo.InvariantCulture) : null);
                new PdfImporter(options).ImportPDFFile(file, document);
                return;
            }
            importer.ImportElectronicFile(file);
            if (generateText && (isPdf || string.Equals(Path.GetExtension(file), ".txt", StringComparison.OrdinalIgnoreCase)))
            {
                new TextExtractorClass().ExtractText(document, 1, Import_Page_Action.IPA_Overwrite);
            }
        }

        static bool Option(Dictionary<string, object> options, string name, bool defaultValue)
        {
            object value;
            return options != null && options.TryGetValue(name, out value) && value != null ? Convert.ToBoolean(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        internal static byte[] Read(LFElectFileReadStream stream)
        {
            stream.Open();
            try
            {
                return stream.ReadData((int)stream.DataLength);
            }
            finally
            {
                stream.Close();
            }
        }
    }

    /// <summary>The imports of the site, by token: their progress, cancelling them, and the names and metadata they start with.</summary>
    public class ImportServiceManager
    {
        public static readonly ImportServiceManager Instance = new ImportServiceManager();
        readonly Dictionary<string, ImportProgress> m_imports = new Dictionary<string, ImportProgress>();
        readonly Dictionary<string, TemplateMatch> m_templateMatches = new Dictionary<string, TemplateMatch>();

        /// <summary>A briefcase import waiting for its templates to be matched.</summary>
        class TemplateMatch
        {
            public BriefcaseTemplateConfigureInfoList Request;
            public bool Cancelled;
            public readonly ManualResetEvent Answered = new ManualResetEvent(false);
        }

        /// <summary>Runs an import on a thread of the pool; the progress is kept under the token returned.</summary>
        internal string Run(Func<LFDatabase, ILFEntry> import, LFDatabase database)
        {
            return Run((db, token) => import(db), database);
        }

        string Run(Func<LFDatabase, string, ILFEntry> import, LFDatabase database)
        {
            string token = Guid.NewGuid().ToString("N");
            ImportProgress progress = new ImportProgress { importState = Import_State.RUNNING };
            lock (m_imports)
            {
                m_imports[token] = progress;
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    ILFEntry document = import(database, token);
                    progress.entryId = document.ID;
                    progress.entryName = document.Name;
                    if (document.IsLocked)
                    {
                        document.UnlockObject();
                    }
                    lock (progress)
                    {
                        if (progress.importState == Import_State.RUNNING)
                        {
                            progress.importState = Import_State.SUCCEEDED;
                        }
                    }
                }
                catch (Exception e)
                {
                    lock (progress)
                    {
                        if (progress.importState != Import_State.CANCELLED)
                        {
                            progress.errMessage = ErrorHandler.Standardize(e).Message;
                            progress.importState = Import_State.FAILED;
                        }
                    }
                }
            });
            return token;
        }

        /// <summary>The progress of the import; null for a token not known (a finished import is forgotten once read).</summary>
        public ImportProgress GetCompletionStatus(string token)
        {
            lock (m_imports)
            {
                ImportProgress progress;
                if (string.IsNullOrEmpty(token) || !m_imports.TryGetValue(token, out progress))
                {
                    return null;
                }
                if (progress.importState != Import_State.RUNNING)
                {
                    m_imports.Remove(token);
                }
                return progress;
            }
        }

        /// <summary>The process the import runs in (this one).</summary>
        public int GetProcessID(string token)
        {
            return Process.GetCurrentProcess().Id;
        }

        /// <summary>Marks the import cancelled; a document it already made stays.</summary>
        public void CancelImport(string token)
        {
            ImportProgress progress;
            lock (m_imports)
            {
                m_imports.TryGetValue(token ?? string.Empty, out progress);
            }
            if (progress != null)
            {
                lock (progress)
                {
                    progress.importState = Import_State.CANCELLED;
                }
            }
            // a briefcase import waiting for its templates ends
            TemplateMatch match;
            lock (m_templateMatches)
            {
                if (token == null || !m_templateMatches.TryGetValue(token, out match))
                {
                    return;
                }
                m_templateMatches.Remove(token);
            }
            match.Cancelled = true;
            match.Answered.Set();
        }

        /// <summary>Imports an uploaded file into the folder, named as given or as the user's automatic naming says.</summary>
        public string StartImportEntryAuto(string repositoryName, string fileToken, int folderId, string entryName, bool isMsgAttachment, SessionCountObj session,
            MetadataChanges metadata)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session.Session);
            LFDatabase database = webAccessSession.ConnectionManager.GetRepositoryByName(repositoryName);
            if (string.IsNullOrEmpty(entryName))
            {
                string file = UploadManager.Instance.getFileName(fileToken) ?? string.Empty;
                UserSettings.UserSettings settings = webAccessSession.ConnectionManager.GetUserSettings(database);
                string documentType = FileImportType.getDocumentType(file, settings["[OPTIONS]ImportConversionList"]);
                // an electronic file keeps its extension in the name (unless the user chose otherwise)
                string displayName = documentType == "Electronic" && !string.Equals(settings["[OPTIONS]RetainFileExtensions"], "No")
                    ? file : Path.GetFileNameWithoutExtension(file);
                entryName = getImportFileNameSuggestion(database, settings, displayName, documentType,
                    isMsgAttachment || file.EndsWith(".msg", StringComparison.OrdinalIgnoreCase));
            }
            ImportParameters parameters = new ImportParameters
            {
                RepositoryName = repositoryName, Handle = fileToken, DestName = entryName, DestFolder = folderId.ToString(CultureInfo.InvariantCulture),
                AutoRename = true, Metadata = metadata
            };
            return new ImportTask(parameters).Start();
        }

        /// <summary>Replaces the content of a document with an uploaded file.</summary>
        public string StartImportOverwriteExisting(LFDocument document, string fileToken)
        {
            if (document == null)
            {
                throw new ArgumentException("The entry is not a document.", "document");
            }
            return Run(db =>
            {
                string file = UploadManager.Instance.getFilePath(fileToken);
                if (file == null)
                {
                    throw new FileNotFoundException("The uploaded file is no longer available; upload it again.");
                }
                ImportTask.Fill(document, file, null, false);
                return document;
            }, document.Database);
        }

        /// <summary>
        /// Imports a briefcase (.lfb) into the folder (on the volume; not above 0: the folder's).
        /// When it holds templates the repository has not, the import waits for
        /// <see cref="ResumeBriefcaseImport"/> and then leaves them out.
        /// </summary>
        public string StartImportBriefcase(string repositoryName, string fileToken, string folderPath, int volumeId, bool autoRename, Folder_Conflict_Action action)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase database = session.ConnectionManager.GetRepositoryByName(repositoryName);
            return Run((db, token) =>
            {
                string file = UploadManager.Instance.getFilePath(fileToken);
                if (file == null)
                {
                    throw new FileNotFoundException("The uploaded file is no longer available; upload it again.");
                }
                Briefcase briefcase = Briefcase.Open(file);
                string[] missing = briefcase.MissingTemplates(db);
                if (missing.Length > 0)
                {
                    TemplateMatch match = new TemplateMatch { Request = new BriefcaseTemplateConfigureInfoList { templates = missing } };
                    lock (m_templateMatches)
                    {
                        m_templateMatches[token] = match;
                    }
                    match.Answered.WaitOne();
                    if (match.Cancelled)
                    {
                        throw new OperationCanceledException();
                    }
                }
                LFFolder folder = (LFFolder)db.GetEntryByPath(folderPath);
                return briefcase.Import(db, folder, volumeId > 0 ? db.GetVolumeByID(volumeId) : null, autoRename, action);
            }, database);
        }

        /// <summary>The templates a briefcase import waits to have matched; null when it waits for none.</summary>
        public BriefcaseTemplateConfigureInfoList TemplateMatchRequested(string token)
        {
            lock (m_templateMatches)
            {
                TemplateMatch match;
                return token != null && m_templateMatches.TryGetValue(token, out match) ? match.Request : null;
            }
        }

        /// <summary>
        /// Goes on with a briefcase import after its templates were matched; false when none waits.
        /// The templates are not mapped to others here: the import leaves them out.
        /// </summary>
        public bool ResumeBriefcaseImport(string token, BriefcaseTemplateConfigureInfoList configureList)
        {
            TemplateMatch match;
            lock (m_templateMatches)
            {
                if (token == null || !m_templateMatches.TryGetValue(token, out match))
                {
                    return false;
                }
                m_templateMatches.Remove(token);
            }
            match.Answered.Set();
            return true;
        }

        public void ResumeBriefcaseImportWithPassword(string token, string password)
        {
            throw new ArgumentException("No briefcase import waits for a password.", "token");
        }

        public void ResumePdfImport(string token, string password)
        {
            throw new ArgumentException("No PDF import waits for a password.", "token");
        }

        /// <summary>
        /// The name an imported file gets: the user's automatic name ("[SETTINGS]AutonameDefDocName",
        /// when "[SETTINGS]AutonameImports" — or for e-mails "[SETTINGS]AutonameEmails" — is "Yes"),
        /// with the file's extension for an electronic document; else the name the caller shows
        /// for the file (which keeps the extension only where the file's type keeps it).
        /// </summary>
        public string getImportFileNameSuggestion(LFDatabase database, UserSettings.UserSettings settings, string fileName, string documentType, bool isOutlookMsg)
        {
            string pattern = settings["[SETTINGS]AutonameDefDocName"];
            if (string.Equals(settings[isOutlookMsg ? "[SETTINGS]AutonameEmails" : "[SETTINGS]AutonameImports"], "Yes") && !string.IsNullOrEmpty(pattern))
            {
                TokenReplacer tokens = new TokenReplacer(database);
                string name = tokens.ReplaceTokens(pattern);
                tokens.UpdateCount();
                if (documentType == "Electronic" && !string.Equals(settings["[OPTIONS]RetainFileExtensions"], "No"))
                {
                    name += Path.GetExtension(fileName ?? string.Empty);
                }
                return name;
            }
            return Path.GetFileName(fileName ?? string.Empty);
        }

        /// <summary>
        /// The metadata an e-mail (.msg) is imported with: the template "[SETTINGS]MsgImp_Template",
        /// each field set from the part of the message "[SETTINGS]MsgImp_Field_&lt;field&gt;" names
        /// (1 from, 2 sender address, 3 to, 4 cc, 5 bcc, 6 received by, 7 subject, 8 sent, 9 received,
        /// 10 priority). Null when no template is set.
        /// </summary>
        public MetadataChanges GetEmailMetadataChangeObj(string filePath, string repositoryName, UserSettings.UserSettings settings)
        {
            string templateName = settings["[SETTINGS]MsgImp_Template"];
            if (string.IsNullOrEmpty(templateName))
            {
                return null;
            }
            LFDatabase database = WebAccessSession.GetSessionObject().ConnectionManager.GetRepositoryByName(repositoryName);
            LFTemplate template = database.GetTemplateByName(templateName);
            List<FieldChangeInfo> fields = new List<FieldChangeInfo>();
            using (Message message = new Message(filePath))
            {
                foreach (LFTemplateField field in template.Cast<LFTemplateField>())
                {
                    int part;
                    int.TryParse(settings[string.Format(CultureInfo.InvariantCulture, "[SETTINGS]MsgImp_Field_{0}", field.Name)], out part);
                    string value = MessagePart(message, part);
                    if (string.IsNullOrEmpty(value))
                    {
                        continue;
                    }
                    string[] values = field.MultiValued && part >= 3 && part <= 5
                        ? value.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToArray()
                        : new[] { value };
                    if (field.Type == Field_Type.FIELD_TYPE_STRING && field.Size > 0)
                    {
                        values = values.Select(v => v.Length > field.Size ? v.Substring(0, field.Size) : v).ToArray();
                    }
                    fields.Add(new FieldChangeInfo { fieldId = field.ID, values = values });
                }
            }
            return new MetadataChanges { templateChanged = true, templateId = template.ID, fieldChanges = fields.ToArray() };
        }

        static string MessagePart(Message message, int part)
        {
            switch (part)
            {
                case 1: return message.From;
                case 2: return message.FromEmail;
                case 3: return string.Join(",", message.Recipients.Where(r => r.Type == RecipientType.To).Select(r => r.DisplayName));
                case 4: return message.RecipientsCC;
                case 5: return message.RecipientsBCC;
                case 6: return message.ReceivedByEmail;
                case 7: return message.Subject;
                case 8: return message.TimeSent.HasValue ? message.TimeSent.Value.ToString(CultureInfo.CurrentCulture) : null;
                case 9: return message.TimeReceived.HasValue ? message.TimeReceived.Value.ToString(CultureInfo.CurrentCulture) : null;
                case 10:
                    int priority;
                    return StringTable.GetString(!int.TryParse(message.XPriority, out priority) ? "NORMAL" : priority < 3 ? "HIGH" : priority > 3 ? "LOW" : "NORMAL");
                default: return null;
            }
        }
    }

    /// <summary>
    /// The metadata of a document being edited in an Office application, kept in the cache until
    /// the document is checked in: an XML file
    /// &lt;Metadata Template="name"&gt;&lt;Field Name="…"&gt;&lt;Value&gt;…&lt;/Value&gt;…&lt;/Field&gt;&lt;/Metadata&gt;.
    /// </summary>
    public static class MetadataSerializer
    {
        public static string MetadataCacheDir { get; set; }

        public static string GetCacheFilePath(LFDocument document)
        {
            string directory = Path.Combine(MetadataCacheDir ?? Configuration.GetCacheDirectoryPath(), "Metadata");
            return Path.Combine(directory, string.Format(CultureInfo.InvariantCulture, "{0}_{1}.xml", StringUtil.RemoveIllegalFileNameChar(document.Database.GUID), document.ID));
        }

        /// <summary>Gives the document the template and field values of the XML.</summary>
        public static void Deserialize(XmlDocument xml, LFDocument document)
        {
            XmlElement root = xml.DocumentElement;
            LFFieldData data = document.FieldData;
            string template = root.GetAttribute("Template");
            data.Template = string.IsNullOrEmpty(template) ? null : document.Database.GetTemplateByName(template);
            foreach (XmlElement field in root.GetElementsByTagName("Field"))
            {
                string[] values = field.GetElementsByTagName("Value").Cast<XmlElement>().Select(v => v.InnerText).ToArray();
                bool multiValued = document.Database.GetTemplateFieldByName(field.GetAttribute("Name")).MultiValued;
                data.set_Field(field.GetAttribute("Name"), multiValued ? (object)values : values.FirstOrDefault());
            }
            data.Update();
        }
    }
}
