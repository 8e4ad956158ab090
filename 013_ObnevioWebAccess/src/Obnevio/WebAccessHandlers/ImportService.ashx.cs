using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Imaging;
using System.Web.SessionState;
using System.Web.Script.Serialization;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using LFSO91Lib;
using System.Web.UI;
using System.IO;
using Obnevio.WebAccess.Resources;
using System.Diagnostics;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Web methods for staging, starting, resuming, cancelling and tracking imports. Every method
    /// except SetUploadProgress passes exceptions through ErrorHandler.Standardize, so the client
    /// always receives one standard error shape.
    /// </summary>
    public class ImportService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// provides the percentage value of completion for import operation, only applies to import operations initiated in the current
        /// user session and referenced by the import token. Return values
        /// </summary>
        /// <param name="importToken">the token that references the entire import procedure</param>
        /// <returns>Completion progress of the referenced import procedure, as an ImportProgress object </returns>
        [WAWebMethod]
        public ImportProgress CheckCompletionStatus(string importToken)
        {
            try
            {
                ImportServiceManager ism = ImportServiceManager.Instance;
                ImportProgress ret = ism.GetCompletionStatus(importToken);
                return ret;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// checks whether an uploaded file has passed the timeout for expected operations to be done using the temporary file.
        /// The timeout is accounted for with an import operation is started, but the ImportService.StartImport is not provided with
        /// a valid process token.
        /// </summary>
        /// <param name="importToken">The token that references the uploaded file</param>
        [WAWebMethod]
        public bool UploadDone(string importToken)
        {
            try
            {
                // The token "0" counts as finished without a lookup, so a client that never staged
                // a file does not wait on the upload.
                if (importToken == "0") return true;

                UploadManager manager = UploadManager.Instance;
                string path = manager.getFilePath(importToken);

                // A null path means the upload manager no longer knows the token, so the upload is
                // reported as not done.
                if (path == null)
                    return false;

                return true;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// ignore this
        /// </summary>
        [WAWebMethod]
        public void SetUploadProgress(string importToken, int value)
        {
            // The instance is fetched but the value is never recorded, so calls to this method
            // change no state.
            ImportServiceManager ism = ImportServiceManager.Instance;
        }

        [WAWebMethod]
        public int GetProcessID(string importToken)
        {
            try
            {
                ImportServiceManager ism = ImportServiceManager.Instance;
                int ret = ism.GetProcessID(importToken);
                return ret;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// checks whether there are any templates to match for the briefcase identified
        /// </summary>
        /// <param name="token">identifier of the briefcase</param>
        /// <returns>the templates that are required to be matched against</returns>
        [WAWebMethod]
        public BriefcaseTemplateConfigureInfoList TemplateMatchRequested(string token)
        {
            try {
                ImportServiceManager manager = ImportServiceManager.Instance;
                return manager.TemplateMatchRequested(token);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Shared body of the ImportFile* methods. Each one fills only the options it needs and
        /// passes null for the others, so one ImportParameters object covers plain, .msg and PDF
        /// imports.
        /// </summary>
        private string ImportFileEx2(string repoName, string token, string entryName, string entryFolder, int volumeId, 
            bool autoRename, MetadataChanges mc, bool genSearchableText, int checkinSrcID, Dictionary<string, object> msgOptions, Dictionary<string, object> pdfOptions)
        {
            try
            {
                ImportParameters parameters = new ImportParameters();
                parameters.RepositoryName = repoName;
                parameters.Handle = token;
                parameters.DestName = entryName;
                parameters.DestFolder = entryFolder;
                parameters.VolumeID = volumeId;
                parameters.AutoRename = autoRename;
                parameters.Metadata = mc;
                parameters.GenerateText = genSearchableText;
                parameters.CheckInSourceID = checkinSrcID;

                parameters.MsgOptions = msgOptions;
                parameters.PdfOptions = pdfOptions;

                return StartImport(parameters);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// import a single document file (e.g., Office digital file or a scanned image file)
        /// into Obnevio repository.
        /// </summary>
        /// <param name="repoName">repository name</param>
        /// <param name="token">the identifier for the staged file</param>
        /// <param name="entryName">the name to be given the new document</param>
        /// <param name="entryFolder">the path of the folder where the document is to be imported</param>
        /// <param name="volumeId">the ID of the volume where the document is to be imported</param>
        /// <param name="autoRename">indicates whether or not autorenaming will be performed</param>
        /// <param name="mc">any metadata (template field) value changes</param>
        /// <param name="genSearchableText">whether or not searchable text should be generated</param>
        /// <param name="checkinSrcID">indicates whether the source file required checkin form PC docs
        /// 1 If checkin is needed, and 0 otherwise</param>
        /// <returns>import token</returns>
        [WAWebMethod]
        public string ImportFileEx(string repoName, string token, string entryName, string entryFolder, int volumeId,
            bool autoRename, MetadataChanges mc, bool genSearchableText, int checkinSrcID)
        {
            try
            {
                return ImportFileEx2(repoName, token, entryName, entryFolder, volumeId, autoRename, mc, genSearchableText, checkinSrcID, null, null);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public string ImportFile(string repoName, string token, string entryName, string entryFolder, int volumeID, bool autoRename,
           MetadataChanges mc, bool genSearchableText, Dictionary<string, object> pdfOptions)
        {
            try
            {
                // Plain file imports always pass checkin source 0 and no message options.
                return ImportFileEx2(repoName, token, entryName, entryFolder, volumeID, autoRename, mc, genSearchableText, 0, null, pdfOptions);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public string ImportFileOutlookMsg(string repoName, string token, string entryName, string entryFolder, int volumeId, bool autoRename,
            MetadataChanges mc, bool genSearchableText, int checkinSrcID, Dictionary<string, object> msgOptions)
        {
            try
            {
                return ImportFileEx2(repoName, token, entryName, entryFolder, volumeId, autoRename, mc, genSearchableText, checkinSrcID, msgOptions, null);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public string ImportFilePDF(string repoName, string token, string entryName, string entryFolder, int volumeId, bool autoRename,
           MetadataChanges mc, bool genSearchableText, Dictionary<string, object> pdfOptions)
        {
            try
            {
                // The checkin source comes from the options dictionary. A missing "checkinSrcID"
                // key, or a value that is not a boxed int, throws before the import starts.
                return ImportFileEx2(repoName, token, entryName, entryFolder, volumeId, autoRename, mc, genSearchableText, (int)pdfOptions["checkinSrcID"], null, pdfOptions);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }


        /// <summary>
        /// import a document briefcase(PDF or HTML Document Briefcase)
        /// </summary>
        /// <param name="repoName">repository name</param>
        /// <param name="token">the identifier for the staged file</param>
        /// <param name="entryFolder">the path of the folder where the document is to be imported</param>
        /// <param name="volumeId">the ID of the volume where the document is to be imported</param>
        /// <param name="autoRename">indicates whether or not autorenaming will be performed</param>
        /// <param name="folderConflictCheck">-1: use setting in folder, 0 merge, 1 delete and import</param>
        /// <returns>import token</returns>
        [WAWebMethod]
        public string ImportBriefcase(string repoName, string token, string entryFolder,
                int volumeId, bool autoRename, int folderConflictCheck)
        {
            try
            {
                WebAccessSession sess = WebAccessSession.GetSessionObject();

                LFDatabase db = sess.ConnectionManager.GetRepositoryByName(repoName);
                UserSettings settings = sess.ConnectionManager.GetUserSettings(db);

                // -1 means the user's FolderConflictOption setting decides. A yes, true or one
                // value maps to 1, delete and import, and anything else maps to merge.
                if (folderConflictCheck == -1)
                {
                    folderConflictCheck = StringUtil.IsYesTrueOrOne(settings["[SETTINGS]FolderConflictOption"]) ? 1 : 0;
                }

                // Any value other than 1, including unexpected ones, falls back to merge.
                LFSO91Lib.Folder_Conflict_Action action = (folderConflictCheck == 1)
                    ? Folder_Conflict_Action.FOLDER_CONFLICT_ACTION_DELETE_AND_IMPORT
                    : Folder_Conflict_Action.FOLDER_CONFLICT_ACTION_MERGE;

                ImportServiceManager ism = ImportServiceManager.Instance;
                string ret = ism.StartImportBriefcase(repoName, token, entryFolder,
                    volumeId, autoRename, action);

                return ret;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Briefcase discovered that its encrypted and requires password to open
        /// </summary>
        [WAWebMethod]
        public void SetBriefcasePasswordAndResume(string token, string password)
        {
            try
            {
                var manager = ImportServiceManager.Instance;
                manager.ResumeBriefcaseImportWithPassword(token, password);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// import a document file into given Obnevio repository folder
        /// </summary>
        /// <param name="repoName">repository name</param>
        /// <param name="token">the identifier for the staged file</param>
        /// <param name="folderId">the ID of the folder where the document is to be imported</param>
        /// <param name="isMsgAttachment">whether or not it is an attachment of an outlook .msg file</param>
        /// <returns>import token</returns>
        [WAWebMethod]
        public string ImportFileAuto(string repoName, string token, int folderId, bool isMsgAttachment)
        {
            try
            {
                ImportServiceManager ism = ImportServiceManager.Instance;
                SessionCountObj sessCount = new SessionCountObj(context.Session);
                // An empty entry name leaves the naming to the import manager. The session counter
                // lets it be charged against this user session.
                string ret = ism.StartImportEntryAuto(repoName, token, folderId, string.Empty, isMsgAttachment, sessCount, null);
                return ret;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// import a document file into given Obnevio repository folder
        /// </summary>
        /// <param name="repoName">repository name</param>
        /// <param name="token">the identifier for the staged file</param>
        /// <param name="folderId">the ID of the folder where the document is to be imported</param>
        /// <param name="entryName">name to give to imported document</param>
        /// <returns>import token</returns>
        [WAWebMethod]
        public string ImportFileAutoByName(string repoName, string token, int folderId, string entryName)
        {
            try
            {
                ImportServiceManager ism = ImportServiceManager.Instance;
                SessionCountObj sessCount = new SessionCountObj(context.Session);
                string ret = ism.StartImportEntryAuto(repoName, token, folderId, entryName, false, sessCount, null);
                return ret;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// import a document file into given Obnevio repository
        /// </summary>
        /// <param name="repoName">the repository name</param>
        /// <param name="fileToken">the identifier of the uploaded file</param>
        /// <param name="entryId">the id of the existing document to be overwritten</param>
        /// <returns>import token</returns>
        [WAWebMethod]
        public string ImportFileOverwriteExisting(string repoName, string fileToken, int entryId)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
                // The "as" cast gives null when the ID names a folder or other non-document entry,
                // and that null is passed on to the manager unchanged.
                var existing = db.GetEntryByID(entryId) as LFDocument;

                ImportServiceManager ism = ImportServiceManager.Instance;
                string ret = ism.StartImportOverwriteExisting(existing, fileToken);
                return ret;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// starts an import session for the given parameters
        /// </summary>
        /// <param name="parameters">the import request</param>
        /// <returns>an import token</returns>
        [WAWebMethod]
        public string StartImport(ImportParameters parameters)
        {
            try
            {
                ImportTask task = new ImportTask(parameters);
                var token = task.Start();
                return token;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public string ResumePdfImport(string token, string password) 
        {
            try
            {
                ImportServiceManager ism = ImportServiceManager.Instance;

                ism.ResumePdfImport(token, password);
                return token;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// resume an import after user has matched all briefcase documents to templates
        /// </summary>
        /// <param name="resumeToken">the import token associated with this operation</param>
        /// <param name="configureList">the list of documents and their respective templates and 
        /// images to load</param>
        [WAWebMethod]
        public bool ResumeImportBriefcase(string resumeToken, 
            BriefcaseTemplateConfigureInfoList configureList)
        {
            try
            {
                ImportServiceManager manager = ImportServiceManager.Instance;
                return manager.ResumeBriefcaseImport(resumeToken, configureList);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
        /// <summary>
        /// cancel an import operation specified by the given token
        /// </summary>
        /// <param name="token">the token that is returned by StartImport method as the result
        /// of import process commence indication</param>
        [WAWebMethod]
        public void CancelImport(string token)
        {
            try
            {
                ImportServiceManager ism = ImportServiceManager.Instance;
                ism.CancelImport(token);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// given a list of documents arrange it such that all .msg are processed first,
        /// those with attachments ahead of the others
        /// </summary>
        /// <param name="items">the documents to arrange</param>
        /// <returns>arranged documents</returns>
        [WAWebMethod]
        public object[] SortItemsForProcessing(object[] items)
        {
            try
            {
                List<Dictionary<String, Object>> asList = new List<Dictionary<String, Object>>();
                List<Dictionary<String, Object>> msgList = new List<Dictionary<String, Object>>();

                // .msg files with attachments are inserted at the front and those without are
                // appended. Example: [a.doc, m1(no att), m2(att)] gives [m2, m1, a.doc].
                // Front-insertion reverses the order among messages that have attachments.
                foreach (var oName in items)
                {
                    // Items that are not dictionaries become null here, skip the extension test,
                    // and land among the non-message items. A dictionary without a "fileext" key
                    // throws instead.
                    var name = oName as Dictionary<String, Object>;
                    if (name != null && String.Compare((String)name["fileext"], ".msg", true) == 0 )
                    {
                        if (HasAttachment(name["token"].ToString()))
                        {
                            msgList.Insert(0, name);
                        }
                        else
                        {
                            msgList.Add(name);
                        }
                    }
                    else
                    {
                        asList.Add(name);
                    }
                }

                //Add the other items after the Msg's
                msgList.AddRange(asList);
                return msgList.ToArray();
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public MetadataChanges GetEmailMetadataChanges(string fileToken, string repoName)
        {
            try
            {
                var manager = UploadManager.Instance;
                string filePath = manager.getFilePath(fileToken);
                var session = WebAccessSession.GetSessionObject();
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
                UserSettings settings = session.ConnectionManager.GetUserSettings(db);
                return ImportServiceManager.Instance.GetEmailMetadataChangeObj(filePath, repoName, settings);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool HasAttachment(string token)
        {
            try
            {
                var manager = UploadManager.Instance;
                string filePath = manager.getFilePath(token);
                // Only a .msg extension is opened. Any failure to parse the message is swallowed
                // and reported as no attachment, so one bad file does not fail the sort.
                if (String.Equals(Path.GetExtension(filePath), ".msg", StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        var message = new Obnevio.WebAccess.Common.OutlookStorage.Message(filePath);
                        if (message != null && message.Attachments.Count > 0)
                        {
                            message.Dispose();
                            return true;
                        }
                        message.Dispose();
                    }
                    catch (Exception) { }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public string getImportFileNameSuggestion(string repoName, string fileToken, string documentType, bool isOutlookMsg)
        {
            try
            {
                var session = WebAccessSession.GetSessionObject();

                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
                UserSettings settings = session.ConnectionManager.GetUserSettings(db);

                UploadManager manager = UploadManager.Instance;
                string path = manager.getFilePath(fileToken);

                string displayName = getDisplayName(path, documentType, repoName);

                ImportServiceManager ism = ImportServiceManager.Instance;

                // The result of this empty-token status call is discarded. The name suggestion
                // below does not use it.
                ism.GetCompletionStatus("");

                return ism.getImportFileNameSuggestion(db, settings, displayName, documentType, isOutlookMsg);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Using the filepath provides the file name with the applifier string. This method
        /// is batch intolerant as it will add the prefixes even to non batch imports, resulting 
        /// in wrongly named documents, hence must be applied carefully.
        /// </summary>
        /// <param name="filePath">file to generate the name against</param>
        /// <param name="documentType">automatically determine the type of file (IE document or pdf) </param>
        private string getDisplayName(string filePath, string documentType, string repoName)
        {
            try
            {
                var session = WebAccessSession.GetSessionObject();

                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
                UserSettings settings = session.ConnectionManager.GetUserSettings(db);

                string displayName = null;
                //retain extension if type is valid
                if (String.Equals("Electronic", documentType) &&
                    !String.Equals(settings["[OPTIONS]RetainFileExtensions"], "No"))
                    displayName = Path.GetFileName(filePath);
                else
                {
                    //display name is file name only without path
                    displayName = Path.GetFileNameWithoutExtension(filePath);
                }

                //strip the prefix that indicates batch status
                string[] parts = displayName.Split("_".ToCharArray());
                String displayNameWithoutBatchIndex = String.Join("_", parts, 2, parts.Length - 2);

                return displayNameWithoutBatchIndex;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);

            }

        }

        /// <summary>
        /// with the given suggestion, build a legal Obnevio document name for the given folder path.
        /// </summary>
        /// <param name="repoName">name of repository</param>
        /// <param name="entryName">the suggested uncontroll name for the entry once added</param>
        /// <param name="entryFolder">the path of destination folder</param>
        /// <returns>legal entry name</returns>
        [WAWebMethod]
        public string GetNameSuggestion(string repoName, string entryName, string entryFolder)
        {
            try
            {
                Logger.LogMessage(Logger.LogLevel.Debug, "GetNameSuggestion WebMethod Called");

                WebAccessSession session = WebAccessSession.GetSessionObject();

                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);

                ILFEntry folder = (ILFEntry)db.GetEntryByPath(entryFolder);
                // If the path names anything other than a folder, the method returns an empty
                // string rather than an error.
                if (folder is LFFolder)
                {
                    LFFolder folderObject = folder as LFFolder;

                    return folderObject.GetNameSuggestion(entryName);
                }
                else
                    return "";
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public string GetNameSuggestionByFolID(string repoName, string origName, int folderId, string extension)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();

                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
                // The direct cast throws when the ID is not a folder, and Standardize then reports
                // the error.
                LFFolder folder = (LFFolder)db.GetEntryByID(folderId);

                UserSettings settings = session.ConnectionManager.GetUserSettings(db);

                string entryName = string.Empty;
                string suggestionName = string.Empty;

                // A non-empty original name is used as given. Only an empty one builds a name from
                // the autoname pattern or the "NEW_DOCUMENT" string.
                if (string.IsNullOrEmpty(origName))
                {
                    bool alwaysAppendExt = false;
                    string fullOrigName = null;

                    if (!String.Equals(settings["[OPTIONS]RetainFileExtensions"], "No"))
                    {
                        //The primary resaon to extract the FileName with extension is to determine if the extension is supported by Obnevio
                        string conversionList = settings["[OPTIONS]ImportConversionList"];

                        if (extension.StartsWith("."))
                        {
                            extension = extension.Substring(1);
                        }

                        // A placeholder base name is used only so the extension can be classified
                        // against the conversion list.
                        fullOrigName = "a." + extension;
                        string documentType = FileImportType.getDocumentType("a." + extension, conversionList);

                        if (String.Equals("Electronic", documentType))
                        {
                            //If the file extension is a valid one and is to be imported as an electronic document, then we 
                            //always want to append the ext. This is IMPORTANT for auto - rename to work!
                            alwaysAppendExt = true;
                        }
                    }

                    entryName = Obnevio.WebAccess.Resources.StringTable.GetString("NEW_DOCUMENT");
                    string pattern = String.Equals(settings["[SETTINGS]AutonameImports"], "Yes") ? settings["[SETTINGS]AutonameDefDocName"] : null;

                    if (!String.IsNullOrEmpty(pattern))
                    {
                        entryName = pattern;

                        if (alwaysAppendExt)
                        {
                            //If need to append, take the last '.' from the full path name subsequent to it spotting the right file extension
                            int idx = fullOrigName.LastIndexOf('.');
                            // fullOrigName is always "a." plus the extension, so the '.' is always
                            // found and the whole extension is appended. Example: pattern
                            // "Invoice" with "pdf" gives "Invoice.pdf".
                            if (idx >= 0)
                            {
                                string ext = fullOrigName.Substring(idx);

                                //if '\' is present, we spotted the '.' in another folder (not 
                                //file extension start) so rather append nothing (aka, empty string ext).
                                if (ext.Contains("\\"))
                                {
                                    ext = "";
                                }
                                entryName += ext;
                            }
                        }
                    }
                    else
                    {
                        // Here alwaysAppendExt can only be true when RetainFileExtensions was not
                        // "No", so the extension is never added against that setting.
                        entryName = (alwaysAppendExt) ? Path.ChangeExtension(entryName, extension) : entryName;
                    }
                }
                else
                {
                    entryName = origName;
                }

                suggestionName = folder.GetNameSuggestion(entryName);
                return suggestionName;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// get information of all volumes. Each volume
        /// info contains a pair of volume name and its id separated by ',', for example, "Optical Vol 1,2"
        /// </summary>
        /// <param name="repoName">repository name</param>
        [WAWebMethod]
        public string[] GetVolumeInfo(string repoName)
        {
            try
            {
                Logger.LogMessage(Logger.LogLevel.Debug, "GetVolumeInfo WebMethod Called");
                WebAccessSession session = WebAccessSession.GetSessionObject();

                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.ILFCollection col = db.GetAllVolumes();
                // The COM collection is indexed from 1, so slot i reads item i+1.
                string[] arr = new string[col.Count];
                for (int i = 0; i < arr.Length; i++)
                {
                    LFVolume vol = col[i + 1] as LFVolume;
                    arr[i] = String.Format("{0},{1}", vol.Name, vol.ID);
                }
                return arr;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public string[] GetTemplateNames(string repoName)
        {
            try
            {
                Logger.LogMessage(Logger.LogLevel.Debug, "GetTemplateNames WebMethod Called");
                WebAccessSession session = WebAccessSession.GetSessionObject();

                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
                LFSO91Lib.ILFCollection col = db.GetAllTemplates();
                string[] arr = new string[col.Count];
                for (int i = 0; i < arr.Length; i++)
                {
                    arr[i] = (col[i + 1] as LFTemplate).Name;
                }
                return arr;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// check whether the path given exists or not
        /// </summary>
        /// <param name="repoName">repository name</param>
        /// <param name="fullPath">full path from the root of a volume, such as "\\folder 1\folder 2 \\folder 3" </param>
        /// <returns>whether the path given exists or not </returns>
        [WAWebMethod]
        public bool LFFolderExists(string repoName, string fullPath)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
                // The session database is cloned before the path walk, so this lookup works on a
                // separate database object.
                db = UtilClass.CloneDatabase(db);
                // Leading and trailing backslashes are removed. A path that is empty after
                // trimming means the root, which is treated as existing.
                fullPath = fullPath.Trim('\\');
                if (string.IsNullOrEmpty(fullPath))
                {
                    LFFolder folder = (LFFolder)db.GetEntryByPath(@"\");
                    return true;
                }
                string[] folderNames = fullPath.Split('\\');
                LFFolder root = (LFFolder)db.GetEntryByPath(@"\");
                LFFolder childFolder = null;
                foreach (string folderName in folderNames)
                {
                    try
                    {
                        childFolder = (LFFolder)db.GetEntryByNameAndParent(folderName, root);
                    }
                    catch (System.Runtime.InteropServices.COMException coEx)
                    {
                        int obnevioError = Obnevio.WebAccess.Common.Util.ErrorHandler.ConvertToLfError(coEx.ErrorCode);
                        // These library error codes are rethrown rather than treated as "not
                        // found", so they reach the client as errors. Every other failure returns
                        // false.
                        switch (obnevioError)
                        {
                            case 772:
                            case 790:
                            case 9037:
                                // 9037
                                // 790 Entry with ID=2 not found!
                                // 772 Entry with path= "\a" not found!
                                throw coEx;
                            default:
                                break;
                        }
                        return false;
                    }
                    catch
                    {
                        return false;
                    }
                    // Each parent folder is disposed once its child has been found. Only the
                    // folder where the walk ends stays open.
                    root.Dispose();
                    root = childFolder;
                    childFolder = null;
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

    }
}
