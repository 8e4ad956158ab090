// Stands in for Enterprise Library's Microsoft.Practices.EnterpriseLibrary.Logging (Logger, Tracer):
// log entries go to the System.Diagnostics.Trace listeners (set them in the app's config file), under
// their category.
using System;
using System.Diagnostics;
using System.Globalization;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public static class Logger
    {
        /// <summary>True while any trace listener would receive the entries.</summary>
        public static bool IsLoggingEnabled()
        {
            return Trace.Listeners.Count > 0;
        }

        public static void Write(object message, string category)
        {
            Write(message, category, -1, 1, TraceEventType.Information);
        }

        public static void Write(object message, string category, int priority, int eventId, TraceEventType severity)
        {
            string text = string.Format(CultureInfo.InvariantCulture, "{0:u} {1} (priority {2}, event {3}): {4}",
                DateTime.UtcNow, severity, priority, eventId, message);
            Trace.WriteLine(text, category);
        }
    }

    /// <summary>
    /// Logs the start of an operation under its category, and its end with the time taken when disposed.
    /// </summary>
    public class Tracer : IDisposable
    {
        private readonly string operation;
        private readonly Stopwatch watch = Stopwatch.StartNew();
        private bool disposed;

        public Tracer(string operation)
        {
            this.operation = operation;
            Logger.Write("Start Trace: " + operation, operation, 5, 1, TraceEventType.Start);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                Logger.Write(string.Format(CultureInfo.InvariantCulture, "End Trace: {0} ({1} ms)", operation, watch.ElapsedMilliseconds),
                    operation, 5, 1, TraceEventType.Stop);
            }
        }
    }
}
