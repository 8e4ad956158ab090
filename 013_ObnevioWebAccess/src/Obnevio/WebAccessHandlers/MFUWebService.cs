/*
 * Accepts chunked file uploads for a web session, queues each finished file as an UploadedEntry,
 * and lets the client pull queued entries back one at a time. ImportSetup must run first for a
 * session: it creates that session's two queues and zeroes its upload counter, which AddToken and
 * the Get methods rely on. Upload writes chunks through UploadManager. On the last chunk, AddToken
 * splits the name, picks the document type and routes .msg files to one queue and all other files
 * to another. All state lives in static dictionaries keyed by session ID and shared by every
 * request, so each access takes m_lock.
 */
using System;
using System.Collections.Generic;
using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Scanning;
using Obnevio.WebAccess.Common.UserSettings;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;

namespace Obnevio.WebAccessHandlers
{
    public class MFUWebService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// Single lock guarding all four dictionaries below; they are static and shared across
        /// request threads, so reads and writes both go through it.
        /// </summary>
        static readonly object m_lock = new object();
        /// <summary>
        /// Per-session completion flag; a session with no entry reads as false.
        /// </summary>
        static Dictionary<string, bool> m_complete = new Dictionary<string, bool>();
        /// <summary>
        /// Per-session queue of .msg uploads; entries with attachments sit at the front.
        /// </summary>
        static Dictionary<string, List<UploadedEntry>> uploadedMSGTokens = new Dictionary<string, List<UploadedEntry>>();
        static Dictionary<string, List<UploadedEntry>> uploadednonMSGTokens = new Dictionary<string, List<UploadedEntry>>();
        /// <summary>
        /// Count of completed uploads per session since the last ImportSetup. It is only ever
        /// incremented, so it reports how many files were uploaded, not how many remain queued.
        /// </summary>
        static Dictionary<string, int> totalUploads = new Dictionary<string, int>();

        /// <summary>
        /// Returns null when ImportSetup has not created the session's list; callers hold m_lock
        /// around both this lookup and their use of the list.
        /// </summary>
        private static List<UploadedEntry> GetSessionList(Dictionary<string, List<UploadedEntry>> lists, string sessionId)
        {
            List<UploadedEntry> list;
            lists.TryGetValue(sessionId, out list);
            return list;
        }

        /// <summary>
        /// A missing session yields the default 0 from TryGetValue.
        /// </summary>
        private static int GetSessionTotal(string sessionId)
        {
            int total;
            totalUploads.TryGetValue(sessionId, out total);
            return total;
        }

        [WAWebMethod]
        public ScanningDataResult<bool> IsCompleted()
        {
            bool complete;
            lock (m_lock)
            {
                // When SetComplete was never called for this session, complete keeps its default
                // false.
                m_complete.TryGetValue(context.Session.SessionID, out complete);
            }
            return new ScanningDataResult<bool>()
            {
                Success = true,
                Result = complete
            };
        }

        [WAWebMethod]
        public ScanningResult SetComplete(bool b)
        {
            lock (m_lock)
            {
                m_complete[context.Session.SessionID] = b;
            }
            return ScanningResult.Default;
        }

        /// <summary>
        /// Called once per file, after its last chunk. Requires ImportSetup to have created this
        /// session's lists.
        /// </summary>
        private void AddToken(string token, string repoName, string filename, string folderID)
        {
            UploadedEntry entry = new UploadedEntry();
            entry.token = token;
            entry.folderid = folderID;
            // Splits at the last dot: "q3.report.pdf" gives fileext ".pdf" and filename
            // "q3.report", while "README" gives an empty fileext and the whole name.
            int index = filename.LastIndexOf('.');
            if (index < 0)
            {
                entry.fileext = string.Empty;
                entry.filename = filename;
            }
            else
            {
                entry.fileext = filename.Substring(index);
                entry.filename = filename.Remove(index);
            }

            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(repoName);
            UserSettings settings = session.ConnectionManager.GetUserSettings(db);
            string conversionList = settings["[OPTIONS]ImportConversionList"];
            // The document type is chosen from the full original name and the user's
            // ImportConversionList setting for this repository.
            entry.filetype = FileImportType.getDocumentType(filename, conversionList);


            string sessionId = context.Session.SessionID;
            // Only the exact spellings .msg and .MSG take this branch; other casings such as .Msg
            // go to the non-MSG queue.
            if (entry.fileext.Equals(".msg") || entry.fileext.Equals(".MSG"))
            {

                ImportService importService = new ImportService();
                // Checked before taking the lock, so the lock covers only the list update.
                bool hasAttachment = importService.HasAttachment(entry.token);
                lock (m_lock)
                {
                    List<UploadedEntry> msgTokens = GetSessionList(uploadedMSGTokens, sessionId);
                    // Messages with attachments go to the front, so GetUploadedMsgEntry hands them
                    // out before messages without attachments; among messages with attachments,
                    // the last one inserted comes out first.
                    if (hasAttachment)
                    {
                        msgTokens.Insert(0, entry);
                    }
                    else
                    {
                        msgTokens.Add(entry);

                    }
                }

            }
            else
            {
                lock (m_lock)
                {
                    GetSessionList(uploadednonMSGTokens, sessionId).Add(entry);
                }
            }
            lock (m_lock)
            {
                // Counts every completed file, MSG or not; after three completed uploads the
                // counter is 3.
                totalUploads[sessionId] = GetSessionTotal(sessionId) + 1;
            }

        }

        [WAWebMethod]
        public UploadedEntry GetUploadedMsgEntry()
        {
            try
            {
                UploadedEntry entry = null;
                lock (m_lock)
                {
                    string sessionId = context.Session.SessionID;
                    List<UploadedEntry> msgTokens = GetSessionList(uploadedMSGTokens, sessionId);
                    List<UploadedEntry> nonMsgTokens = GetSessionList(uploadednonMSGTokens, sessionId);
                    int uploadsAvailable = nonMsgTokens.Count + msgTokens.Count;
                    if (uploadsAvailable > 0)
                    {
                        if (msgTokens.Count > 0)
                        {
                            // Dequeues from the front. numOfTokens carries the session's total
                            // completed count, e.g. 3 after three uploads even when this is the
                            // last entry left. The method returns null when the MSG queue is
                            // empty.
                            entry = msgTokens[0];
                            msgTokens.RemoveAt(0);
                            entry.numOfTokens = GetSessionTotal(sessionId);
                        }

                    }
                }
                return entry;

            }
            catch (Exception e)
            {
                // Any failure, including a null list when ImportSetup has not run, is rethrown in
                // standardized form.
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public UploadedEntry GetUploadedNonMsgEntry()
        {
            try
            {
                UploadedEntry entry = null;
                lock (m_lock)
                {
                    string sessionId = context.Session.SessionID;
                    List<UploadedEntry> msgTokens = GetSessionList(uploadedMSGTokens, sessionId);
                    List<UploadedEntry> nonMsgTokens = GetSessionList(uploadednonMSGTokens, sessionId);
                    int uploadsAvailable = nonMsgTokens.Count + msgTokens.Count;
                    if (uploadsAvailable > 0)
                    {
                        if (nonMsgTokens.Count > 0)
                        {
                            // Same front-of-queue removal as GetUploadedMsgEntry, but from the
                            // non-MSG queue; returns null when that queue is empty.
                            entry = nonMsgTokens[0];
                            nonMsgTokens.RemoveAt(0);
                            entry.numOfTokens = GetSessionTotal(sessionId);
                        }
                    }
                }
                return entry;

            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }


        [WAWebMethod]
        public ScanningImportPageResult Upload(ScanningFileImportData file, string repoName, string fileName, string folderID)
        {
            try
            {
                // The repository looked up here is not used further; AddToken resolves it again by
                // name on the final chunk.
                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                cm.GetRepositoryByName(repoName);
                UploadManager manager = UploadManager.Instance;

                // Runs before the write, so an in-progress file's timer is pushed out by 15
                // seconds.
                ExtendImportTimers(file);
                bool complete = true;
                // An empty token marks the first chunk, and CreateFile starts a new file and
                // returns its token. Later chunks send that token back, and WriteFile writes their
                // data to it.
                if (string.IsNullOrEmpty(file.Token))
                {
                    file.Token = manager.CreateFile(file.Data, file.Length, fileName, context.Session.SessionID, TimeSpan.Zero);
                }
                else
                {
                    file.Token = manager.WriteFile(file.Token, file.Data, file.Length);
                }

                // Only the chunk with MoreData false finishes the file; earlier chunks return
                // without queuing anything.
                if (file.MoreData)
                {
                    complete = false;
                }

                if (complete)
                {
                    // Extended again with the token now set, so the finished file's timer is
                    // pushed out before it is queued.
                    ExtendImportTimers(file);
                    AddToken(file.Token, repoName, fileName, folderID);
                }

                // The token is returned so the client can send it with the next chunk.
                ScanningImportPageResult result = new ScanningImportPageResult(null, file.Token, null);
                return result;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// A null array is ignored and null elements are skipped; each remaining file's timer gets
        /// 15 more seconds.
        /// </summary>
        static void ExtendImportTimers(params ScanningFileImportData[] files)
        {
            if (files == null)
            {
                return;
            }

            UploadManager manager = UploadManager.Instance;
            TimeSpan fifteenSeconds = TimeSpan.FromSeconds(15);

            for (int i = 0; i < files.Length; i++)
            {
                if (files[i] != null)
                {
                    manager.ExtendFileTimer(files[i].Token, fifteenSeconds);
                }
            }
        }

        [WAWebMethod]
        public NegotiationValues ImportSetup(string repoName, string user, string folderID)
        {
            try
            {
                string sessionId = context.Session.SessionID;
                lock (m_lock)
                {
                    // Replaces any earlier lists, so entries not yet fetched from a previous
                    // import in the same session are dropped. The completion flag is not reset
                    // here.
                    uploadednonMSGTokens[sessionId] = new List<UploadedEntry>();
                    uploadedMSGTokens[sessionId] = new List<UploadedEntry>();
                }
                Obnevio.WebAccess.PluginService pluginService = new Obnevio.WebAccess.PluginService();
                lock (m_lock)
                {
                    // Zeroes the counter that the GetUploaded methods report as numOfTokens.
                    totalUploads[sessionId] = 0;
                }
                return pluginService.GetNegotiationInfo(repoName, user, folderID);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }
    }
}
