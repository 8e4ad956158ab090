using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using DocumentProcessor91;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common.DpsIntegration
{
    public enum ExtractState
    {
        Running,
        Completed,
        Failed,
        Cancelled
    }

    /// <summary>
    /// How far a text extraction has got.
    /// </summary>
    public class ExtractProgress
    {
        public ExtractState importState;
        public int documentsDone;
        public int documentsTotal;
        public string errorMessage;
    }

    /// <summary>
    /// Puts the text of documents' electronic files on their pages, in the background; each run
    /// is followed by its token.
    /// </summary>
    public class TextExtractManager
    {
        /// <summary>
        /// One process-wide instance. Runs of all sessions share m_runs and are told apart only by
        /// their tokens.
        /// </summary>
        private static readonly TextExtractManager s_instance = new TextExtractManager();
        private readonly Dictionary<string, ExtractProgress> m_runs = new Dictionary<string, ExtractProgress>();

        public static TextExtractManager Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Starts the extraction of one document; the result holds its "token".
        /// </summary>
        public Dictionary<string, object> StartTextExtract(string repositoryName, int documentId)
        {
            return new Dictionary<string, object> { { "token", StartTextExtractIFilter(repositoryName, new[] { documentId }) } };
        }

        /// <summary>
        /// Starts the extraction of the documents and returns its token.
        /// </summary>
        public string StartTextExtractIFilter(string repositoryName, int[] documentIds)
        {
            // The repository is resolved here, on the request thread. The worker only receives the
            // database.
            LFDatabase db = WebAccessSession.GetSessionObject().ConnectionManager.GetRepositoryByName(repositoryName);
            string token = Guid.NewGuid().ToString("N");
            ExtractProgress progress = new ExtractProgress { importState = ExtractState.Running, documentsTotal = documentIds.Length };
            lock (m_runs)
            {
                // The run is registered before the work is queued, so a status query made right
                // after the token is returned finds it.
                m_runs[token] = progress;
            }
            ThreadPool.QueueUserWorkItem(state => Extract(db, documentIds, progress));
            return token;
        }

        public ExtractProgress GetCompletionStatus(string token)
        {
            lock (m_runs)
            {
                ExtractProgress progress;
                if (!m_runs.TryGetValue(token ?? string.Empty, out progress))
                {
                    throw new ArgumentException("Unknown text extraction.", "token");
                }
                // A finished, failed or cancelled run is forgotten on its first status read. Any
                // later call with that token throws ArgumentException.
                if (progress.importState != ExtractState.Running)
                {
                    m_runs.Remove(token);
                }
                return progress;
            }
        }

        /// <summary>
        /// The process that runs the extraction (this one).
        /// </summary>
        public int GetProcessID(string token)
        {
            // Throws on an unknown token. Extraction runs on this process's thread pool, so its ID
            // is the current process's.
            GetProgress(token);
            return Process.GetCurrentProcess().Id;
        }

        /// <summary>
        /// Stops the extraction after the document in hand.
        /// </summary>
        public void CancelTextExtract(string token)
        {
            ExtractProgress progress = GetProgress(token);
            // This is the same lock the worker takes, so a cancel never overwrites Completed or
            // Failed.
            lock (progress)
            {
                if (progress.importState == ExtractState.Running)
                {
                    progress.importState = ExtractState.Cancelled;
                }
            }
        }

        private ExtractProgress GetProgress(string token)
        {
            lock (m_runs)
            {
                ExtractProgress progress;
                if (!m_runs.TryGetValue(token ?? string.Empty, out progress))
                {
                    throw new ArgumentException("Unknown text extraction.", "token");
                }
                return progress;
            }
        }

        private static void Extract(LFDatabase db, int[] documentIds, ExtractProgress progress)
        {
            try
            {
                foreach (int id in documentIds)
                {
                    lock (progress)
                    {
                        // Checked before each document, so a cancel waits for the document being
                        // extracted to finish. Returning here leaves the state Cancelled.
                        if (progress.importState != ExtractState.Running)
                        {
                            return;
                        }
                    }
                    new TextExtractorClass().ExtractText(db.GetEntryByID(id), 1, Import_Page_Action.IPA_Overwrite);
                    lock (progress)
                    {
                        progress.documentsDone++;
                    }
                }
                lock (progress)
                {
                    progress.importState = ExtractState.Completed;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                lock (progress)
                {
                    progress.errorMessage = e.Message;
                    progress.importState = ExtractState.Failed;
                }
            }
        }
    }
}
