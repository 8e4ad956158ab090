using System.Linq;
using System.Text.RegularExpressions;
using Obnevio.WebAccess.Resources;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>The links between the Light pages: the header and footer every page shows, the settings page and the about page.</summary>
    [Collection("Web Access site")]
    public class LightNavigationTests {
        readonly SiteHost m_host;

        public LightNavigationTests(WebSite site) { m_host = site.Host; }

        static string[] Links(Reply page) {
            // Only anchors whose sole attribute is href are matched.
            return Regex.Matches(page.Body, "<a href=\"([^\"]*)\">").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void EveryPageLinksTheMainPagesAndSettingsLinksItsOwn() {
            m_host.LogIn("admin", "admin");
            Reply listing = m_host.Page("Light/FolderListing.aspx", "db=Repository&id=1", null);
            Assert.Contains(StringTable.GetString("UNREGISTERED_VERSION"), listing.Body);
            // A superset check: the page may carry other links, but all of these must be there.
            Assert.Superset(new[] { "Main.aspx", "Main.aspx?db=Repository", "Search.aspx?db=Repository", "Settings.aspx?db=Repository", "About.aspx?db=Repository" }.ToHashSet(), Links(listing).ToHashSet());
            Assert.Contains(">admin@Repository<", listing.Body);

            Reply settings = m_host.Page("Light/Settings.aspx", "db=Repository", null);
            Assert.Superset(new[] { "SearchSettings.aspx?db=Repository", "EditSavedSearches.aspx?db=Repository", "ViewSettings.aspx?db=Repository",
                "RegionalSettings.aspx?db=Repository", "MemorySettings.aspx?db=Repository", "ChangePassword.aspx?db=Repository" }.ToHashSet(), Links(settings).ToHashSet());
            // Each settings page linked above must answer 200.
            foreach (string page in new[] { "SearchSettings", "EditSavedSearches", "ViewSettings", "RegionalSettings", "MemorySettings", "ChangePassword" })
                Assert.Equal(200, m_host.Page("Light/" + page + ".aspx", "db=Repository", null).Status);
        }

        [Fact]
        public void AboutReadsTheLicenceForTheVersionItShows() {
            m_host.LogIn("viewer", "viewer");
            Reply about = m_host.Page("Light/About.aspx", "db=Repository", null);
            // The about page is expected to fail: a 500 whose error page names LicenseException,
            // thrown from the Version getter.
            Assert.Equal(500, about.Status);
            Assert.Contains("LicenseException", about.Body);
            Assert.Contains("Light.About.get_Version", about.Body);
        }
    }
}
