using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>Files uploaded to the site keep the name and type the user's file had, through replacement, check-in and import.</summary>
    [Collection("Web Access site")]
    public class UploadTests : SiteTestBase {
        public UploadTests(WebSite site) : base(site) { }

        /// <summary>
        /// Only the extension kept after upload is checked, so a PDF header and end marker are
        /// enough content.
        /// </summary>
        static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");

        /// <summary>
        /// Single throws if the folder listing holds the entry zero times or more than once, which
        /// fails the test rather than picking a row.
        /// </summary>
        string Extension(int folderId, int entryId) { return Rows(folderId).Single(r => r["id"] == entryId.ToString())["ext"]; }

        [Fact]
        public void ReplacesAnElectronicFileAndChecksInAReplacementWithTheUploadedType() {
            Host.LogIn("admin", "admin");
            int folder = NewFolder("\\Projects", Unique("Replace"));
            int document = ImportFile(folder, "notes.txt", Encoding.UTF8.GetBytes("first draft"));

            Reply replaced = Host.Call("ActionsWebService", "ReplaceElect", "{\"repoName\":\"Repository\",\"entryId\":\"" + document + "\",\"uploadManToken\":"
                + Q(Upload("report.pdf", Pdf)) + ",\"comment\":\"\",\"labels\":[],\"auditReasonID\":0,\"auditComment\":\"\"}");
            // ReplaceElect answers with the id of the folder holding the entry, not with a success
            // flag.
            Assert.Equal("{\"d\":" + folder + "}", replaced.Body);
            Assert.Equal("pdf", Extension(folder, document));

            // The replacement goes in through a check-in, so the document is checked out first.
            Assert.Equal("{\"d\":true}", Host.Call("CICOService", "CheckoutDocument", "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"comment\":\"\"}").Body);
            Reply checkedIn = Host.Call("CICOService", "CheckinReplaceEdoc", "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"uploadManToken\":" + Q(Upload("scan.png", new byte[] { 1, 2, 3 })) + "}");
            Assert.Equal("{\"d\":true}", checkedIn.Body);
            Assert.Equal("png", Extension(folder, document));

            // a token the upload manager does not know changes nothing
            Assert.Equal("{\"d\":-1}", Host.Call("ActionsWebService", "ReplaceElect", "{\"repoName\":\"Repository\",\"entryId\":\"" + document
                + "\",\"uploadManToken\":\"1\",\"comment\":\"\",\"labels\":[],\"auditReasonID\":0,\"auditComment\":\"\"}").Body);
            // The type from the last successful check-in stays when a replace is refused.
            Assert.Equal("png", Extension(folder, document));
        }

        [Fact]
        public void ImportsUploadsUnderTheirOwnNamesAnElectronicFileKeepingItsExtension() {
            Host.LogIn("admin", "admin");
            int folder = NewFolder("\\Projects", Unique("Import"));
            string report = Upload("report.pdf", Pdf);

            // the import dialog offers the file's name
            Reply dialog = Host.Page("Dialogs/ImportDocument.aspx", "RepositoryName=Repository&FullPathID=" + folder + "&FileToken=" + report
                + "&FileName=report.pdf&FileExt=.pdf&CurImport=1&TotalNumImport=1", null);
            // The token comes from a real upload; the dialog only has to offer its name back.
            Assert.Equal(200, dialog.Status);
            Assert.Contains("value=\"report.pdf\"", dialog.Body);

            // a dropped file: the electronic one keeps its extension, a text file (converted) drops it
            Dictionary<string, string> form = Host.Page("Dialogs/UploadFilePage.aspx", "db=Repository", null).Form();
            // The form is read from the page first so the post carries the page's own hidden
            // fields.
            form["submitLinkButton"] = "Upload";
            Reply posted = Host.Upload("Dialogs/UploadFilePage.aspx", "db=Repository", form, "MyUploadCtrl", "minutes.txt", Encoding.UTF8.GetBytes("minutes"));
            // The page hands the upload's token back only in the hidden UploadTokenField of its
            // reply.
            string minutes = System.Text.RegularExpressions.Regex.Match(posted.Body, "id=\"UploadTokenField\" [^>]*value=\"(\\d+)\"").Groups[1].Value;
            ImportAuto(folder, report);
            ImportAuto(folder, minutes);
            // The text file is listed without its extension, while the PDF keeps ".pdf" in its
            // name. Sorting makes the check independent of listing order.
            Assert.Equal(new[] { "minutes|txt", "report.pdf|pdf" }, Rows(folder).Select(r => r["name"] + "|" + r["ext"]).OrderBy(n => n));
        }

        [Fact]
        public void AMultiFileUploadMarkedCompleteByOneUserIsNotCompleteForAnother() {
            // The JSON content type makes the asmx service read the body as JSON arguments.
            const string json = "application/json; charset=utf-8";
            Host.LogIn("admin", "admin");
            Host.Service("MFUWebService.asmx/SetComplete", json, "{\"b\":true}");
            Assert.Contains("\"Result\":true", Host.Service("MFUWebService.asmx/IsCompleted", json, "{}").Body);
            // Completion is kept per user, so the second login sees the flag unset.
            Host.LogIn("jdoe", "jdoe");
            Assert.Contains("\"Result\":false", Host.Service("MFUWebService.asmx/IsCompleted", json, "{}").Body);
        }
    }
}
