using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LFSO91Lib;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Collections.Concurrent;
using  Obnevio.DistributedProcessing.Common;
using Obnevio.WebAccess.Common.Util;
using Util = Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using System.Threading;
using Obnevio.WebAccess.Resources;
using DocusignIntegration;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// State handed to the background send thread. It carries the session, the DocuSign proxy and
    /// the user settings, so the worker never touches the request context.
    /// </summary>
    public class DocuSignTask
    {
        public string m_repository;
        public int[] m_ids;
        public string m_templateID;
        public string m_subj;
        public string m_text;
        public Role[] m_roles;
        public Obnevio.WebAccess.Common.Util.WebAccessSession m_WASession;
        public DocusignIntegration.DSProxy m_docuSignProxy;
        public Obnevio.WebAccess.Common.UserSettings.UserSettings m_settingsobj;
        public string m_token;

        public DocuSignTask(string repository, int[] ids, string templateID, string subj, string text, Role[] roles,
            Obnevio.WebAccess.Common.Util.WebAccessSession WASession, DocusignIntegration.DSProxy docuSignProxy, Obnevio.WebAccess.Common.UserSettings.UserSettings settingsobj, string token)
        {
            this.m_repository = repository;
            this.m_ids = ids;
            this.m_templateID = templateID;
            this.m_subj = subj;
            this.m_text = text;
            this.m_roles = roles;
            this.m_WASession = WASession;
            this.m_docuSignProxy = docuSignProxy;
            this.m_settingsobj = settingsobj;
            this.m_token = token;
        }
    }

    /// <summary>
    /// Web methods for sending repository documents to DocuSign by template. The session is
    /// read-only here, so per-session state is changed only through the objects the session holds.
    /// </summary>
    public class DocuSignService : BaseWAIHttpHandler, System.Web.SessionState.IReadOnlySessionState
    {
        #region web methods

        /// <summary>
        /// To get DocuSign template information from given id
        /// </summary>
        /// <param name="repo">database name</param>
        /// <param name="templateID">template ID for doc sign</param>
        /// <returns>DocuSign template information</returns>
        [WAWebMethod]
        public Dictionary<string, Object> GetDSTemplateInfoById(string repo, string templateID)
        {
            Util.WebAccessSession WASession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);

            // The licence check runs before the proxy is read, so an unlicensed repository fails
            // without touching the DocuSign configuration.
            if (!this.AllowDocuSign(repo, WASession))
            {
                throw new Exception("Not licensed for DocuSign integration");
            }

            DocusignIntegration.DSProxy docuSignProxy = WASession.DocuSignProxy;

            Dictionary<string, Object> retVal = DocuSignIntegrationUtil.GetDSTemplateInfoById(docuSignProxy, templateID);
            return retVal;
        }

        /// <summary>
        /// To send DocuSign Envelope using template
        /// </summary>
        /// <param name="repository">database name</param>
        /// <param name="ids">array of entry id</param>
        /// <param name="templateID">template ID for doc sign</param>
        /// <param name="subj">subject text</param>
        /// <param name="text">email message</param>
        /// <param name="roles">roles defined in template</param>
        /// <returns>sent result message</returns>
        [WAWebMethod]
        public string SendDocuSignEnvelope(string repository, int[] ids, string templateID, string subj, string text, Role[] roles)
        {
            Util.WebAccessSession WASession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);
            DocusignIntegration.DSProxy docuSignProxy = WASession.DocuSignProxy;

            Repository repo =
                WASession.ConnectionManager.GetRepositoryByNameEx(repository);
            if (!this.AllowDocuSign(repo.DB))
            {
                throw new System.Exception("Not licensed for DocuSign integration.");
            }

            Obnevio.WebAccess.Common.UserSettings.UserSettings settingsobj = WASession.ConnectionManager.GetUserSettings(repo);

            // A template ID of "-1" means free-form signing. It is rejected before any background
            // work starts.
            if (templateID == "-1")
            {
                throw new System.Exception("Free form signing not available in this version of Web Access");
            }
            else
            {
                // Returns the poll token at once, not the send result. The caller must poll
                // CheckDSSendStatus with it.
                return SendDocuSignByTemplate(repository, ids, templateID, subj, text, roles, WASession, docuSignProxy, settingsobj);
            }
        }

        [WAWebMethod]
        public Obnevio.WebAccess.Common.Util.DocuSignTaskStatus CheckDSSendStatus(string token)
        {
            Dictionary<string, Object> retVal = new Dictionary<string, Object>();

            Util.WebAccessSession WASession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);
            Obnevio.WebAccess.Common.Util.DocuSignTaskStatus dssStatus = null;

            // The status is registered when the send task is started. A token with no registered
            // status lands in this branch and throws.
            if (!WASession.DSSendStatus.ContainsKey(token))
            {
                throw new System.Exception("Unable to look up status of DocuSign send task.");
            }

            dssStatus = WASession.DSSendStatus[token];

            // A finished task is removed on this read. The result is delivered once, and any later
            // poll with the same token throws the lookup error.
            if (!dssStatus.InProgress)
            {
                // save up memory
                WASession.DSSendStatus.TryRemove(token, out dssStatus);
            }

            if (dssStatus.Failed)
            {
                System.Exception ex = dssStatus.GetException();
                if (ex != null)
                {
                    // Rethrows the worker's own exception to the caller, so the client sees the
                    // original send failure rather than a status object.
                    throw ex;
                }
            }

            return dssStatus;
        }

        [WAWebMethod]
        /// <summary>
        /// This method is used to validate DocuSign api username, password and integrator key is correct format.
        /// It does not validate whether api username, password and integrator key are valid or not.
        /// </summary>
        /// <returns>True if the username, password and IntegratorKey are specified and are in valid format. False, otherwise</returns>
        public bool IsDSAPIUserValid()
        {
            // Starts as true, so only the three recognised configuration messages below report an
            // invalid user. Any other exception is logged and still yields true.
            bool validUser = true;
            Util.WebAccessSession WASession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);
            try
            {
                // this will throw an exception if api username, password and integrator key are not specified 
                // or in invalid format
                DSProxy docuSignProxy = WASession.DocuSignProxy;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                if (ex.Message.Contains("The Docusign API user configuration is not valid.")
                    || ex.Message.Contains("Invalid URI: The URI is empty.")
                    || ex.Message.Contains("The API user is not configured correctly."))
                {
                    // invalid username, password or integrator key in user settings or settings.config
                    validUser = false;
                }
            }

            return validUser;
        }

        [WAWebMethod]
        /// <summary>
        /// This method changes the last audit reason.
        /// </summary>
        /// <param name="repoName">Name of the repository</param>
        /// <param name="ids">Entry ids</param>
        /// <param name="auditReasonId">ID of the audit reason.</param>
        /// <param name="reasonComment">the reason comment.</param>
        public void SetAuditReason(string repoName, int[] ids, int auditReasonId, string reasonComment)
        {
            // Each id gets its own audit event, so one call reports as many export events as there
            // are ids.
            foreach (int id in ids)
            {
                // get document object
                Util.WebAccessSession WASession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);
                // Shortcuts are resolved to their targets, so the event is reported against the
                // target document.
                LFDocument lfdoc = (LFDocument)WASession.OpenEntries.GetEntry(repoName, id, OpenOption.ReadOnly, ShortcutOption.Semantic);
                LFDatabase db = lfdoc.Database;
                // obtain a list of available audit reasons
                ILFCollection auditReasons = GetExportAuditReasons(db, Audit_Event.LFAUDIT_TYPE_EXPORT);

                // set the user selected audit reason for the audit event
                LFAuditEvent auditEvent = new LFAuditEventClass();
                // The reason is matched by ID. If none matches, the event is still reported, with
                // no reason set.
                foreach (LFAuditReason auditReason in auditReasons)
                {
                    if (auditReason.ID == auditReasonId)
                    {
                        auditEvent.SetAuditReason((object)auditReason);
                        break;
                    }
                }

                auditEvent.EventType = Audit_Event.LFAUDIT_TYPE_EXPORT;
                // The recorded format is the electronic file's extension.
                auditEvent.Format = lfdoc.ElectFile.Extension;

                auditEvent.ReportAuditEvent(lfdoc, reasonComment);
            }
        }

        /// <summary>
        /// This function returns a list of available audit reasons
        /// </summary>
        /// <param name="db">Lasfiche database</param>
        /// <param name="ae">Audit event</param>
        /// <returns>Available audit reasons</returns>
        protected ILFCollection GetExportAuditReasons(LFDatabase db, Audit_Event ae)
        {
            LFConnection con = db.CurrentConnection;

            //We get the available audit reason for the audit event type
            ILFCollection col = con.GetAvailableAuditReasons(ae);

            return col;
        }
        #endregion

        private static string SendDocuSignByTemplate(string repository, int[] ids, string templateID, string subj, string text, Role[] roles,
            Obnevio.WebAccess.Common.Util.WebAccessSession WASession, DocusignIntegration.DSProxy docuSignProxy, Obnevio.WebAccess.Common.UserSettings.UserSettings settingsobj)
        {
            // A random file name with its dot removed gives a short letters-and-digits token that
            // can also sit in a thread name.
            string token = System.IO.Path.GetRandomFileName().Replace(".", "");
            DocuSignTask dssTask = new DocuSignTask(repository, ids, templateID, subj, text, roles, WASession, docuSignProxy, settingsobj, token);
            Obnevio.WebAccess.Common.Util.DocuSignTaskStatus dssStatus = new Obnevio.WebAccess.Common.Util.DocuSignTaskStatus();
            dssStatus.Token = token;
            dssStatus.InProgress = true;
            WASession.DSSendStatus[token] = dssStatus;

            ParameterizedThreadStart start = new ParameterizedThreadStart(DocuSignService.DoDocuSignTask);
            // The request thread's cultures are copied so that localised text and formatting in
            // the worker match the caller. As a background thread, it does not keep the process
            // alive at shutdown.
            Thread thread = new Thread(start)
            {
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                Name = "Import thread for token:" + token,
                IsBackground = true,
                Priority = ThreadPriority.BelowNormal
            };
            thread.Start(dssTask);

            return token;
        }

        private static void DoDocuSignTask(object task)
        {
            DocuSignTask dssTask = null;
            Obnevio.WebAccess.Common.Util.DocuSignTaskStatus dssStatus = null;

            try
            {
                dssTask = (DocuSignTask)task;
                string token = dssTask.m_token;
                // Registered when the task was started, so polling finds the task while it is
                // still in progress.
                dssStatus = dssTask.m_WASession.DSSendStatus[token];

                List<DocumentData> docDataList = new List<DocumentData>();
                for (int i = 0; i < dssTask.m_ids.Length; i++)
                {
                    int id = dssTask.m_ids[i];

                    LFDocument doc = (LFDocument)dssTask.m_WASession.OpenEntries.GetEntry(dssTask.m_repository, id, OpenOption.ReadOnly, ShortcutOption.Semantic);
                    // The document index passed on is 1-based, in the order of the ids array. It
                    // becomes part of the custom field name.
                    docDataList.Add(GetDocumentData(doc, i + 1));
                }

                // send
                bool success = dssTask.m_docuSignProxy.SendDocuSignEnvelopeByTemplate(dssTask.m_repository, docDataList, dssTask.m_templateID, dssTask.m_subj, dssTask.m_text, dssTask.m_roles);
                if (success)
                {
                    // The template is remembered only when the proxy reports success.
                    DocuSignService.RememberLastSelectedTemplate(dssTask.m_templateID, dssTask.m_settingsobj);
                }

                    dssStatus.Success = success;
            }
            catch (Exception ex)
            {
                dssStatus.Failed = true;
                dssStatus.SetException(ex);
            }
            finally
            {
                // InProgress is cleared in finally, so a poll can always see the task end, whether
                // it succeeded or failed.
                dssStatus.InProgress = false;
            }
        }

        /// <summary>
        /// to remember last selected template
        /// </summary>
        /// <param name="templateID">template ID</param>
        /// <param name="settingsobj">use setting obj</param>
        private static void RememberLastSelectedTemplate(string templateID, Obnevio.WebAccess.Common.UserSettings.UserSettings settingsobj)
        {
            // Stored under this exact attribute key; readers of the last template must use the
            // same spelling.
            settingsobj.SetAttribute("[DOCUSIGN]LastSelectedTemplated", templateID);
        }

        /// <summary>
        /// to build list item for new document
        /// </summary>
        /// <param name="repoName">database name</param>
        /// <param name="id">entry id</param>
        /// <param name="docuIconPath">icon path</param>
        /// <returns>list item html</returns>
        private string BuildListItemForNewDocument(string repoName, int id, string docuIconPath)
        {
            Util.WebAccessSession WASession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);
            LFDatabase repo = WASession.ConnectionManager.GetRepositoryByName(repoName, false);
            ILFEntry entry = (ILFEntry)repo.GetEntryByID(id);
            LFDocument lfdoc = (LFDocument)WASession.OpenEntries.GetEntry(repoName, id, OpenOption.ReadOnly, ShortcutOption.Semantic);
            // Throws for an entry that cannot be sent. The caller counts that id as a failure.
            DocuSignIntegrationUtil.IsValidForDocuSign(lfdoc as ILFEntry, true);

            // note that we have to calculate icon path here, because otherwise client side code does not know how to find this icon
            string iconPath = "../../" + EntryHelper.GetIconPathFromEntry(entry.ID, repo, null);

            HtmlGenericControl newListItem = DocuSignIntegrationUtil.BuildListItemFromEntry(repo, entry, iconPath);

            StringWriter sw = new StringWriter();
            HtmlTextWriter htw = new HtmlTextWriter(sw);
            newListItem.RenderControl(htw);
            htw.Close();
            sw.Close();
            // InnerWriter is the StringWriter, whose text stays readable after Close.
            return htw.InnerWriter.ToString();
        }

        #region web methods add new documents to docuSign send list

        /// <summary>
        /// To build list items for new document
        /// </summary>
        /// <param name="repoName">database name</param>
        /// <param name="ids">array of entry id</param>
        /// <param name="docuIconPath">icon path</param>
        /// <returns>list item html and count of success and fail</returns>
        [WAWebMethod]
        public Dictionary<string, Object> BuildListItemsForNewDocument(string repoName, int[] ids, string docuIconPath)
        {
            if (!this.AllowDocuSign(repoName))
            {
                throw new System.Exception("Not licensed for DocuSign integration.");
            }

            Dictionary<string, Object> retVal = new Dictionary<string, Object>();

            StringBuilder sb = new StringBuilder();
            int successCount = 0;
            int failCount = 0;
            string exceptionMsg = "";
            // A bad id does not stop the batch. Failures are counted, and only the last failure's
            // message is kept.
            foreach (int id in ids)
            {
                try
                {
                    sb.Append(BuildListItemForNewDocument(repoName, id, docuIconPath));
                    ++successCount;
                }
                catch (Exception ex)
                {
                    ++failCount;
                    exceptionMsg = ex.Message;
                }
            }

            retVal["ResultHTML"] = sb.ToString();
            retVal["SuccessCount"] = successCount;
            retVal["FailCount"] = failCount;
            retVal["ExceptionMessage"] = exceptionMsg;

            return retVal;
        }
        #endregion

        /// <summary>
        /// to get address book
        /// </summary>
        /// <returns>user name list and email list</returns>
        [WAWebMethod]
        public Dictionary<string, Object> GetAddressBook()
        {
            Dictionary<string, Object> returnVal = new Dictionary<string, Object>();
            Util.WebAccessSession WASession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);
            DocusignIntegration.DSProxy docuSignProxy = WASession.DocuSignProxy;

            DocusignIntegration.DocuSignAPI.AddressBookItem[] items = docuSignProxy.GetAddressBook();
            // A null address book is treated as empty, so both lists render with no items.
            if (items == null)
            {
                items = new DocusignIntegration.DocuSignAPI.AddressBookItem[0];
            }

            List<string> userNameList = new List<string>();
            List<string> emailList = new List<string>();

            // Names and e-mails are added in the same order, so index i in each list belongs to
            // the same address book item.
            foreach (DocusignIntegration.DocuSignAPI.AddressBookItem item in items)
            {
                userNameList.Add(item.UserName);
                emailList.Add(item.Email);
            }

            returnVal["UserNameList"] = DocuSignIntegrationUtil.BuildDataListHTML(userNameList, "UserNameList");
            returnVal["EmailList"] = DocuSignIntegrationUtil.BuildDataListHTML(emailList, "EmailList");

            return returnVal;
        }

        [WAWebMethod]
        public void CacheLastDocuSignError(string dsError)
        {
            Util.WebAccessSession WASession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);
            DocusignIntegration.DSProxy docuSignProxy = WASession.DocuSignProxy;
            docuSignProxy.DocuSignErrorMsg = dsError;
        }

        /// <summary>
        /// To retrieve the documents content data from LFDocument
        /// </summary>
        /// <param name="lfdoc">LFDocument</param>
        /// <param name="indexValue">index of the current document in this envelope</param>
        /// <returns>DocuSign document containing document content and file extension</returns>
        private static DocumentData GetDocumentData(LFDocument lfdoc, int indexValue, bool includeGUID = true)
        {
            string extension = "";
            Byte[] content;

            // The electronic file wins when present. Image pages are used only for documents
            // without one.
            if (lfdoc.ElectFileSize > 0)
            {
                // Get the electronic document content from database
                ILFElectFile lfElectFile = lfdoc.ElectFile;
                extension = lfElectFile.Extension;

                ILFElectFileReadStream inStream = lfElectFile.ReadStream;
                inStream.Open();

                // The whole electronic file is read in one call, sized by ElectFileSize.
                content = (Byte[])inStream.ReadData((int)lfdoc.ElectFileSize);

                inStream.Close();
            }
            else if (lfdoc.PageCount > 0) // Document may have pages only
            {
                // Get the images so we can throw them into a pdf, and then extract the byte array from the pdf
                PdfExporter91.IExportOptions options = new PdfExporter91.ExportOptions();
                // Pages are exported to PDF without annotations.
                options.SetAnnotationOptions(PdfExporter91.AnnotationOptions.ExportAnnotationsNone);
                PdfExporter91.PdfExporter exportAdapter = new PdfExporter91.PdfExporter(options);
                content = exportAdapter.ExportPages(lfdoc);
                extension = "pdf";
            }
            else
            {
                // A document with no electronic file and no pages gives empty content with an
                // empty extension.
                content = new Byte[0];
            }

            Dictionary<string, string> customFields = new Dictionary<string, string>();
            if (includeGUID)
            {
                // The index is written as four hex digits. For example, the 10th document gives
                // the key "LFGUID000A".
                customFields["LFGUID" + indexValue.ToString("X4")] = lfdoc.EntryGUID.ToString();
            }

            DocumentData docData = new DocumentData(content, extension);
            docData.CustomFields = customFields;
            return docData;
        }

        #region private

        private bool AllowDocuSign(string repoName)
        {
            Util.WebAccessSession WASession = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject(context.Session);
            return this.AllowDocuSign(repoName, WASession);
        }

        private bool AllowDocuSign(string repoName, Util.WebAccessSession WASession)
        {
            LFDatabase repo = WASession.ConnectionManager.GetRepositoryByName(repoName);
            return this.AllowDocuSign(repo);
        }

        private bool AllowDocuSign(LFDatabase repo)
        {
            // A repository that is not found, or that has no server, is treated as unlicensed
            // rather than throwing.
            if (repo == null || repo.Server == null)
            {
                return false;
            }

            return repo.Server.HasFeature("DocuSign");
        }

        #endregion

    }
}
