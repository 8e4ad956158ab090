using System;
using System.Diagnostics;
using System.IO;
using Obnevio.Workflow;
using Xunit;

namespace Workflow.Tests.Runtime
{
    public class LoggingTests
    {
        [Fact]
        public void ActivityErrorsAreLoggedOnce()
        {
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            // Attaching a listener to Trace captures what WfLog writes; the finally block removes
            // it so later output does not land in this writer.
            Trace.Listeners.Add(listener);
            try
            {
                var error = new InvalidOperationException("Template 'Invoice' is missing");
                WfLog.HandleActivityError(error);
                // The same error object is passed twice but must appear only once.
                WfLog.HandleActivityError(error);
                WfLog.Trace("Step {0} done", 3);
                // Flush so everything written reaches the StringWriter before it is read.
                listener.Flush();

                string text = log.ToString();
                Assert.Equal(1, CountOf(text, "ActivityErrors:"));
                Assert.Contains("<Message>Template 'Invoice' is missing</Message>", text);
                Assert.Contains("Trace:", text);
                Assert.Contains("Step 3 done", text);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        private static int CountOf(string text, string part)
        {
            // Removing every copy shortens the text by count times length: "ab ab" loses 4 of 5
            // characters for "ab", 4 / 2 = 2. An empty part divides by zero.
            return (text.Length - text.Replace(part, string.Empty).Length) / part.Length;
        }
    }
}
