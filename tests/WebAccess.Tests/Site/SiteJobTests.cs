using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Obnevio.WebAccess.Resources;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>
    /// Web Access's jobs as its pages and handlers do them: the licence check first, then, behind it, with the
    /// session a login leaves.
    /// </summary>
    [Collection("Web Access site")]
    public class SiteJobTests {
        readonly WebSite m_site;
        readonly SiteHost m_host;

        public SiteJobTests(WebSite site) {
            m_site = site;
            m_host = site.Host;
        }

        /// <summary>
        /// This makes a JSON string literal with JavaScript escaping, for splicing into request
        /// bodies.
        /// </summary>
        static string Q(string text) { return "\"" + HttpUtility.JavaScriptStringEncode(text) + "\""; }

        static string Listing(int folderId) {
            // count 100 caps the rows, so an entry beyond the first 100 is not found by IdIn.
            return "{\"arguments\":{\"dbname\":\"Repository\",\"id\":\"" + folderId + "\",\"count\":100}}";
        }

        /// <summary>The rows of a listing's JSON, and the cell of each row that holds the entry ID.</summary>
        static List<string[]> Rows(Reply listing, out int idIndex) {
            Assert.Equal(200, listing.Status);
            // idIndex tells which cell holds the ID, since the columns can vary.
            idIndex = int.Parse(Regex.Match(listing.Body, "\"idIndex\":(\\d+)").Groups[1].Value);
            // This assumes no cell holds a ']': the lazy matches end the result and each row at
            // the first bracket.
            string result = Regex.Match(listing.Body, "\"result\":\\[(.*?\\])\\]").Groups[1].Value;
            return Regex.Matches(result, "\\[(.*?)\\]").Cast<Match>()
                .Select(row => Regex.Matches(row.Groups[1].Value, "\"((?:[^\"\\\\]|\\\\.)*)\"").Cast<Match>().Select(c => Regex.Unescape(c.Groups[1].Value)).ToArray())
                .ToList();
        }

        /// <summary>The ID of the entry of that name in the folder's listing, or 0.</summary>
        int IdIn(int folderId, string name) {
            int idIndex;
            // Cell 0 is the name. With duplicate names, the first row wins.
            string[] row = Rows(m_host.Call("ListingsService", "ELC_Callback", Listing(folderId)), out idIndex).FirstOrDefault(r => r[0] == name);
            // 0 stands for "not listed", which tests assert to show an entry is gone.
            return row == null ? 0 : int.Parse(row[idIndex]);
        }

        int NewFolder(string name) {
            Reply created = m_host.Call("ActionsWebService", "CreateNewFolder",
                "{\"repoName\":\"Repository\",\"parentFolderPath\":\"\\\\Documents\",\"newFolderName\":" + Q(name) + ",\"templateName\":\"\"}");
            Assert.Equal(200, created.Status);
            return int.Parse(Regex.Match(created.Body, "\"Id\":(\\d+)").Groups[1].Value);
        }

        /// <summary>Imports a file into the folder through Light/ImportAction.aspx, as its form posts it.</summary>
        int Import(int folderId, string fileName, byte[] data) {
            string query = "db=Repository&id=" + folderId;
            // The form is fetched first so the post returns the page's hidden fields with it.
            Dictionary<string, string> form = m_host.Page("Light/ImportAction.aspx", query, null).Form();
            form["Import"] = "Import";
            Reply imported = m_host.Upload("Light/ImportAction.aspx", query, form, "NewFile", fileName, data);
            // A successful import redirects. The ID is then found by name, so the name must be
            // unique in the folder.
            Assert.Equal(302, imported.Status);
            return IdIn(folderId, fileName);
        }

        static byte[] Png() {
            using (var bitmap = new Bitmap(40, 30))
            using (var stream = new MemoryStream()) {
                // The image is a blank 40 by 30 PNG; the thumbnail test checks this size.
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void WithoutALicenceEverySessionGoesToTheLicenceErrorPageWhichShowsItsMessage() {
            // The second argument is the client's address, which decides whether the request
            // counts as local.
            Reply page = m_host.Serve("LicenseError.aspx", "127.0.0.1");
            Assert.Equal(200, page.Status);
            Assert.Contains(string.Format(StringTable.GetString("INVALID_LICENSE_MSG_2"), m_site.Dir + "/"), page.Body);

            // a new session anywhere is sent there; on this machine the login pages are, the rest report the error
            Assert.EndsWith("/LicenseError.aspx", m_host.Serve("Light/FolderListing.aspx", "192.0.2.10").Location);
            Assert.EndsWith("/LicenseError.aspx", m_host.Serve("Light/Login.aspx", "127.0.0.1").Location);
            Reply local = m_host.Serve("Light/FolderListing.aspx", "127.0.0.1");
            Assert.Equal(500, local.Status);
            Assert.Contains("LicenseException", local.Body);
        }

        [Fact]
        public void LogsInThroughTheLoginServiceAndReportsAWrongPassword() {
            // No user is logged in, so the refused login leaves the listing refused too.
            m_host.LogIn(null, null);
            Func<string, string, string> login = (user, password) => "{\"repoName\":\"Repository\",\"useProfile\":false,\"useAutoLogin\":false,\"useWinAuth\":false,"
                + "\"userName\":" + Q(user) + ",\"password\":" + Q(password) + ",\"selProfile\":\"\",\"useAuthProfile\":false,\"isPublicAuth\":false}";

            Reply refused = m_host.Call("LoginService", "Login", login("jdoe", "wrong"));
            Assert.Equal(500, refused.Status);
            Assert.Contains("\"Message\":" + Q(StringTable.GetString("USERNAME_PASSWORD_INCORRECT_MSG")), refused.Body);
            // A failed login gives no access to the repository.
            Assert.Equal(500, m_host.Call("ListingsService", "ELC_Callback", Listing(1)).Status);

            Assert.Equal("{\"d\":{\"PasswordCheckFailed\":false,\"PasswordWarning\":false}}", m_host.Call("LoginService", "Login", login("jdoe", "jdoe")).Body);
            Assert.NotEqual(0, IdIn(1, "Documents"));
            Assert.Contains(">jdoe@Repository<", m_host.Page("Light/Main.aspx", "db=Repository", null).Body);
        }

        [Fact]
        public void ListsAFolderAsJsonAndAsTheLightPage() {
            m_host.LogIn("admin", "admin");
            int documents = IdIn(1, "Documents"), welcome = IdIn(documents, "Welcome");
            Assert.NotEqual(0, welcome);

            // a folder opens as a listing, a document in the viewer
            Reply root = m_host.Page("Light/FolderListing.aspx", "db=Repository&id=1", null);
            Assert.Equal(200, root.Status);
            Assert.Contains("href=\"FolderListing.aspx?db=Repository&amp;id=" + documents + "\">&lrm;Documents&lrm;</a>", root.Body);
            Assert.Contains("href=\"DocumentView.aspx?db=Repository&amp;id=" + welcome + "\">&lrm;Welcome&lrm;</a>",
                m_host.Page("Light/FolderListing.aspx", "db=Repository&id=" + documents, null).Body);
        }

        [Fact]
        public void CreatesAFolderThatItsParentThenLists() {
            m_host.LogIn("jdoe", "jdoe");
            string name = "Folder " + Guid.NewGuid().ToString("N");
            int id = NewFolder(name);
            // The folder must show under Documents with the ID the creation returned.
            Assert.Equal(id, IdIn(IdIn(1, "Documents"), name));
        }

        [Fact]
        public void ImportsAFileAndShowsItsPageImageAndText() {
            m_host.LogIn("admin", "admin");
            int folder = NewFolder("Import " + Guid.NewGuid().ToString("N"));
            int scan = Import(folder, "scan.png", Png()), notes = Import(folder, "notes.txt", Encoding.UTF8.GetBytes("quarterly budget figures"));
            Assert.NotEqual(0, scan);
            Assert.NotEqual(0, notes);

            // the page's own thumbnail (the 40 by 30 image), not the 100 by 120 image that tells of a missing page
            Reply thumbnail = m_host.Page("Thumbnail.aspx", "repoName=Repository&documentId=" + scan + "&pageNum=1", null);
            Assert.Equal("image/png", thumbnail.ContentType);
            // The size tells the page's own thumbnail from the placeholder image.
            using (var shown = Image.FromStream(new MemoryStream(thumbnail.Data))) Assert.Equal(new Size(40, 30), shown.Size);

            string image = "ImageDisplay.aspx?db=Repository&id=" + scan + "&p=1&s=100&r=0";
            Assert.Contains("src=\"" + image + "\"", m_host.Page("Light/DocumentView.aspx", "db=Repository&id=" + scan, null).Body);
            // The query is taken from the src the page gave, so both pages must agree on it.
            Assert.StartsWith("image/", m_host.Page("Light/ImageDisplay.aspx", image.Substring(image.IndexOf('?') + 1), null).ContentType);

            Assert.Contains("<div>quarterly budget figures</div>", m_host.Page("Light/DocumentView.aspx", "db=Repository&id=" + notes, null).Body);
            Assert.Equal("{\"d\":\"quarterly budget figures\"}", m_host.Call("Obnevio/WebAccessHandlers/Document.ashx", "GetTextByID",
                "{\"repoName\":\"Repository\",\"documentId\":" + notes + ",\"pageNum\":1,\"length\":-1}").Body);
        }

        /// <summary>Gives the document the template General with its Subject (and Category, when given) set through the metadata service.</summary>
        void SetFields(int documentId, string subject, string category) {
            string templates = m_host.Call("MetadataService", "GetTemplates", "{\"repoName\":\"Repository\"}").Body;
            // The template and its fields are looked up by name, so their IDs are never fixed in
            // the test.
            string template = Regex.Match(templates, "\"id\":(\\d+),\"name\":\"General\"").Groups[1].Value;
            string fields = m_host.Call("MetadataService", "GetTemplateFields", "{\"repoName\":\"Repository\",\"templateId\":" + template + ",\"excludeFields\":[]}").Body;
            Func<string, string> field = name => Regex.Match(fields, "\"id\":(\\d+),\"name\":" + Q(name)).Groups[1].Value;
            string changes = "{\"fieldId\":" + field("Subject") + ",\"values\":[" + Q(subject) + "],\"remove\":false}"
                + (category == null ? "" : ",{\"fieldId\":" + field("Category") + ",\"values\":[" + Q(category) + "],\"remove\":false}");
            Reply updated = m_host.Call("MetadataService", "UpdateMetadata", "{\"repoName\":\"Repository\",\"entryIds\":[" + documentId + "],"
                + "\"changes\":{\"templateChanged\":true,\"templateId\":" + template + ",\"fieldChanges\":[" + changes + "]}}");
            Assert.Equal("{\"d\":1}", updated.Body);
        }

        [Fact]
        public void SetsATemplateAndFieldValuesAndReadsThemBack() {
            m_host.LogIn("jdoe", "jdoe");
            int document = Import(NewFolder("Metadata " + Guid.NewGuid().ToString("N")), "letter.txt", Encoding.UTF8.GetBytes("Dear customer"));
            SetFields(document, "Contract renewal", "Contract");

            string metadata = m_host.Call("MetadataService", "GetMetadata", "{\"repoName\":\"Repository\",\"entryIds\":[" + document + "],\"metadataFlags\":1}").Body;
            Assert.Contains("\"templateName\":\"General\"", metadata);
            Assert.Matches("\"name\":\"Subject\",[^}]*\"value\":\"Contract renewal\"", metadata);
            Assert.Matches("\"name\":\"Category\",[^}]*\"value\":\"Contract\"", metadata);
        }

        [Fact]
        public void FindsADocumentByNameByFieldAndByTextWithItsHits() {
            m_host.LogIn("admin", "admin");
            // Twelve hex digits after w make a unique word that is still one search token.
            string word = "w" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string name = "Minutes " + word + ".txt";
            int document = Import(NewFolder("Search " + word), name, Encoding.UTF8.GetBytes("minutes of the " + word + " meeting"));
            SetFields(document, "Board " + word, null);
            string hit = "href=\"DocumentView.aspx?db=Repository&amp;id=" + document + "&amp;search=";

            // by name: the Light search form
            Dictionary<string, string> form = m_host.Page("Light/Search.aspx", "db=Repository", null).Form();
            form["NameSearch$NameInput"] = word;
            // Buttons are posted by name, as a browser posts the ones clicked.
            form["NameSearch$ContainsButton"] = "ContainsButton";
            form["DateSearch$AnytimeButton"] = "AnytimeButton";
            form["RunSearchButton"] = "Run search";
            Reply byName = m_host.Page("Light/Search.aspx", "db=Repository", form);
            // Location is a site-relative path, and its query is passed on to the results page.
            Assert.StartsWith("/Light/SearchResults.aspx?", byName.Location);
            Assert.Contains(hit, m_host.Page("Light/SearchResults.aspx", byName.Location.Substring(byName.Location.IndexOf('?') + 1), null).Body);

            // by field: the Light query page
            form = m_host.Page("Light/SearchQuery.aspx", "db=Repository", null).Form();
            // This is a field query that matches Subject exactly.
            form["QueryInput"] = "{[]:[Subject]=\"Board " + word + "\"}";
            form["RunSearchButton"] = "Run search";
            Reply byField = m_host.Page("Light/SearchQuery.aspx", "db=Repository", form);
            Assert.StartsWith("/Light/SearchResults.aspx?", byField.Location);
            Assert.Contains(hit, m_host.Page("Light/SearchResults.aspx", byField.Location.Substring(byField.Location.IndexOf('?') + 1), null).Body);

            // by text: each result tells its hits
            string results = m_host.Page("Light/SearchResults.aspx", "db=Repository&q=" + word, null).Body;
            Assert.Contains(hit, results);
            // The word occurs once in the text, so exactly 1 hit is reported.
            Assert.Contains("<span class=\"Details\">1 " + StringTable.GetString("HIT_LOWERCASE") + ", ", results);
        }

        [Fact]
        public void QuickSearchTakesATermWithAQuote() {
            m_host.LogIn("admin", "admin");
            // The quote in the term must reach the search without breaking the page.
            Reply results = m_host.Page("Light/SearchResults.aspx", "db=Repository&q=" + HttpUtility.UrlEncode("12\" pipe"), null);
            Assert.Equal(200, results.Status);
            Assert.Null(results.Error());
        }

        [Fact]
        public void DeletesADocumentToTheRecycleBinAndRestoresIt() {
            m_host.LogIn("admin", "admin");
            string folderName = "Recycle " + Guid.NewGuid().ToString("N");
            int folder = NewFolder(folderName);
            int document = Import(folder, "old.txt", Encoding.UTF8.GetBytes("old text"));

            // The delete gives a token. Progress is polled every 50 ms, at most 200 times, about
            // 10 s plus the calls.
            string token = Regex.Match(m_host.Call("ActionsWebService", "DeleteEntries", "{\"repoName\":\"Repository\",\"entryIds\":\"" + document + "\"}").Body, "\"d\":(\\d+)").Groups[1].Value;
            string progress = "";
            for (int i = 0; i < 200 && !progress.Contains("\"completed\":true"); i++) {
                Thread.Sleep(50);
                progress = m_host.Call("ActionsWebService", "GetDeleteProgress", "{\"token\":" + token + "}").Body;
            }
            Assert.Contains("\"succeeded\":[" + document + "]", progress);
            Assert.Equal(0, IdIn(folder, "old.txt"));
            int idIndex;
            // Folder -1 lists the recycle bin.
            Assert.Contains(Rows(m_host.Call("ListingsService", "ELC_Callback", Listing(-1)), out idIndex), r => r[idIndex] == document.ToString());

            Reply restored = m_host.Call("RecycleBinService", "RestoreEntryByEntryID",
                "{\"repoName\":\"Repository\",\"entryIds\":[" + document + "],\"entryNames\":[\"old.txt\"],\"TargetPath\":" + Q("\\Documents\\" + folderName) + "}");
            Assert.Equal("{\"d\":true}", restored.Body);
            // The restored document keeps its ID.
            Assert.Equal(document, IdIn(folder, "old.txt"));
            Assert.DoesNotContain(Rows(m_host.Call("ListingsService", "ELC_Callback", Listing(-1)), out idIndex), r => r[idIndex] == document.ToString());
        }

        [Fact]
        public void LogsOutAndTheRepositoryIsThenRefused() {
            m_host.LogIn("viewer", "viewer");
            Assert.NotEqual(0, IdIn(1, "Documents"));

            // The repository name is passed as repositoryNameHtml.
            Assert.Equal(200, m_host.Call("RepositoryServiceW", "Logout", "{\"repositoryNameHtml\":\"Repository\"}").Status);
            Reply refused = m_host.Call("ListingsService", "ELC_Callback", Listing(1));
            Assert.Equal(500, refused.Status);
            Assert.Contains("not logged in", refused.Body);
        }
    }
}
