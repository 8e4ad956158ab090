/*
 * Exposes export operations as web methods. Quick print, cancel, status and audit-reason calls go
 * to the shared ExportServiceManager singleton and are keyed by the integer token it issues. Other
 * calls store export choices without starting anything: multi-image settings go into session state
 * under a fresh GUID key, briefcase options go onto the WebAccessSession, and apply-to-all and
 * signing preferences go into per-repository user settings. Most methods pass any failure through
 * ErrorHandler.Standardize and rethrow the result.
 */
using System;
using System.Collections.Generic;

using LFSO91Lib;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using System.Web.Script.Services;
using System.Web.SessionState;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Declares read-only session access, yet several methods below still write to the session or
    /// to the session's user settings.
    /// </summary>
    public class ExportService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// Looks up the state of an export that an earlier start call created, using the token that
        /// call returned.
        /// </summary>
        [WAWebMethod]
        public ExportStatus GetExportStatus(int token)
        {
            try
            {
                ExportServiceManager exportServiceManager = ExportServiceManager.Instance;
                return exportServiceManager.GetStatus(token);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Attaches an audit reason ID and comment to an export that is already running, identified
        /// by its token; the manager's boolean result is returned as-is.
        /// </summary>
        [WAWebMethod]
        public bool SetAuditReason(int token, int auditReasonId, string reasonComment)
        {

            try
            {
                ExportServiceManager exportServiceManager = ExportServiceManager.Instance;
                return exportServiceManager.SetAuditReason(token, auditReasonId, reasonComment);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Removes any briefcase export option the session holds for this token before cancelling
        /// the export itself; with no session object, only the cancel runs.
        /// </summary>
        [WAWebMethod]
        public bool CancelExport(int token)
        {

            try
            {
                ExportServiceManager exportServiceManager = ExportServiceManager.Instance;
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                if (sessionObject != null)
                {
                    sessionObject.RemoveBriefcaseExportOptionByExportToken(token);
                }
                return exportServiceManager.CancelExport(token);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Starts a one-entry PDF export with no prompts and returns its token; any case that would
        /// need user input makes it throw.
        /// </summary>
        [WAWebMethod]
        public int StartQuickPrint(string repoName, int entryId)
        {

            try
            {
                ExportServiceManager exportServiceManager = ExportServiceManager.Instance;

                // The manager takes entry IDs as strings, so the single ID is wrapped in a
                // one-element array.
                string[] entryIds = new string[] { entryId.ToString() };

                var repositoryEx = ConnectionManager.GetConnectionManager(context.Session).GetRepositoryByNameEx(repoName);
                LFSO91Lib.LFDatabase db = repositoryEx.DB;
                LFSO91Lib.LFConnection conn = repositoryEx.Conn;
                String watermark = String.Empty;

                // The watermark collection is 1-based: more than one effective watermark throws,
                // exactly one is read at index 1, and none leaves the watermark as an empty
                // string.
                LFGroupWatermarks groupWatermarks = conn.GetEffectiveWatermarks();
                if (groupWatermarks.Count > 1)
                {
                    throw new Exception("User needs to select a watermark.");
                }
                else if (groupWatermarks.Count == 1)
                {
                    watermark = groupWatermarks[1];
                }

                bool isEventClassAudited = conn.IsEventClassAudited(Audit_Event_Class.Audit_Event_Class_Database_Properties_User_and_Group_Security_Session);
                ILFCollection auditReasons = conn.GetAvailableAuditReasons(Audit_Event.Audit_Event_Export_Document);
                bool hasAuditReasons = auditReasons.Count > 0;

                // Throws when the export event class is audited and reasons exist for document
                // export, since this method takes no reason to supply.
                if (isEventClassAudited && hasAuditReasons)
                {
                    throw new Exception("Export event requires audit reason.");
                }

                List<int> tagWatermarkIds = new List<int>();

                LFSO91Lib.LFEntry entry = db.GetEntryByID(entryId);
                // A shortcut is followed once to the entry it references, so its target document's
                // tag watermarks are collected.
                if (entry.EntryType == LFSO91Lib.Entry_Type.EntryType_FSLink)
                {
                    entry = (entry as LFSO91Lib.LFShortcut).EntryReferenced;
                }

                if (entry.EntryType == LFSO91Lib.Entry_Type.EntryType_FSDocument)
                {
                    LFSO91Lib.LFDocument doc = entry as LFSO91Lib.LFDocument;

                    // Tag watermarks are read only for documents, and only when the server reports
                    // the watermark feature; otherwise the list passed on stays empty.
                    if (repositoryEx.Server.HasFeature(DatabaseFeatures.Watermarks))
                    {
                        LFSO91Lib.LFTagWatermarkListing tagWatermarks = doc.GetTagWatermarks();
                        // Listing rows run from 1 to RowCount inclusive; each row contributes its
                        // from-tag ID.
                        for (int destTagWatermarkIndex = 1; destTagWatermarkIndex <= tagWatermarks.RowCount; destTagWatermarkIndex++)
                        {
                            tagWatermarkIds.Add((int)tagWatermarks.get_DatumByColType(destTagWatermarkIndex, LFSO91Lib.Tag_Column.Tag_Column_From_Tag_ID));
                        }
                    }
                }

                // Exports as PDF with no format or page options, the default multi-image page
                // setting and no web-editor token.
                int quickPrintToken = exportServiceManager.StartExport(repoName, ExportType.PDF, entryIds, null, null, watermark, tagWatermarkIds, MultiImageDefaultSettings.MULTIIMAGE_EXPORT_DEFAULT_PAGES, ExportServiceManager.NO_WEBEDITOR_TOKEN, true);
                return quickPrintToken;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Saves the apply-to-all choice under the same user-setting key as
        /// SetMultiExportApplyToAll, as "1" or "0", before the manager applies the watermark choice
        /// to the document.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> SetWatermarkExportReason(string dbname, int token, int documentId, int[] tagWatermarkIDs, string watermark, bool applyToAll)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = session.ConnectionManager.GetRepositoryByName(dbname);
                UserSettings settings = session.ConnectionManager.GetUserSettings(db);
                settings[UserSettings.UserSettingsKeyString.MultiExportApplyAllState] = applyToAll ? "1" : "0";

                ExportServiceManager exportServiceManager = ExportServiceManager.Instance;

                Dictionary<string, object> result = new Dictionary<string, object>();
                bool success = exportServiceManager.SetDocumentWatermark(token, watermark, tagWatermarkIDs, documentId, applyToAll);
                // The boolean is wrapped in a dictionary under the key "Success" instead of being
                // returned bare.
                result["Success"] = success;
                return result;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Stores the export arrays as one bundle in session state and returns a new GUID as its
        /// key; nothing is validated or exported here.
        /// </summary>
        [WAWebMethod]
        public string SetMultiImageSettings(string repoName, string[] entryIds, string[] format, string[] pages, string[] watermark, string[] password, string[] tagWatermark)
        {

            try
            {
                string exportkey = Guid.NewGuid().ToString();

                // Save to session variable
                Dictionary<string, object> exportSettings = new Dictionary<string, object>();
                exportSettings["repository"] = repoName;
                exportSettings["ids"] = entryIds;
                exportSettings["format"] = format;
                exportSettings["pages"] = pages;
                exportSettings["watermark"] = watermark;
                exportSettings["password"] = password;
                exportSettings["tagWatermark"] = tagWatermark;

                // The "ExportSettings_" prefix plus the GUID gives each call its own session slot,
                // so earlier bundles are not overwritten.
                context.Session["ExportSettings_" + exportkey] = exportSettings;
                return exportkey;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Same as SetMultiImageSettings, with version numbers also stored under "versions".
        /// </summary>
        [WAWebMethod]
        public string SetMultiImageSettingsEx(string repoName, string[] entryIds, string[] versionNums, string[] format, string[] pages, string[] watermark, string[] password, string[] tagWatermark)
        {

            try
            {
                string exportkey = Guid.NewGuid().ToString();

                // Save to session variable
                Dictionary<string, object> exportSettings = new Dictionary<string, object>();
                exportSettings["repository"] = repoName;
                exportSettings["ids"] = entryIds;
                exportSettings["versions"] = versionNums;
                exportSettings["format"] = format;
                exportSettings["pages"] = pages;
                exportSettings["watermark"] = watermark;
                exportSettings["password"] = password;
                exportSettings["tagWatermark"] = tagWatermark;

                context.Session["ExportSettings_" + exportkey] = exportSettings;
                return exportkey;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Stores the apply-to-all flag as "1" or "0" in the repository's user settings; it returns
        /// true whenever no exception occurs.
        /// </summary>
        [WAWebMethod]
        public bool SetMultiExportApplyToAll(string dbname, bool value)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = session.ConnectionManager.GetRepositoryByName(dbname);
                var settings = session.ConnectionManager.GetUserSettings(db);
                settings[UserSettings.UserSettingsKeyString.MultiExportApplyAllState] = value ? "1" : "0";
                return true;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        /// <summary>
        /// Adds a briefcase export option to the session and returns the integer the session
        /// assigns it.
        /// </summary>
        [WAWebMethod]
        public int SetBriefcaseExportOptions(string dbname, string downloadName, bool applyPassword, string passwordString, bool signAfterExport, bool browserCanSign)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase db = session.ConnectionManager.GetRepositoryByName(dbname);
                // Signing is recorded only when both signAfterExport and browserCanSign are true.
                int briefcaseExportOptionSession = session.AddBriefcaseExportOption(new BriefcaseExportOption(downloadName, applyPassword, passwordString, signAfterExport ? browserCanSign : false));
                // The signing preference is saved as "Yes" or "No" only when the browser can sign,
                // so a browser that cannot sign leaves the stored preference as it was.
                if (browserCanSign)
                {
                    var settings = session.ConnectionManager.GetUserSettings(db);
                    settings[UserSettings.UserSettingsKeyString.SignBriefcaseOnExport] = signAfterExport ? "Yes" : "No";
                }
                return briefcaseExportOptionSession;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public void DeleteBriefcaseLog(string token)
        {
            try
            {
                // Builds the log path from the temp directory and a subpath derived from the
                // session ID and token, then deletes the file only if it exists.
                string repositoryName = Configuration.GetTempDirectoryPath();
                string subdir = StringUtil.GetLogPathByToken(context.Session.SessionID, token);
                string dir = System.IO.Path.Combine(repositoryName, subdir);
                if (System.IO.File.Exists(dir))
                {
                    System.IO.File.Delete(dir);
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Standardize(ex);
            }
        }
    }
}
