/*
 * Manages a multi-file upload across web calls, keeping every piece of state in the ASP.NET
 * session under fixed keys so it survives between requests from the same client. ImportSetup
 * resets the two queues and the file counter. Upload then receives each file in chunks through
 * UploadManager, and on a file's last chunk AddToken classifies it and queues an entry. The client
 * drains the queues with GetUploadedMsgEntry and GetUploadedNonMsgEntry, and uses SetComplete and
 * IsCompleted to share a finished flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Obnevio.WebAccess.Common;
using LFSO91Lib;
using System.Web;
using System.Web.Services;
using Obnevio.WebAccess.Common.Scanning;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;


namespace Obnevio.WebAccess
{
    [WebService(Namespace = "http://www.obnevio.com/webservices/webaccess8/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class MFUWebService : WebService
    {
        /// <summary>
        /// Reads false when the key is missing or holds a non-bool, so IsCompleted before any
        /// SetComplete reports false.
        /// </summary>
        private bool m_complete
        {
            get { object v = Session["MFUWebService.m_complete"]; return v is bool && (bool)v; }
            set { Session["MFUWebService.m_complete"] = value; }
        }
        /// <summary>
        /// Stays null until ImportSetup stores a list, so ImportSetup must run in the session
        /// before AddToken or either Get method touches it.
        /// </summary>
        private List<UploadedEntry> uploadedMSGTokens // holds MSG tokens
        {
            get { return Session["MFUWebService.uploadedMSGTokens"] as List<UploadedEntry>; }
            set { Session["MFUWebService.uploadedMSGTokens"] = value; }
        }
        private List<UploadedEntry> uploadednonMSGTokens // holds non-MSG tokens
        {
            get { return Session["MFUWebService.uploadednonMSGTokens"] as List<UploadedEntry>; }
            set { Session["MFUWebService.uploadednonMSGTokens"] = value; }
        }
        /// <summary>
        /// Reads 0 when absent; it counts whole files queued since the last ImportSetup, not
        /// chunks.
        /// </summary>
        private int totalUploads
        {
            get { object v = Session["MFUWebService.totalUploads"]; return v is int ? (int)v : 0; }
            set { Session["MFUWebService.totalUploads"] = value; }
        }


        #region Service Methods

        [WebMethod(true)]
        public ScanningDataResult<bool> IsCompleted()
        {
            return new ScanningDataResult<bool>() { Success = true, Result = m_complete };
        }

        /// <summary>
        /// Use to identify when upload is complete
        /// </summary>
        [WebMethod(true)]
        public ScanningResult SetComplete(bool b)
        {
            // Kept in the session so a later IsCompleted call from the same client sees this
            // value.
            m_complete = b;
            ScanningResult result = ScanningResult.Default;
            return result;
        }

        /// <summary>
        /// Add a new entry to the appropriate token list
        /// </summary>
        private void AddToken(string token, string repo, string filename, string folderID)
        {
            UploadedEntry newToken = new UploadedEntry();
            newToken.token = token;
            newToken.folderid = folderID;
            // Splits at the last period, so "report.final.pdf" gives fileext ".pdf" and filename
            // "report.final"; ".msg" gives an empty filename; a name with no period gets an empty
            // extension.
            int period = filename.LastIndexOf('.');
            if (period >= 0)
            {
                newToken.fileext = filename.Substring(period);
                newToken.filename = filename.Remove(period);
            }
            else
            {
                newToken.fileext = string.Empty;
                newToken.filename = filename;
            }

            WebAccessSession webSession = WebAccessSession.GetSessionObject();
            LFDatabase db = webSession.ConnectionManager.GetRepositoryByName(repo);
            Obnevio.WebAccess.Common.UserSettings.UserSettings settings = webSession.ConnectionManager.GetUserSettings(db);
            // The user's conversion list for this repository is passed, with the full file name,
            // to decide the document type.
            String conversion = settings["[OPTIONS]ImportConversionList"]; // user-defined file types to import as obnevio documents
            newToken.filetype = FileImportType.getDocumentType(filename, conversion);

            // Only the exact extensions ".msg" and ".MSG" go to the MSG queue; mixed case such as
            // ".Msg" lands in the non-MSG queue.
            if (newToken.fileext.Equals(".msg") || newToken.fileext.Equals(".MSG"))
            {
                Obnevio.WebAccessHandlers.ImportService i = new Obnevio.WebAccessHandlers.ImportService();
                // Entries with attachments go to the head, so the last one added with attachments
                // is handed out first; the others keep arrival order behind them.
                if (i.HasAttachment(newToken.token)) // inserts msg tokens with attachment at front of list so they're uploaded first
                    uploadedMSGTokens.Insert(0, newToken);
                else
                    uploadedMSGTokens.Add(newToken);
            }
            else
                uploadednonMSGTokens.Add(newToken);

            // Incremented once per finished file, because AddToken runs only for a file's last
            // chunk.
            totalUploads++;           
        }

        /// <summary>
        /// Return the entry about an uploaded msg file if one exists
        /// </summary>
        [WebMethod(true)]
        public UploadedEntry GetUploadedMsgEntry()
        {
            UploadedEntry returnItem = null;
            int totalCount = uploadednonMSGTokens.Count + uploadedMSGTokens.Count;
            // Returns null when the MSG queue is empty; otherwise it removes and returns the head.
            if (totalCount > 0 && uploadedMSGTokens.Count > 0)
            {
                returnItem = uploadedMSGTokens[0];
                uploadedMSGTokens.RemoveAt(0);
                // numOfTokens is the total queued since setup, not what remains: with three files
                // queued, every entry handed out reports 3.
                returnItem.numOfTokens = totalUploads;
            }
            return returnItem;
        }


        /// <summary>
        /// Return the entry about an uploaded non-msg file if one exists
        /// </summary>
        [WebMethod(true)]
        public UploadedEntry GetUploadedNonMsgEntry()
        {
            UploadedEntry returnItem = null;
            int totalCount = uploadednonMSGTokens.Count + uploadedMSGTokens.Count;
            // Hands out non-MSG entries first-in, first-out; returns null once that queue is
            // empty.
            if (totalCount > 0 && uploadednonMSGTokens.Count > 0)
            {
                returnItem = uploadednonMSGTokens[0];
                uploadednonMSGTokens.RemoveAt(0);
                returnItem.numOfTokens = totalUploads;
            }
            return returnItem;
        }

        [WebMethod(EnableSession = true)]
        public ScanningImportPageResult Upload(ScanningFileImportData file, string repositoryName, string fileName, string folderID)
        {
            ConnectionManager connMan = ConnectionManager.GetConnectionManager(Session);
            LFDatabase repository;
            repository = connMan.GetRepositoryByName(repositoryName);

            bool lastPart = true;

            UploadManager uploadMan = UploadManager.Instance;

            ScanningFileImportData[] fileArray = new ScanningFileImportData[]{
                file};

            ExtendImportTimers(fileArray);

            // The first chunk arrives without a token, so CreateFile starts a stored file and
            // returns the token the client must send with each later chunk; later chunks are
            // appended by WriteFile, whose returned token replaces the old one.
            if (string.IsNullOrEmpty(file.Token))
            {
                //No token, create a file to store the data in
                file.Token = uploadMan.CreateFile(file.Data, file.Length, fileName, Session.SessionID, TimeSpan.Zero);
            }
            else
            {
                //Append the data to the file
                file.Token = uploadMan.WriteFile(file.Token, file.Data, file.Length);
            }

            // A file counts as finished on the first chunk whose MoreData is false.
            if (true == file.MoreData)
            {
                lastPart = false;
            }

            if (lastPart)
            {
                // The timer is extended again after the final write, then the file is queued
                // exactly once.
                ExtendImportTimers(fileArray);
                AddToken(file.Token, repositoryName, fileName, folderID);
            }

            // The result carries the token back so the client can send it with its next chunk.
            ScanningImportPageResult result = new ScanningImportPageResult(null, file.Token, null);
            return result;
        }

        /// <summary>
        /// Extends each non-null file's timer by the same fixed span; Upload calls it on every
        /// chunk so a stored file stays alive between parts.
        /// </summary>
        private static void ExtendImportTimers(params ScanningFileImportData[] files)
        {
            //HACK: To make sure that no timeout happens while waiting for
            //scanning to finish, each data we get, extend the timeout of
            //the import job

            if (files == null) return;

            UploadManager uploadMan = UploadManager.Instance;

            TimeSpan timeout = TimeSpan.FromSeconds(15);
            for (int i = 0; i < files.Length; i++)
            {
                if (null != files[i])
                {
                    uploadMan.ExtendFileTimer(files[i].Token, timeout);
                }
            }
        }

        /// <summary>
        /// Called on launch of MFU window. Clear the lists from previous uploads, return negotiation values
        /// </summary>
        [WebMethod(true)]
        public NegotiationValues ImportSetup(string repository, string user, string folderID)
        {
            // Fresh lists replace any left from an earlier upload; m_complete is not reset here
            // and keeps its last value.
            uploadednonMSGTokens = new List<UploadedEntry>();
            uploadedMSGTokens = new List<UploadedEntry>();
            PluginService test = new PluginService();
            totalUploads = 0;
            return test.GetNegotiationInfo(repository, user, folderID);
        }
        #endregion
    }

    /// <summary>
    /// Holds relevant import info. Used for JSON serialization
    /// </summary>
    public class UploadedEntry
    {
        /// <summary>
        /// Token returned by UploadManager when the file's first chunk was stored.
        /// </summary>
        public string token;
        public int numOfTokens;
        public string filetype;
        public string filename;
        public string fileext;
        public string folderid;
    }
}
