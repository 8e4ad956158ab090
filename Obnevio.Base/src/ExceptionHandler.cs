namespace Obnevio
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Reports errors that are handled where they happen and shown to nobody: they go to the
    /// trace listeners, so they can be found when diagnosing.
    /// </summary>
    public static class ExceptionHandler
    {
        public static void DiagnosticException(Exception exception)
        {
            DiagnosticException(null, exception);
        }

        public static void DiagnosticException(object sender, Exception exception)
        {
            Write("Diagnostic", sender, exception);
        }

        /// <summary>
        /// An error of the user interface that is not shown to the user.
        /// </summary>
        public static void ReportSilentUIError(Exception exception)
        {
            Write("UI", null, exception);
        }

        private static void Write(string category, object sender, Exception exception)
        {
            if (exception != null)
            {
                string source = sender != null ? sender.GetType().FullName + ": " : string.Empty;
                Trace.WriteLine(source + exception, category);
            }
        }
    }
}
