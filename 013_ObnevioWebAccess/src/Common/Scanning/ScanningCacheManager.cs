using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Scanning
{
    /// <summary>
    /// What the scanning service keeps between calls: in the session the document being scanned
    /// into and the uploads in progress; the login cache, versions and RSA key as
    /// <see cref="SessionInfo"/> keeps them.
    /// </summary>
    public static class ScanningCacheManager
    {
        /// <summary>
        /// Each value lives in the session under one of these keys; the ClearCachedDocument
        /// overload that takes a session reads the same keys, so both must agree.
        /// </summary>
        private const string DocumentKey = "Scanning.CachedDocument";
        private const string ScanEntryKey = "Scanning.CachedScanEntry";
        private const string KeyPairKey = "Scanning.CachedKeyPair";
        private const string ImportPageKey = "Scanning.ImportPageCache";

        public static string UnknownVersion
        {
            get { return SessionInfo.UnknownVersion; }
        }

        public static string WebAccessVersion
        {
            get { return SessionInfo.WebAccessVersion; }
        }

        public static void CacheVersion(string key, Assembly asm)
        {
            SessionInfo.CacheVersion(key, asm);
        }

        public static string GetVersion(ConnectionManager manager, string repository)
        {
            return SessionInfo.GetVersion(manager, repository);
        }

        public static void CacheLogin(string userName, string encryptedPassword)
        {
            SessionInfo.CacheLogin(userName, encryptedPassword);
        }

        public static bool RetrieveCachedLogin(out string userName, out string encryptedPassword)
        {
            return SessionInfo.RetrieveCachedLogin(out userName, out encryptedPassword);
        }

        public static void ClearLoginCache()
        {
            SessionInfo.ClearLoginCache();
        }

        public static RSACryptoServiceProvider RetrieveRsaProvider(HttpApplicationState application)
        {
            return SessionInfo.RetrieveRsaProvider(application);
        }

        public static void ClearRsaProvider(HttpApplicationState application)
        {
            SessionInfo.ClearRsaProvider(application);
        }

        private static HttpSessionState Session
        {
            // HttpContext.Current exists only during a request, so these properties need one; the
            // overloads that take a session do not.
            get { return HttpContext.Current.Session; }
        }

        /// <summary>The document pages are scanned into, or null.</summary>
        public static LFDocument CachedDocument
        {
            get { return Session[DocumentKey] as LFDocument; }
            set { Session[DocumentKey] = value; }
        }

        /// <summary>The id of the entry to scan into, or -1.</summary>
        public static int CachedScanEntry
        {
            // The "as int?" cast yields null when nothing is stored, so -1 means no entry has been
            // chosen.
            get { return Session[ScanEntryKey] as int? ?? -1; }
            set { Session[ScanEntryKey] = value; }
        }

        public static LFSigningKeyPair CachedKeyPair
        {
            get { return Session[KeyPairKey] as LFSigningKeyPair; }
            set { Session[KeyPairKey] = value; }
        }

        /// <summary>The tokens of the files whose parts are still being sent.</summary>
        public static HashSet<string> ImportPageCache
        {
            get
            {
                // Two requests of one session can arrive together; locking around create-and-store
                // keeps one from replacing the set the other already stored. The lock covers only
                // this lookup, not later use of the set.
                lock (Session.SyncRoot)
                {
                    HashSet<string> cache = Session[ImportPageKey] as HashSet<string>;
                    if (cache == null)
                    {
                        cache = new HashSet<string>();
                        Session[ImportPageKey] = cache;
                    }
                    return cache;
                }
            }
        }

        /// <summary>Makes the entry the one scanned into.</summary>
        public static void CacheDocument(LFDatabase repository, int entryId)
        {
            // The cast throws if the entry is not a document. The scan entry is set only
            // afterwards, so it stays as it was when the cast fails.
            CachedDocument = (LFDocument)repository.GetEntryByID(entryId);
            CachedScanEntry = entryId;
        }

        public static void ClearCachedDocument()
        {
            ClearCachedDocument(Session, true, null);
        }

        /// <summary>Forgets the document scanned into if it is that entry.</summary>
        public static void ClearCachedDocument(HttpSessionState session, int entryId)
        {
            ClearCachedDocument(session, true, entryId);
        }

        /// <param name="clearScanEntry">whether the entry to scan into is forgotten too</param>
        /// <param name="entryId">only that entry's document is forgotten; null for any</param>
        public static void ClearCachedDocument(HttpSessionState session, bool clearScanEntry, int? entryId)
        {
            LFDocument document = session[DocumentKey] as LFDocument;
            int scanEntry = session[ScanEntryKey] as int? ?? -1;
            // With an id, nothing is cleared unless the cached document or the scan entry matches
            // it. For example, with document 12 cached, scan entry 7 and entryId 7, the document
            // is still removed. Without an id, the document is always cleared.
            if (entryId.HasValue && (document == null || document.ID != entryId.Value) && scanEntry != entryId.Value)
            {
                return;
            }
            session.Remove(DocumentKey);
            if (clearScanEntry)
            {
                session.Remove(ScanEntryKey);
            }
        }
    }

    /// <summary>
    /// Traces one scanning service call: its arguments, timed steps and result, at debug level.
    /// </summary>
    public class ScanningDebug : IDisposable
    {
        private static int s_verbose;
        private readonly string m_call;
        private readonly Stopwatch m_watch = Stopwatch.StartNew();

        public ScanningDebug(params object[] arguments)
        {
            // Frame 1 is the method that created this tracer, so the trace is labelled with the
            // service call. GetMethod can return null, which is shown as "?".
            StackFrame caller = new StackFrame(1);
            // A null argument array prints as "()".
            m_call = string.Format("{0}({1})", caller.GetMethod() == null ? "?" : caller.GetMethod().Name, string.Join(", ", (arguments ?? new object[0]).Select(a => Convert.ToString(a))));
        }

        public ScanningResult Result { get; set; }

        /// <summary>A secret shown as stars in the trace.</summary>
        public static string FormatSensitive(string value)
        {
            // Only the length stays visible; null and empty are returned unchanged.
            return string.IsNullOrEmpty(value) ? value : new string('*', value.Length);
        }

        public static void LogScanningMessage(string message)
        {
            Logger.LogMessage(Logger.LogLevel.Debug, "Scanning: {0}", message);
        }

        /// <summary>Calls that ask for a cached scan entry are traced in detail.</summary>
        public static void ProcessNegotationOptions(ScanningNegotiationOptions options)
        {
            // The flag is static, so the last negotiation turns step tracing on or off for every
            // call in the application until the next one.
            Interlocked.Exchange(ref s_verbose, (options & ScanningNegotiationOptions.CacheScanEntry) != 0 ? 1 : 0);
        }

        /// <summary>Times a step until disposed.</summary>
        public IDisposable StartStopWatch(string step)
        {
            return new Step(this, step);
        }

        public void Dispose()
        {
            // The summary line is written whether or not step tracing is on.
            Logger.LogMessage(Logger.LogLevel.Debug, "Scanning: {0} took {1} ms, {2}", m_call, m_watch.ElapsedMilliseconds,
                Result == null ? "no result" : (Result.Success ? "succeeded" : "failed: " + string.Join("; ", Result.Errors)));
        }

        private sealed class Step : IDisposable
        {
            private readonly ScanningDebug m_debug;
            private readonly string m_step;
            private readonly Stopwatch m_watch = Stopwatch.StartNew();

            public Step(ScanningDebug debug, string step)
            {
                m_debug = debug;
                m_step = step;
            }

            public void Dispose()
            {
                // Steps are written only while the last negotiation asked for a cached scan entry.
                if (s_verbose == 1)
                {
                    LogScanningMessage(string.Format("{0}: {1} took {2} ms", m_debug.m_call, m_step, m_watch.ElapsedMilliseconds));
                }
            }
        }
    }

    /// <summary>
    /// Counts scanning activity since the application started.
    /// </summary>
    public static class ScanningPerformance
    {
        /// <summary>
        /// Concurrent requests update these counters, hence the Interlocked calls.
        /// </summary>
        private static long s_logins, s_documents, s_pagesImported, s_pagesEnded;


        public static void NotifyScanningLogin()
        {
            Interlocked.Increment(ref s_logins);
        }

        public static void NotifyScanningLogout()
        {
            // Logins counts sessions currently logged in: each logout takes one away.
            Interlocked.Decrement(ref s_logins);
        }

        public static void NotifyDocumentCreated()
        {
            Interlocked.Increment(ref s_documents);
        }

        public static void NotifyPageImport(int count)
        {
            Interlocked.Add(ref s_pagesImported, count);
        }

        public static void NotifyPageImportEnded(int count)
        {
            Interlocked.Add(ref s_pagesEnded, count);
        }
    }
}
