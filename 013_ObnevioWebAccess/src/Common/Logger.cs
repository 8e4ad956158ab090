using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common
{
    /// <summary>
    /// The site log (logger.log). A message is written when its level is at or below the level
    /// set in the configuration (Logging/@LogLevel, default Information).
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Order matters: a lower value is more severe, and a message is written when its level is
        /// at or below the threshold. ALWAYS is the lowest, so it passes any threshold that parses.
        /// </summary>
        public enum LogLevel
        {
            ALWAYS,
            Error,
            Information,
            Debug,
            ExtremeDetail
        }

        static readonly object s_lock = new object();

        static LoggingOptions Options
        {
            get { return (LoggingOptions)Configuration.GetConfiguration().LoggingOptions; }
        }

        static LogLevel Threshold
        {
            // Parsing ignores case, and Enum.TryParse also takes numeric strings. Empty or
            // unrecognised text falls back to Information.
            get { LogLevel level; return Enum.TryParse(Options.LogLevel, true, out level) ? level : LogLevel.Information; }
        }

        /// <summary>The log file: Logging/@LogDirectory, else beside the temp directory (which is emptied at start).</summary>
        public static string LogFilePath
        {
            get
            {
                string directory = Options.LogDirectory;
                if (string.IsNullOrEmpty(directory))
                {
                    directory = Path.Combine(Path.GetTempPath(), "WebAccessLogs");
                }
                // Runs on every write. CreateDirectory does nothing if the directory already
                // exists, so a directory removed while the site runs is made again.
                Directory.CreateDirectory(directory);
                return Path.Combine(directory, "logger.log");
            }
        }

        public static void LogMessage(LogLevel level, string format, params object[] args)
        {
            if (level > Threshold)
            {
                return;
            }
            // With no arguments the text is written as given, so braces in a plain message do not
            // cause a FormatException.
            string message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            Write(level, message);
        }

        public static void LogDebug(string message)
        {
            // Passing the message as an argument to "{0}" keeps braces in it from being read as
            // placeholders.
            LogMessage(LogLevel.Debug, "{0}", message);
        }

        public static void LogException(Exception exception)
        {
            // Exceptions skip the threshold and are always logged at Error. ThreadAbortException
            // is left out because ASP.NET raises it on Response.End and Redirect.
            if (exception == null || exception is System.Threading.ThreadAbortException)
            {
                return;
            }
            Write(LogLevel.Error, exception.ToString());
        }

        /// <summary>Records who opened a session: address and browser of the current request.</summary>
        public static void LogClientStats()
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return;
            }
            HttpRequest request = context.Request;
            LogMessage(LogLevel.Information, "Session started. Address: {0} Browser: {1}", request.UserHostAddress, request.UserAgent);
        }

        static void Write(LogLevel level, string message)
        {
            try
            {
                // The lock only serialises appends within this process.
                lock (s_lock)
                {
                    // Local time, in a fixed invariant format, for example "2000-01-31 13:05:00
                    // [Error] text".
                    File.AppendAllText(LogFilePath, string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}",
                        DateTime.Now, level, message, Environment.NewLine), Encoding.UTF8);
                }
            }
            catch (IOException)
            {
                // the log must never break a request
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
