using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>The pages that answer with what a search (or an entry) gives: the embedded viewer's search, the query API, OpenSearch and the copy-link dialog.</summary>
    [Collection("Web Access site")]
    public class SearchPageTests : SiteTestBase {
        public SearchPageTests(WebSite site) : base(site) { }

        /// <summary>A folder holding one text document with a word of its own in name and text: (folder, document, word).</summary>
        int[] Indexed(out string word) {
            // Spaces are dropped so the word stays a single search term.
            word = Unique("w").Replace(" ", "");
            int folder = NewFolder("\\Projects", Unique("Search"));
            // Index 0 is the folder, index 1 the document.
            return new[] { folder, ImportFile(folder, "minutes " + word + ".txt", Encoding.UTF8.GetBytes("minutes of the " + word + " meeting")) };
        }

        [Fact]
        public void SearchHandleAndTheQueryApiOutputTheDocumentsFound() {
            Host.LogIn("admin", "admin");
            string word;
            int[] ids = Indexed(out word);

            string results = Host.Page("Common/Search/SearchHandle.aspx", "db=Repository&search=" + word + "&id=7", null).Body;
            Assert.Contains("LF.EmbedViewController.searchRepoCallback([[\"minutes " + word + "\",", results);
            Assert.Contains("\"" + ids[1] + "\",\"Document\"", results);

            // The LFQL query is URL-encoded. The % on each side makes it match the word anywhere
            // in the name.
            string query = HttpUtility.UrlEncode("select entry_name, entry_id from lf.entry where entry_name like '%" + word + "%'");
            // StartsWith is used because further columns and results follow.
            Assert.StartsWith("cb({\"results\":[{\"entry_name\":\"minutes " + word + "\",\"entry_id\":" + ids[1] + ",",
                Host.Page("Api/Api.aspx", "db=Repository&callback=cb&lfql=" + query, null).Body);
        }

        [Fact]
        public void OpenSearchGivesAWellFormedFeedAndAnOnceEscapedTemplate() {
            Host.LogIn("admin", "admin");
            string word;
            int[] ids = Indexed(out word);

            // Single needs exactly one item, which the unique word gives.
            XElement item = XDocument.Parse(Host.Page("OpenSearchRSS.aspx", "db=Repository&form_keyword=" + word, null).Body).Descendants("item").Single();
            Assert.Equal("minutes " + word, (string)item.Element("title"));
            Assert.EndsWith("#id=" + ids[1], (string)item.Element("link"));
            Assert.NotEmpty((string)item.Element("pubDate"));

            // the description the main page links to
            string link = HttpUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(Host.Page("index.aspx", "db=Repository", null).Body,
                "<link rel=\"search\" [^>]*href=\"OpenSearch.aspx\\?([^\"]*)\"").Groups[1].Value);
            XNamespace openSearch = "http://a9.com/-/spec/opensearch/1.1/";
            XDocument description = XDocument.Parse(Host.Page("OpenSearch.aspx", link, null).Body);
            // The braces must appear literally, escaped exactly once.
            Assert.Equal("http://127.0.0.1:8082/Index.aspx?db=Repository&i={searchTerms}#quicksearch={searchTerms};view=search",
                (string)description.Root.Element(openSearch + "Url").Attribute("template"));
        }

        [Fact]
        public void CopyLinkShowsTheLinkOfEachEntry() {
            Host.LogIn("admin", "admin");
            int folder = NewFolder("\\Projects", Unique("Links"));
            // i takes a comma-separated list, and each ID gives its own line ending in \n.
            string page = Host.Page("Dialogs/CopyLink.aspx", "dialog=myDialog&r=Repository&i=" + folder + ",1", null).Body;
            Assert.Contains(">http://127.0.0.1:8082/index.aspx?db=Repository#id=" + folder + "\nhttp://127.0.0.1:8082/index.aspx?db=Repository#id=1\n</textarea>", page);
            Assert.Contains("waWindow.myDialog.set_OKName(\"Close\");", page);
        }
    }
}
