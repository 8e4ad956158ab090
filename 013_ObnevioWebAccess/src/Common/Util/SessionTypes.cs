using System;
using System.Collections.Generic;
using System.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>A value that is forgotten a number of minutes after it was set.</summary>
    public class CachedValue<T> where T : class
    {
        readonly TimeSpan m_lifetime;
        T m_value;
        DateTime m_set;

        public CachedValue(int minutes)
        {
            m_lifetime = TimeSpan.FromMinutes(minutes);
        }

        public T Value
        {
            get { return m_value != null && DateTime.Now - m_set < m_lifetime ? m_value : null; }
            set { m_value = value; m_set = DateTime.Now; }
        }
    }

    /// <summary>Page images rendered for the document viewer, by document.</summary>
    public class DocviewImageCache
    {
        readonly Dictionary<string, byte[]> m_images = new Dictionary<string, byte[]>();

        internal void Put(int documentId, string key, byte[] image)
        {
            lock (m_images)
            {
                m_images[documentId + "|" + key] = image;
            }
        }

        internal byte[] Get(int documentId, string key)
        {
            lock (m_images)
            {
                byte[] image;
                return m_images.TryGetValue(documentId + "|" + key, out image) ? image : null;
            }
        }

        public void ClearCacheByDocumentID(int documentId)
        {
            lock (m_images)
            {
                foreach (string key in m_images.Keys.Where(k => k.StartsWith(documentId + "|", StringComparison.Ordinal)).ToList())
                {
                    m_images.Remove(key);
                }
            }
        }

        internal void Clear()
        {
            lock (m_images)
            {
                m_images.Clear();
            }
        }
    }

    /// <summary>A folder listing the Light pages page through.</summary>
    public class ActiveListingObject
    {
        public int ActiveListingID { get; set; }
        public LFEntryListing ActiveListing { get; set; }
        public RequiredColumnIndices ActiveListingIndices { get; set; }
        public int ActiveListingNumCols { get; set; }
    }

    /// <summary>A search result listing the Light pages page through.</summary>
    public class ActiveSearchListingObject
    {
        public LFSearchResultListing ActiveSearchListing { get; set; }
        public LFSearchListingParams ActiveSearchListingParams { get; set; }
        public RequiredColumnIndices ActiveSearchListingIndices { get; set; }
        public int ActiveSearchListingNumCols { get; set; }
        public int ActiveSearchIncrement { get; set; }
        public int ActiveSearchHitCountIndex { get; set; }
        public int ActiveSearchRankingIndex { get; set; }
    }

    /// <summary>Outcome of a long operation: 0 running, 1 finished, 2 cancelled, 3 failed.</summary>
    public enum AsynchronousBaseClass_State
    {
        AsynchronousBaseClass_State_Running,
        AsynchronousBaseClass_State_Completed,
        AsynchronousBaseClass_State_Cancelled,
        AsynchronousBaseClass_State_Error
    }

    /// <summary>How far a long operation got: its state, the items done of all, and its error.</summary>
    public class AsynchronousBaseClassResult
    {
        public AsynchronousBaseClass_State State { get; set; }
        public int Processed { get; set; }
        public int Total { get; set; }
        public string Message { get; set; }
    }

    /// <summary>A long operation of the session run on a thread of its own, found again by its token.</summary>
    public abstract class AsynchronousBaseClass : IDisposable
    {
        volatile bool m_cancel;
        System.Threading.Thread m_thread;
        WebAccessSession m_session;

        protected AsynchronousBaseClass()
        {
            Token = Guid.NewGuid().ToString("N");
            Result = new AsynchronousBaseClassResult();
        }

        public string Token { get; private set; }
        public AsynchronousBaseClassResult Result { get; private set; }
        protected bool CancelRequested { get { return m_cancel; } }

        /// <summary>Does the work; checks <see cref="CancelRequested"/> between items.</summary>
        protected abstract void Run();

        /// <summary>Keeps the operation in the session under its token (without running anything).</summary>
        internal void Register(WebAccessSession session)
        {
            m_session = session;
            session.AddAsynchronousOperation(this);
        }

        internal void Start(WebAccessSession session)
        {
            Register(session);
            m_thread = new System.Threading.Thread(() =>
            {
                try
                {
                    Run();
                    Result.State = m_cancel ? AsynchronousBaseClass_State.AsynchronousBaseClass_State_Cancelled : AsynchronousBaseClass_State.AsynchronousBaseClass_State_Completed;
                }
                catch (Exception e)
                {
                    Result.Message = ErrorHandler.Standardize(e).Message;
                    Result.State = AsynchronousBaseClass_State.AsynchronousBaseClass_State_Error;
                }
            });
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void Cancel()
        {
            m_cancel = true;
        }

        /// <summary>Stops the operation and forgets it.</summary>
        public virtual void Dispose()
        {
            m_cancel = true;
            if (m_session != null)
            {
                m_session.RemoveAsynchronousOperation(Token);
            }
        }
    }

    /// <summary>A send to the signing service that runs in the background.</summary>
    public class DocuSignTaskStatus
    {
        Exception m_exception;
        public string Token { get; set; }
        public bool InProgress { get; set; }
        public bool Success { get; set; }
        public bool Failed { get; set; }
        public void SetException(Exception exception) { m_exception = exception; }
        public Exception GetException() { return m_exception; }
    }

    /// <summary>A row of the signature validation lists.</summary>
    public class ValidateDocumentGridItem
    {
        public int ID { get; set; }
        public string DocumentName { get; set; }
        public string DocumentPath { get; set; }
        public int ValidSignatureCount { get; set; }
        public int InvalidSignatureCount { get; set; }
        public DateTime ValidationTime { get; set; }
    }

    /// <summary>Options of a briefcase export, kept until the export starts.</summary>
    public class BriefcaseExportOption
    {
        public BriefcaseExportOption(string downloadName, bool applyPassword, string password, bool signAfterExport)
        {
            DownloadName = downloadName;
            ApplyPassword = applyPassword;
            Password = password;
            SignAfterExport = signAfterExport;
        }

        /// <summary>The name the briefcase is downloaded as.</summary>
        public string DownloadName { get; private set; }
        public bool ApplyPassword { get; private set; }
        public string Password { get; private set; }
        public bool SignAfterExport { get; private set; }
        /// <summary>The export these options were used by.</summary>
        public int ExportToken { get; set; }
    }
}
