/*
 * Tests against the shared Web Access site fixture. Each test logs in as admin, usually makes a
 * folder with a fresh GUID in its name and imports a document there, then drives pages through
 * m_host.Page (path and query string) and services through m_host.Call (service, method, JSON
 * body), checking the reply text or bytes. They cover an electronic file's export, a sticky note's
 * save and its properties, the viewer's document info, moving a page, drawing a note image and the
 * embeddable viewer's script lookup.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Obnevio.WebAccess.Resources;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>A document's electronic file, its annotations and the embeddable viewer, behind the licence check with the session a login leaves.</summary>
    [Collection("Web Access site")]
    public class DocumentViewTests {
        readonly WebSite m_site;
        readonly SiteHost m_host;

        /// <summary>
        /// xUnit passes the site fixture of the "Web Access site" collection, so all tests of the
        /// collection share one site and one host.
        /// </summary>
        public DocumentViewTests(WebSite site) {
            m_site = site;
            m_host = site.Host;
        }

        [Fact]
        public void DownloadsTheElectronicFileThroughTheExportThePageStarted() {
            m_host.LogIn("admin", "admin");
            int document = m_host.Import(m_host.NewFolder("Download " + Guid.NewGuid().ToString("N")), "figures.csv", Encoding.UTF8.GetBytes("quarter;figure"));

            // the page starts the export and gives the browser its token; the seeded audit reasons are asked for first
            Reply page = m_host.Page("ElectronicFile.aspx", "db=Repository&id=" + document, null);
            // The export token is read from the script the page writes, and every later export
            // call names it.
            string token = Regex.Match(page.Body, "var ExportToken = (\\d+);").Groups[1].Value;
            Assert.Contains("var NeedsAudit = true;", page.Body);
            // The id of the audit reason labelled "Internal use" is taken from the page's options,
            // and SetAuditReason must accept it before the export goes on.
            string reason = Regex.Match(page.Body, "<option value=\"(\\d+)\">Internal use</option>").Groups[1].Value;
            Assert.Equal("{\"d\":true}", m_host.Call("ExportService", "SetAuditReason", "{\"token\":" + token + ",\"auditReasonId\":" + reason + ",\"reasonComment\":\"\"}").Body);

            string status = "";
            // Polls at most 100 times, 50 ms apart (about five seconds), until the status reply
            // holds "State":3; if it never does, the following assertion fails.
            for (int i = 0; i < 100 && !status.Contains("\"State\":3"); i++) {
                Thread.Sleep(50);
                status = m_host.Call("ExportService", "GetExportStatus", "{\"token\":" + token + "}").Body;
            }
            Assert.Contains("\"State\":3", status);
            // The downloaded file must equal the bytes that were imported, byte for byte after
            // UTF-8 decoding.
            Assert.Equal("quarter;figure", Encoding.UTF8.GetString(m_host.Page("Dialogs/Export/GetExportFile.aspx", "token=" + token, null).Data));
        }

        /// <summary>The reply of the document handler's save with one change to the document's first page.</summary>
        Reply SaveAnnotation(int document, string id, string property, string value) {
            // Sends a single change for page 1 in annchanges, and nulls for changes and
            // generalchanges; the value goes through SiteSteps.Q and sits in the JSON after
            // "Value".
            return m_host.Call("DocumentService", "SaveEntry", "{\"documentId\":" + document + ",\"repoName\":\"Repository\",\"curPageNum\":1,\"changes\":null,\"generalchanges\":null,"
                + "\"annchanges\":[{\"repository\":\"Repository\",\"docid\":\"" + document + "\",\"pageid\":1,\"changes\":[{\"ID\":\"" + id + "\",\"Property\":\"" + property + "\",\"Value\":" + SiteSteps.Q(value) + "}]}]}");
        }

        [Fact]
        public void SavesAStickyNoteAndReadsItBackInItsPropertiesAndHistory() {
            m_host.LogIn("admin", "admin");
            int folder = m_host.NewFolder("Notes " + Guid.NewGuid().ToString("N"));
            int document = m_host.Import(folder, "scan.png", SiteSteps.Png(40, 30));
            // Taken a second back, so a creation time shown up to a second before the test began
            // still falls in range.
            DateTime before = DateTime.Now.AddSeconds(-1);

            // a new note (negative ID) of type 2; the JSON nulls reach the handler as nulls
            Assert.Equal("{\"d\":true}", SaveAnnotation(document, "-1", "Type", "2").Body);
            // the repository numbers entries and annotations from one counter: the note's is the one before the next folder's
            int note = m_host.NewFolder("After " + Guid.NewGuid().ToString("N")) - 1;
            Assert.Equal("{\"d\":true}", SaveAnnotation(document, note.ToString(), "Text", "call the customer").Body);

            // The annotation id is appended after i=, and ro=false opens the dialog editable.
            string query = "r=Repository&d=" + document + "&p=1&ro=false&i=";
            // The dialog must show the same note whether the id carries the ann_ prefix or not.
            foreach (string id in new[] { "ann_" + note, note.ToString() }) {
                Reply properties = m_host.Page("Dialogs/AnnotationProperties.aspx", query + id, null);
                Assert.Matches("<title>\\s*" + StringTable.GetString("STICKY_NOTE_PROPERTIES"), properties.Body);
                Assert.Contains("<textarea name=\"TextInput\" id=\"TextInput\">call the customer</textarea>", properties.Body);
                Assert.Contains("id=\"FillColorInput\"", properties.Body);
                // A sticky note's dialog offers a fill colour but no opacity.
                Assert.DoesNotContain("id=\"OpacityInput\"", properties.Body);
            }
            // the note keeps who made it and when it was made and changed; its maker may make it private
            string saved = m_host.Page("Dialogs/AnnotationProperties.aspx", query + note, null).Body;
            // Reads the value of the named text input from the saved dialog and parses it as a
            // date in the invariant culture.
            Func<string, DateTime> shown = input => DateTime.Parse(Regex.Match(saved, "id=\"" + input + "\" type=\"text\" value=\"([^\"]*)\"").Groups[1].Value, CultureInfo.InvariantCulture);
            Assert.Contains("id=\"CreatorInput\" type=\"text\" value=\"admin\"", saved);
            // The creation time must lie between the test's start and the modification time, which
            // must itself not be later than now.
            Assert.InRange(shown("CreatedInput"), before, shown("ModifiedInput"));
            Assert.InRange(shown("ModifiedInput"), before, DateTime.Now);
            Assert.Contains("<input name=\"PrivateCheck\" id=\"PrivateCheck\" type=\"checkbox\" />", saved);
            // The listings service returns the note's text when asked by note id.
            Assert.Equal("{\"d\":{\"Results\":[{\"text\":\"call the customer\"}]}}",
                m_host.Call("ListingsService", "SNHC_Callback", "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"pageId\":1,\"SNoteID\":" + note + "}").Body);

            // a note not yet saved is the user's own; read-only, its text can't be edited
            Reply added = m_host.Page("Dialogs/AnnotationProperties.aspx", query.Replace("ro=false", "ro=true") + "-5", null);
            Assert.Contains("id=\"CreatorInput\" type=\"text\" value=\"admin\"", added.Body);
            Assert.Contains("<textarea name=\"CommentsInput\" id=\"CommentsInput\" disabled=\"disabled\">", added.Body);
        }

        [Fact]
        public void DocInfoGivesTheViewerTheDocumentAndTheSizeOfEachPage() {
            m_host.LogIn("admin", "admin");
            int document = m_host.Import(m_host.NewFolder("Info " + Guid.NewGuid().ToString("N")), "scan.png", SiteSteps.Png(40, 30));
            Reply info = m_host.Page("DocInfo.aspx", "db=Repository&docId=" + document + "&divName=viewer&Id=c1", null);
            // PageDims, PageIds and PageRotations start with a placeholder at index 0, so page n
            // sits at index n. The page is given as [30,40] for SiteSteps.Png(40, 30), the two
            // numbers reversed. The repository name comes back upper-cased.
            Assert.Matches("^\\{\"Name\":\"scan.png\",\"DocId\":\"" + document + "\",\"Repository\":\"REPOSITORY\",\"Id\":\"c1\",\"DivName\":\"viewer\",\"NumPages\":\"1\","
                + "\"DisplayName\":\"scan.png\",\"PageDims\":\\[null,\\[30,40\\]\\],\"PageIds\":\\[0,\"\\d+\"\\],\"PageRotations\":\\[0,0\\]\\}$", info.Body);
        }

        [Fact]
        public void MovesAPageWithinItsDocumentWithoutCopyingIt() {
            m_host.LogIn("admin", "admin");
            int folder = m_host.NewProjectFolder("Pages " + Guid.NewGuid().ToString("N"));
            int document = m_host.Import(folder, "wide.png", SiteSteps.Png(40, 30)), other = m_host.Import(folder, "small.png", SiteSteps.Png(20, 10));
            Func<string, int, int, string> pages = (method, source, at) => m_host.Call("DocumentService", method, "{\"repoName\":\"Repository\",\"srcDocumentId\":" + source
                + ",\"markedPages\":[1],\"tgtDocumentID\":" + document + ",\"tgtPageNum\":" + at + "}").Body;
            // Copies page 1 of the small document into the wide one at position 2, so the wide
            // document holds [wide, small].
            Assert.Equal("{\"d\":true}", pages("CopyPagesBetweenDocs", other, 2));

            // Moving the wide document's page 1 to position 3 leaves [small, wide], hence dims
            // [10,20] then [30,40]. NumPages staying at 2 shows the page was moved, not copied.
            Assert.Equal("{\"d\":true}", pages("MovePagesBetweenDocs", document, 3));
            Assert.Contains("\"NumPages\":\"2\",\"DisplayName\":\"wide.png\",\"PageDims\":[null,[10,20],[30,40]]", m_host.Page("DocInfo.aspx", "db=Repository&docId=" + document + "&divName=viewer&Id=c1", null).Body);
        }

        [Fact]
        public void DrawsAStickyNoteOfTheColourAsked() {
            m_host.LogIn("admin", "admin");
            Reply image = m_host.Page("StickyNoteImage.aspx", "color=ffff00", null);
            Assert.Equal("image/gif", image.ContentType);
            using (var note = new Bitmap(new MemoryStream(image.Data))) {
                // The note is 32 by 32 whatever colour is asked.
                Assert.Equal(new Size(32, 32), note.Size);
                // the note's face: its grey over the colour; outside it: the white the GIF keeps of the transparent colour
                Assert.Equal(Color.FromArgb(245, 245, 92), note.GetPixel(12, 12));
                Assert.Equal(Color.FromArgb(255, 255, 255), note.GetPixel(0, 0));
            }
        }

        [Fact]
        public void TheEmbeddableViewerLooksForItsClientScriptInTheSiteFolder() {
            m_host.LogIn("admin", "admin");
            // the browser's scripts are not in the project: the page gets as far as reading its script
            Reply viewer = m_host.Page("js-src/EmbeddableViewer/EmbeddableViewer.aspx", "", null);
            // The expected message names the path the page builds from the site folder, with
            // js-src appearing twice.
            Assert.Contains("FileNotFoundException: Could not find file '" + m_site.Dir + "/js-src/js-src/comp/EmbeddableViewer.js'", viewer.Body);
        }
    }
}
