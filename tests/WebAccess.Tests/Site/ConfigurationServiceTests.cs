using Obnevio.WebAccess.Resources;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>The site configuration service as its page calls it (a script service: JSON), and its add-profile dialog.</summary>
    [Collection("Web Access site")]
    public class ConfigurationServiceTests {
        readonly SiteHost m_host;

        public ConfigurationServiceTests(WebSite site) { m_host = site.Host; }

        [Fact]
        public void AnswersItsPagesJsonCallsAndItsDialogListsTheLogins() {
            m_host.LogIn(null, null);
            Reply repositories = m_host.Service("ConfigurationPageService.asmx/GetWXEnableList", "application/json; charset=utf-8", "{}");
            Assert.Equal("{\"d\":[{\"Item1\":\"Repository\",\"Item2\":false}]}", repositories.Body);
            // no image server answers at that address
            Reply test = m_host.Service("ConfigurationPageService.asmx/TestLIGSSettings", "application/json; charset=utf-8", "{\"ligsURL\":\"http://localhost:1/ligs\",\"ligsPassword\":\"secret\"}");
            Assert.Equal("{\"d\":{\"PingStatus\":false,\"TilingStatus\":false,\"PasswordStatus\":false,\"RepoStatus\":{}}}", test.Body);

            Reply dialog = m_host.Page("Dialogs/ConfigurationAddProfileDialog.aspx", "repository=Repository", null);
            Assert.Contains(">" + StringTable.GetString("CONFIG_OPTION_AUTO_LOGIN_WITH_WIN_AUTH") + "</option>", dialog.Body);
            Assert.Contains("waWindow.profileNames = [ '','WAAutoLogonProfile' ];", dialog.Body);
        }
    }
}
