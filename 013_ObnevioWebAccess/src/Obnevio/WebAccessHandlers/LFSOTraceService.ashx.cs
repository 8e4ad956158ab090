using System;
using Obnevio.WebAccess.Common;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// exposes LFSO trace operations
    /// </summary>
    public class LFSOTraceService : BaseWAIHttpHandler
    {
        /// <summary>
        /// enable LFSO tracing. Return false if the operation failed
        /// </summary>
        /// <param name="desiredLogPath">desired log path</param>
        /// <returns>false if the operation failed</returns>
        [WAWebMethod]
        public bool EnableTracing(string desiredLogPath)
        {
            IConfiguration config = Configuration.GetConfiguration();
            ILoggingOptions logging = config.LoggingOptions;

            // Enabling is refused when tracing is already on, when no path is given, or when the
            // request does not come from the local machine.
            if (logging.LFSOTracingEnabled || String.IsNullOrEmpty(desiredLogPath) || !context.Request.IsLocal)
            {
                return false;
            }

            try
            {
                LFApplication lfApp = new LFApplicationClass();
                // The library traces into a "WebAccess" subfolder. A trailing backslash is trimmed
                // so the two are joined with exactly one. The configuration keeps the path exactly
                // as the caller gave it.
                lfApp.EnableTracing(desiredLogPath.TrimEnd("\\".ToCharArray()) + "\\WebAccess");
                // The configuration is updated only after the library call succeeds. Any failure
                // returns false, and nothing is saved in that case.
                logging.LFSOTracingEnabled = true;
                logging.LFSOTracePath = desiredLogPath;
                config.Save();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// disable LFSO tracing. Return false if the operation failed
        /// </summary>
        /// <returns>false if the operation failed</returns>
        [WAWebMethod]
        public bool DisableTracing()
        {
            IConfiguration config = Configuration.GetConfiguration();
            ILoggingOptions logging = config.LoggingOptions;

            // Disabling is refused when tracing is already off or the request is not local. The
            // stored path is kept, so GetTracePath can still return it.
            if (!logging.LFSOTracingEnabled || !context.Request.IsLocal)
            {
                return false;
            }

            try
            {
                LFApplication lfApp = new LFApplicationClass();
                lfApp.DisableTracing();
                logging.LFSOTracingEnabled = false;
                config.Save();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get log path if tracing is enabled. Return null if tracing is disabled or operation failed.
        /// </summary>
        /// <returns>log path. Return null if tracing is disabled or operation failed.</returns>
        [WAWebMethod]
        public string GetTracePath()
        {
            IConfiguration config = Configuration.GetConfiguration();
            ILoggingOptions logging = config.LoggingOptions;

            if (string.IsNullOrEmpty(logging.LFSOTracePath) || !context.Request.IsLocal)
            {
                return null;
            }
            return logging.LFSOTracePath;
        }
    }
}
