using System;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;
using ATManagedCA;

namespace Installers.Tests
{
    public class ATManagedCATests
    {
        /// <summary>
        /// Each IIS 6 test expects the exception to escape and the log to stop at the given lines,
        /// so any log line added before the metabase call breaks these tests.
        /// </summary>
        [Fact]
        public void EnableASPNETExtensionIIS6StopsAtTheMetabaseAndFails()
        {
            Session session = new Session();
            session["CustomActionData"] = "ASP.NET v4.0.30319";

            // The metabase call has no catch of its own, so the installer sees the action fail.
            Assert.ThrowsAny<Exception>(() => CustomActions.EnableASPNETExtensionIIS6(session));
            // The extension name comes from CustomActionData and is logged just before the
            // metabase call.
            Assert.Equal(new[] { "Enter EnableASPNETExtension", "ASPNET Extension Name:ASP.NET v4.0.30319" }, session.LogLines);
        }

        [Fact]
        public void EnableHttpCompressionIIS6StopsAtTheMetabaseAndFails()
        {
            Session session = new Session();

            Assert.ThrowsAny<Exception>(() => CustomActions.EnableHttpCompressionIIS6(session));
            Assert.Equal(new[] { "Enter EnableHttpCompressionIIS6" }, session.LogLines);
        }

        [Fact]
        public void CleanupVirtualDirectoriesIIS6LogsEachDirectoryAndSucceeds()
        {
            Session session = new Session();

            // A failure for each of the three directories is only logged, so the action still
            // returns Success and writes its exit line.
            Assert.Equal(ActionResult.Success, CustomActions.CleanupVirtualDirectoriesIIS6(session));
            Assert.Equal("Enter CleanupVirtualDirectoriesIIS6", session.LogLines.First());
            Assert.Equal("Exit CleanupVirtualDirectoriesIIS6", session.LogLines.Last());
            foreach (string name in new[] { "AuditTrail", "AuditTrailConfig", "AuditTrailDocumentation" })
            {
                Assert.Contains("Checking " + name, session.LogLines);
                Assert.Contains(session.LogLines, l => l.StartsWith("Message during CleanupVirtualDirectoriesIIS6 for " + name + ": "));
            }
        }

        [Fact]
        public void CleanupVirtualDirectoriesIIS7RunsAppcmdPerDirectoryWithQuotesStripped()
        {
            Session session = new Session();
            // The quotes in the site name are stripped, so the command line carries "My Web
            // Site/<name>" inside one pair of quotes.
            session["DEFAULTWEBSITENAME"] = "My \"Web\" Site";

            Assert.Equal(ActionResult.Success, CustomActions.CleanupVirtualDirectoriesIIS7(session));
            Assert.Equal("Exit CleanupVirtualDirectoriesIIS7", session.LogLines.Last());
            foreach (string name in new[] { "AuditTrail", "AuditTrailConfig", "AuditTrailDocumentation" })
            {
                Assert.Contains(session.LogLines, l => l.StartsWith("\tlaunching ") && l.EndsWith(@"inetsrv\appcmd.exe delete app ""My Web Site/" + name + @""""));
                // appcmd.exe is not on this machine: the start fails and is only logged.
                Assert.Contains(session.LogLines, l => l.StartsWith("Message during CleanupVirtualDirectoriesIIS7 for " + name + ": "));
            }
        }
    }
}
