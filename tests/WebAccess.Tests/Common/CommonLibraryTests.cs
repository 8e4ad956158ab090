using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LfUserSettings = Obnevio.WebAccess.Common.UserSettings.UserSettings;
using Xunit;

namespace WebAccess.Tests.Common {
    /// <summary>A site folder holding 013's Config/*.xml, and requests with a session of their own.</summary>
    static class Site {
        public static readonly string Dir = Make();

        static string Make() {
            string root = Path.GetDirectoryName(typeof(Site).Assembly.Location);
            while (!Directory.Exists(Path.Combine(root, "013_ObnevioWebAccess"))) root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            string dir = Path.Combine(Path.GetTempPath(), "WebAccessTestSite-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Config"));
            foreach (string file in Directory.GetFiles(Path.Combine(root, "013_ObnevioWebAccess", "src", "Config"), "*.xml"))
                File.Copy(file, Path.Combine(dir, "Config", Path.GetFileName(file)));
            Environment.SetEnvironmentVariable("WEBACCESS_SITE_DIR", dir);
            // the stand-in's seed is named directly: a request's web.config is not there to name it
            Environment.SetEnvironmentVariable("LFSO_SEED_FILE", Path.Combine(Path.GetDirectoryName(typeof(Site).Assembly.Location), "LFSO.seed.xml"));
            return dir;
        }

        public static HttpContext NewRequest() {
            var context = new HttpContext(new HttpRequest("", "http://localhost/WebAccess/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(Guid.NewGuid().ToString("N"),
                new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            return context;
        }

        public static ConnectionManager LogIn(string user, string password) {
            HttpContext context = NewRequest();
            ConnectionManager manager = ConnectionManager.GetConnectionManager(context.Session);
            ConnectionManager.Login(manager.GetRepositoryByNameEx("Repository", false), user, password, License_Type.ltView, context.Request, context.Response);
            return manager;
        }
    }

    public class ConnectionManagerTests {
        public ConnectionManagerTests() { Assert.NotNull(Site.Dir); }

        [Fact]
        public void LogsInThroughTheConfiguredRepositoryAndRefusesAWrongPassword() {
            HttpContext context = Site.NewRequest();
            ConnectionManager manager = ConnectionManager.GetConnectionManager(context.Session);
            Assert.Equal("Repository", manager.GetDefaultRepositoryName());
            Repository repository = manager.GetRepositoryByNameEx("Repository", false);

            var refused = Assert.Throws<COMException>(() => ConnectionManager.Login(repository, "admin", "wrong", License_Type.ltView, context.Request, context.Response));
            Assert.Equal(9010, ErrorHandler.ConvertToLfError(refused.ErrorCode));
            Assert.False(ConnectionManager.IsLoggedIn(repository));
            Assert.Equal((int)LfErrorEnum.LF_E_NOTLOGGEDIN, ErrorHandler.ConvertToLfError(Assert.Throws<ConnectionException>(() => manager.GetRepositoryByNameEx("Repository")).ErrorCode));

            Assert.True(ConnectionManager.Login(repository, "admin", "admin", License_Type.ltView, context.Request, context.Response));
            Assert.Equal("Repository", manager.GetLoggedInRepositoryName());
            Assert.Equal("admin", manager.GetRepositoryByNameEx("Repository").Conn.UserName, StringComparer.OrdinalIgnoreCase);
            Assert.Same(manager, ConnectionManager.GetConnectionManager(context.Session));

            manager.Disconnect("Repository");
            Assert.False(ConnectionManager.IsLoggedIn(repository));
            Assert.Null(manager.GetLoggedInRepositoryName());
        }

        [Fact]
        public void UserSettingsAreSavedPerUserAndReadBackInALaterSession() {
            string value = Guid.NewGuid().ToString("N");
            ConnectionManager first = Site.LogIn("jdoe", "jdoe");
            first.GetUserSettings().SetAttribute("[TEST]Value", value);
            first.DisconnectAll();

            Assert.Equal(value, Site.LogIn("jdoe", "jdoe").GetUserSettings().GetAttribute("[TEST]Value"));
            Assert.NotEqual(value, Site.LogIn("viewer", "viewer").GetUserSettings().GetAttribute("[TEST]Value"));
        }
    }

    public class ErrorHandlerAndLicenseTests {
        public ErrorHandlerAndLicenseTests() { Assert.NotNull(Site.Dir); }

        [Fact]
        public void StandardizeKeepsTheRepositoryErrorCode() {
            Assert.Equal(9010, ErrorHandler.ConvertToLfError(unchecked((int)0x80042332)));
            Assert.Equal(unchecked((int)0x80070057), ErrorHandler.ConvertToLfError(unchecked((int)0x80070057)));

            WebAccessException denied = ErrorHandler.Standardize(new COMException("Access denied.", unchecked((int)0x80042335)));
            Assert.Equal(9013, denied.LfErrorCode);
            Assert.Equal("Access denied.", denied.Message);

            WebAccessException plain = ErrorHandler.Standardize(new TargetInvocationException(new InvalidOperationException("No pages.")));
            Assert.Equal(0, plain.LfErrorCode);
            Assert.Equal("No pages.", plain.Message);
            Assert.Same(plain, ErrorHandler.Standardize(plain));
        }

        [Fact]
        public void LicenseIsRefusedWhileNoValidLicenceIsInstalled() {
            Assert.Throws<LicenseException>(() => License.GetLicense());
            string file = Path.Combine(Site.Dir, License.FileName);
            File.WriteAllText(file, "<License><Databases>10</Databases><ExpirationDate>2099-12-31</ExpirationDate><Signature>AAAA</Signature></License>");
            try {
                Assert.Throws<LicenseException>(() => License.GetLicense());
            } finally {
                File.Delete(file);
            }
        }
    }

    public class VersionsAndNamingTests {
        public VersionsAndNamingTests() { Assert.NotNull(Site.Dir); }

        [Fact]
        public void ALabelHeldByAnotherVersionIsRefusedUnlessOverwritingAndTheRunningNumberMovesOn() {
            LFDatabase db = Site.LogIn("admin", "admin").GetRepositoryByName("Repository");
            LFDocument doc = new LFDocumentClass();
            doc.Create("Versioned " + Guid.NewGuid().ToString("N"), (LFFolder)db.GetEntryByPath("\\Documents"), null, true);
            LFVersionControlInfo control = doc.VersionControlInfo;
            control.PutUnderVersionControl();
            control.CheckOut();
            control.CheckIn(0);
            LFVersionHistory history = control.VersionHistory;
            Assert.True(new VersionDetailsUpdater(history[1]).Update(new[] { "Approved" }, "first", false));

            VersionDetailsUpdater second = new VersionDetailsUpdater(history[2]);
            Assert.False(second.Update(new[] { "Approved" }, null, false));
            Assert.True(second.DupLabel);
            Assert.Equal((int)LfErrorEnum.LF_E_DUPLICATE_VERSION_LABEL, second.LabelErr);
            Assert.True(second.Update(new[] { "Approved" }, null, true));
            Assert.Equal(new[] { "Approved" }, VersioningManager.GetAllLabels(history).ToArray());
            Assert.True(VersionDetailsUpdater.LabelExistsInAnotherVersion(new[] { "Approved" }, history));

            LfUserSettings settings = LfUserSettings.GetUserSettings(db);
            settings.SetAttribute("[SETTINGS]AutonameCounter", "7");
            TokenReplacer tokens = new TokenReplacer(db);
            Assert.Equal("Scan 7 by admin %(ID)", tokens.ReplaceTokens("Scan %(Count) by %(UserName) %(ID)"));
            Assert.Equal(ETokenType.SubstitutionVariable, tokens.Type);
            tokens.UpdateCount();
            Assert.Equal(8, tokens.CurrSubNumber);
        }
    }
}
