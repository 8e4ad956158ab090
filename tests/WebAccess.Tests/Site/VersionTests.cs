/*
 * Tests version control by calling the site's versioning and check-in/check-out services and its
 * dialog pages through the shared site fixture's host. Each test logs in, builds a fresh versioned
 * document with Versioned, then asserts on the JSON replies and on the history that History reads
 * back. Tests that call LogIn between calls switch users, because each LogIn starts a new session,
 * and so check what happens when another user holds the check-out. One test writes a French
 * resource satellite into the site's bin folder and sets the site domain's UI culture around one
 * page post.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>Version control through the versioning and check-in/out services: comments, saving, reverting, the version dialog.</summary>
    [Collection("Web Access site")]
    public class VersionTests : SiteTestBase {
        public VersionTests(WebSite site) : base(site) { }

        /// <summary>
        /// Returns the raw JSON of the history. The tests match entries by regex and substring, so
        /// they depend on the service writing VersionNumber, Comment and Labels in that order.
        /// </summary>
        string History(int document) {
            return Host.Call("VersioningService", "VersioningHistory", "{\"repoName\":\"Repository\",\"documentId\":" + document + "}").Body;
        }

        /// <summary>
        /// Each call creates a folder with a unique name under \Projects, so tests sharing the site
        /// never see each other's entries. The labels argument is the inside of a JSON array:
        /// "\"final\"" becomes ["final"]. Version 1 carries the given comment.
        /// </summary>
        int Versioned(string comment, string labels = "") {
            int document = ImportFile(NewFolder("\\Projects", Unique("Versions")), "plan.txt", Encoding.UTF8.GetBytes("plan"));
            Assert.Equal("{\"d\":true}", Host.Call("VersioningService", "PutUnderVersionControl",
                "{\"repoName\":\"Repository\",\"documentIds\":[" + document + "],\"comment\":" + Q(comment) + ",\"labels\":[" + labels + "]}").Body);
            return document;
        }

        // a user whose language is French (Global.asax): the string table's French satellite, in the site's bin, holds the confirmation
        static CultureInfo s_culture;
        /// <summary>
        /// Runs inside the site's domain through DoCallBack, so it is static and captures nothing.
        /// The satellite takes the resources assembly's name, the neutral culture fr and the string
        /// table assembly's version.
        /// </summary>
        static void French() {
            var name = new AssemblyName("Obnevio.WebAccess.Resources.resources") { CultureInfo = new CultureInfo("fr"), Version = typeof(Obnevio.WebAccess.Resources.StringTable).Assembly.GetName().Version };
            // A satellite for culture fr is probed in the fr subfolder of bin.
            string dir = Directory.CreateDirectory(Path.Combine(HttpRuntime.BinDirectory, "fr")).FullName;
            AssemblyBuilder satellite = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, dir);
            // The resource name is the base name followed by .fr.resources. Only the confirmation
            // text is defined.
            satellite.DefineDynamicModule(name.Name, name.Name + ".dll").DefineResource("Obnevio.WebAccess.Resources.WebAccessStrings.fr.resources", "")
                .AddResource("CONFIRM_OVERRIDE_VERSION_LABEL", "Remplacer l'étiquette ?");
            satellite.Save(name.Name + ".dll");
            // Keeps the previous culture for Restore. The fr-FR culture falls back to the neutral
            // fr satellite.
            s_culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
        }
        /// <summary>
        /// Must run in the same domain as French, because each domain has its own copy of the
        /// static s_culture.
        /// </summary>
        static void Restore() { Thread.CurrentThread.CurrentUICulture = s_culture; }

        [Fact]
        public void KeepsEachVersionsCommentSavesUnderTheUsersCheckOutAndRevertsAsOneVersion() {
            Host.LogIn("admin", "admin");
            int document = Versioned("first draft");
            Assert.Equal("{\"d\":true}", Host.Call("CICOService", "CheckoutDocument", "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"comment\":\"editing\"}").Body);
            Assert.Equal("{\"d\":true}", Host.Call("VersioningService", "SaveNewVersion",
                "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"comment\":\"second draft\",\"labels\":[\"v2\"]}").Body);
            Assert.Equal("{\"d\":true}", Host.Call("VersioningService", "RevertToVersion", "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"versionNum\":1,\"flag\":false}").Body);

            string history = History(document);
            Assert.Equal(new[] { "3", "2", "1" }, Regex.Matches(history, "\"VersionNumber\":(\\d+)").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("\"VersionNumber\":2,\"Comment\":\"second draft\",\"Labels\":[\"v2\"]", history);
            Assert.Contains("\"VersionNumber\":1,\"Comment\":\"first draft\"", history);
            Assert.Matches("\"VersionNumber\":3,\"Comment\":\"[^\"]*1\"", history);

            Reply dialog = Host.Page("Dialogs/VersionInfo.aspx", "r=Repository&i=" + document, null);
            Assert.Equal(200, dialog.Status);
            Assert.Contains("DialogEl = null;", dialog.Body);
        }

        [Fact]
        public void TheVersionDetailsOpenThroughAShortcutToTheDocument() {
            Host.LogIn("admin", "admin");
            int document = Versioned("first draft"), folder = NewFolder("\\Projects", Unique("Shortcuts"));
            Assert.Equal("{\"d\":true}", Host.Call("ActionsWebService", "NewShortcut",
                "{\"repoName\":\"Repository\",\"parentFolderId\":\"" + folder + "\",\"entryIds\":\"" + document + "\",\"entryCount\":1}").Body);

            // The new folder holds only the shortcut, so Single gives the shortcut's own ID, not
            // the document's. v=1 asks for the details of version 1.
            Reply details = Host.Page("Dialogs/VersioningDetails.aspx", "r=Repository&i=" + Rows(folder).Single()["id"] + "&v=1", null);
            Assert.Equal(200, details.Status);
            Assert.Contains("value=\"first draft\" name=\"VersionDetailsEditor$CommentTextBox\"", details.Body);
        }

        [Fact]
        public void ReportsTheDocumentsCheckedInAndThoseWhoseCheckOutIsUndone() {
            Host.LogIn("admin", "admin");
            int first = Versioned("first"), second = Versioned("second");
            // Posts the batch argument shape these methods take. Each reply is the list of IDs the
            // operation went through for.
            System.Func<string, string, string> call = (method, ids) => Host.Call("VersioningService", method,
                "{\"args\":{\"Repository\":\"Repository\",\"EntryIds\":[" + ids + "],\"Comment\":null,\"Labels\":[]}}").Body;
            // Both documents are checked out together, so each can then go through a different way
            // back.
            Assert.Equal("{\"d\":[" + first + "," + second + "]}", call("VersioningCheckOut", first + "," + second));

            Assert.Equal("{\"d\":[" + first + "]}", call("VersioningCheckIn", first.ToString()));
            Assert.Equal("{\"d\":[" + second + "]}", call("VersioningUndoCheckOut", second.ToString()));
        }

        [Fact]
        public void SavesNoVersionWhileAnotherUserHoldsTheCheckOut() {
            // Another user checks the document out first. The admin's SaveNewVersion still answers
            // true, yet the history keeps a single version.
            Host.LogIn("jdoe", "jdoe");
            int document = Versioned("draft");
            Assert.Equal("{\"d\":true}", Host.Call("CICOService", "CheckoutDocument", "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"comment\":\"mine\"}").Body);

            Host.LogIn("admin", "admin");
            Assert.Equal("{\"d\":true}", Host.Call("VersioningService", "SaveNewVersion",
                "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"comment\":\"not mine\",\"labels\":[]}").Body);
            Assert.Single(Regex.Matches(History(document), "\"VersionNumber\""));
        }

        [Fact]
        public void LabellingSeveralLatestVersionsChangesNoneWhenOneLabelIsRefused() {
            Host.LogIn("admin", "admin");
            // The middle document gets label final on version 1. After it is checked out and saved
            // as version 2, the label stays on version 1.
            int first = Versioned("first"), taken = Versioned("taken", "\"final\""), last = Versioned("last");
            // the label stays on the first version of the middle document, so adding it to its latest is refused
            Assert.Equal("{\"d\":true}", Host.Call("CICOService", "CheckoutDocument", "{\"repoName\":\"Repository\",\"documentId\":" + taken + ",\"comment\":\"\"}").Body);
            Assert.Equal("{\"d\":true}", Host.Call("VersioningService", "SaveNewVersion", "{\"repoName\":\"Repository\",\"documentId\":" + taken + ",\"comment\":\"again\",\"labels\":[]}").Body);

            string query = "r=Repository&i=" + first + "," + taken + "," + last;
            var form = Host.Page("Dialogs/LabelLatestVersion.aspx", query, null).Form();
            form["VersionDetailsEditor$LabelsTextBox"] = "approved;final";
            // The page renders in the site's domain, so the satellite and culture are set there.
            // Restore runs in finally so a failed assert leaves the shared site in its previous
            // culture.
            Host.Domain.DoCallBack(French);
            try {
                // the user is asked whether to move the label, in the user's language
                Assert.Contains("if(confirm('Remplacer l\\u0027étiquette ?'))", Host.Page("Dialogs/LabelLatestVersion.aspx", query, form).Body);
            } finally {
                Host.Domain.DoCallBack(Restore);
            }
            // The refused label blocks the whole request: approved reaches none of the three, and
            // final is not added to the last document.
            foreach (int document in new[] { first, taken, last })
                Assert.DoesNotContain("\"approved\"", History(document));
            Assert.DoesNotContain("\"final\"", History(last));
        }

        [Fact]
        public void TheCheckInPageReportsNoSuccessOnceTheCheckOutHasPassedToAnotherUser() {
            // The form is fetched while this user holds the check-out. The check-out is then
            // undone and taken by admin before the same user posts the stale form.
            Host.LogIn("jdoe", "jdoe");
            int document = Versioned("draft");
            string query = "db=Repository&id=" + document;
            System.Func<string, string> call = method => Host.Call("VersioningService", method,
                "{\"args\":{\"Repository\":\"Repository\",\"EntryIds\":[" + document + "],\"Comment\":null,\"Labels\":[]}}").Body;
            Assert.Equal("{\"d\":[" + document + "]}", call("VersioningCheckOut"));
            var form = Host.Page("ElectronicFileCheckIn.aspx", query, null).Form();
            form["OKButton"] = "Check in";
            Assert.Equal("{\"d\":[" + document + "]}", call("VersioningUndoCheckOut"));
            Host.LogIn("admin", "admin");
            Assert.Equal("{\"d\":[" + document + "]}", call("VersioningCheckOut"));

            Host.LogIn("jdoe", "jdoe");
            Reply posted = Host.Page("ElectronicFileCheckIn.aspx", query, form);
            Assert.Equal(200, posted.Status);
            // display:none means the success panel stays hidden. The single history entry shows no
            // version was saved.
            Assert.Contains("<div id=\"SuccessPanel\" style=\"display:none;\"></div>", posted.Body);
            Assert.Single(Regex.Matches(History(document), "\"VersionNumber\""));
        }

        [Fact]
        public void TheCheckInPageChecksInADocumentTheUserCheckedOut() {
            Host.LogIn("jdoe", "jdoe");
            int document = Versioned("draft");
            string query = "db=Repository&id=" + document;
            Assert.Equal("{\"d\":true}", Host.Call("CICOService", "CheckoutDocument", "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"comment\":\"mine\"}").Body);
            var form = Host.Page("ElectronicFileCheckIn.aspx", query, null).Form();
            form["OKButton"] = "Check in";
            form["VersionDetailsEditor$CommentTextBox"] = "second draft";

            // An empty display value shows the success panel. The posted comment becomes the
            // comment of version 2.
            Assert.Contains("<div id=\"SuccessPanel\" style=\"display:;\"></div>", Host.Page("ElectronicFileCheckIn.aspx", query, form).Body);
            Assert.Contains("\"VersionNumber\":2,\"Comment\":\"second draft\"", History(document));
        }

        [Fact]
        public void UndoingACheckOutLeavesAnotherUsersCheckOutInPlaceAndTheOwnersUndoFreesTheDocument() {
            Host.LogIn("jdoe", "jdoe");
            int document = Versioned("draft");
            string checkout = "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"comment\":\"mine\"}", undo = "{\"repoName\":\"Repository\",\"documentIds\":[" + document + "]}";
            Assert.Equal("{\"d\":true}", Host.Call("CICOService", "CheckoutDocument", checkout).Body);

            Host.LogIn("admin", "admin");
            // Admin's undo of the other user's check-out answers false. The owner still sees the
            // document among its checked-out ones.
            Assert.Equal("{\"d\":false}", Host.Call("CICOService", "UndoCheckoutDocument", undo).Body);
            Host.LogIn("jdoe", "jdoe");
            Assert.Contains("\"id\":" + document + ",", Host.Call("CICOService", "GetCheckedOutDocuments", "{\"repoName\":\"Repository\"}").Body);
            Assert.Equal("{\"d\":true}", Host.Call("CICOService", "UndoCheckoutDocument", undo).Body);
            Host.LogIn("admin", "admin");
            // Admin can check out only after the owner's undo has freed the document.
            Assert.Equal("{\"d\":true}", Host.Call("CICOService", "CheckoutDocument", checkout).Body);
        }
    }
}
