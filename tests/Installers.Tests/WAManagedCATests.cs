using System;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;
using WAManagedCA;

namespace Installers.Tests
{
    public class WAManagedCATests
    {
        [Fact]
        public void EnableASPNETExtensionIIS6StopsAtTheMetabaseAndFails()
        {
            Session session = new Session();
            session["CustomActionData"] = "ASP.NET v4.0.30319";

            Assert.ThrowsAny<Exception>(() => CustomActions.EnableASPNETExtensionIIS6(session));
            Assert.Equal(new[] { "Enter EnableASPNETExtensionIIS6", "ASPNET Extension Name:ASP.NET v4.0.30319" }, session.LogLines);
        }

        [Fact]
        public void RegisterXMLScriptMapStopsAtTheMetabaseAndFails()
        {
            Session session = new Session();

            Assert.ThrowsAny<Exception>(() => CustomActions.RegisterXMLScriptMap(session));
            Assert.Equal(new[] { "Enter RegisterXMLScriptMap" }, session.LogLines);
        }

        [Fact]
        public void EnableHttpCompressionIIS6LogsTheFailureAndSucceeds()
        {
            Session session = new Session();

            // The failure is caught, logged and turned into Success, unlike the two actions above
            // that let it escape.
            Assert.Equal(ActionResult.Success, CustomActions.EnableHttpCompressionIIS6(session));
            Assert.Equal(new[] { "Enter EnableHttpCompressionIIS6", "EnableHttpCompressionIIS6Ex Failed", "Finished EnableHttpCompressionIIS6" }, session.LogLines);
        }

        [Fact]
        public void SetDUPutsTheUsersSidIntoSetPermsSid()
        {
            Session session = new Session();
            // NETWORK SERVICE has the well-known SID S-1-5-20 on every Windows machine, so the
            // expected value does not depend on the host.
            session["LOGIN_USERNAME"] = @"NT AUTHORITY\NETWORK SERVICE";
            Assert.Equal(ActionResult.Success, CustomActions.SetDU(session));
            Assert.Equal("S-1-5-20", session["SET_PERMS_SID"]);
            Assert.Contains("SET_PERMS_SID:S-1-5-20", session.LogLines);

            // A name that does not map is logged and leaves the property as it was.
            session["LOGIN_USERNAME"] = @"NOSUCHDOMAIN\nobody";
            Assert.Equal(ActionResult.Success, CustomActions.SetDU(session));
            Assert.Equal("S-1-5-20", session["SET_PERMS_SID"]);
            Assert.Contains(session.LogLines, l => l.StartsWith("SetUserDomain_Perms failed: "));

            // No name clears it.
            session["LOGIN_USERNAME"] = "";
            Assert.Equal(ActionResult.Success, CustomActions.SetDU(session));
            Assert.Equal("", session["SET_PERMS_SID"]);
            // Only the last two lines are checked, because the log still holds the lines of the
            // two earlier calls.
            Assert.Equal(new[] { "SetUserDomain_Perms unable to find username", "Exit SetUserDomain_Perms" }, session.LogLines.Skip(session.LogLines.Count - 2));
        }

        [Fact]
        public void SetPermTrimsQuotesChecksItsArgumentsAndLogsWhyItStops()
        {
            // A fresh random folder keeps runs apart. Directory.Delete without recursion throws if
            // SetPerm left anything inside it.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                Session session = new Session();
                session["SET_PERMS_FOLDER"] = "\"" + folder + "\"";
                // The quotes around the folder are trimmed before it is logged. The missing SID
                // logs as "sid:" and stops the action, which still returns Success.
                Assert.Equal(ActionResult.Success, CustomActions.SetPerm(session));
                Assert.Equal(new[] { "Enter SetFolderPermissionsEx", "folder:" + folder, "sid:", "some of the arguments are empty", "Exit SetFolderPermissionsEx" }, session.LogLines);

                session = new Session();
                session["SET_PERMS_FOLDER"] = folder;
                session["SET_PERMS_SID"] = "not a sid";
                CustomActions.SetPerm(session);
                // The log runs Enter, folder, sid, then this line; "not a sid" fails on the next
                // step, before "Got SecurityIdentifier".
                Assert.Equal("Has Folder + SID", session.LogLines[3]);
                Assert.StartsWith("SetFolderPermissionsEx failed: ", session.LogLines[4]);

                // A well-formed SID gets as far as reading the folder's rights, which Mono does not support.
                session = new Session();
                session["SET_PERMS_FOLDER"] = folder;
                // Quotes are trimmed from the SID too, so the log at index 2 shows it bare and
                // parsing it succeeds at index 4.
                session["SET_PERMS_SID"] = "\"S-1-5-21-1-2-3-1001\"";
                CustomActions.SetPerm(session);
                Assert.Equal("sid:S-1-5-21-1-2-3-1001", session.LogLines[2]);
                Assert.Equal("Got SecurityIdentifier", session.LogLines[4]);
                Assert.StartsWith("SetFolderPermissionsEx failed: ", session.LogLines[5]);
                Assert.Equal("Exit SetFolderPermissionsEx", session.LogLines.Last());
            }
            finally
            {
                Directory.Delete(folder);
            }
        }
    }
}
