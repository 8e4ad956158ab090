using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>Restoring deleted entries from the recycle bin at an entry of the user's choice.</summary>
    [Collection("Web Access site")]
    public class RecycleBinTests : SiteTestBase {
        public RecycleBinTests(WebSite site) : base(site) { }

        /// <summary>
        /// Deletion runs in the background. The token is polled at most 200 times 25 ms, about 5
        /// seconds plus the calls. A timeout is not reported here; later assertions catch it.
        /// </summary>
        void Delete(int entryId) {
            // entryIds is a string here, not an array.
            string token = Value(Host.Call("ActionsWebService", "DeleteEntries", "{\"repoName\":\"Repository\",\"entryIds\":\"" + entryId + "\"}"), "d");
            for (int i = 0; i < 200 && !Host.Call("ActionsWebService", "GetDeleteProgress", "{\"token\":" + token + "}").Body.Contains("\"completed\":true"); i++)
                Thread.Sleep(25);
        }

        [Fact]
        public void RestoresEntriesIntoTheTargetFolderOrTheFolderOfATargetDocument() {
            Host.LogIn("admin", "admin");
            int source = NewFolder("\\Projects", Unique("Deleted from")), target = NewFolder("\\Projects", Unique("Restored to"));
            int first = ImportFile(source, "first.txt", Encoding.UTF8.GetBytes("1")), second = ImportFile(source, "second.txt", Encoding.UTF8.GetBytes("2"));
            Delete(first);
            Delete(second);

            // The reply lists the IDs that were restored.
            Assert.Equal("{\"d\":[" + first + "]}", Host.Call("RecycleBinService", "RestoreEntriesAtEntry",
                "{\"repoName\":\"Repository\",\"entryIds\":[" + first + "],\"entryNames\":[\"first\"],\"targetID\":" + target + "}").Body);
            // The target is the restored document, so the second entry goes into that document's
            // folder: the same target folder.
            Host.Call("RecycleBinService", "RestoreEntriesAtEntry", "{\"repoName\":\"Repository\",\"entryIds\":[" + second + "],\"entryNames\":[\"second\"],\"targetID\":" + first + "}");
            // The rows are sorted as text, so the listing's own order does not matter.
            Assert.Equal(new[] { first + " first", second + " second" }, Rows(target).Select(r => r["id"] + " " + r["name"]).OrderBy(n => n));
            Assert.Empty(Rows(source));
        }

        [Fact]
        public void UndoesADeleteTheBrowserRecordedThroughTheUndoService() {
            Host.LogIn("admin", "admin");
            int folder = NewFolder("\\Projects", Unique("Undo"));
            int document = ImportFile(folder, "note.txt", Encoding.UTF8.GetBytes("note"));
            Delete(document);

            // Undo only replays what the browser recorded, so the event must be added before
            // ExecuteUndoCommand.
            Assert.Equal("{\"d\":true}", Host.Call("UndoService", "AddEvent", "{\"repoName\":\"Repository\",\"myevent\":\"Delete\",\"srcObj\":{\"items\":[" + document + "]}}").Body);
            Assert.Contains("\"success\":true", Host.Call("UndoService", "ExecuteUndoCommand", "{\"repoName\":\"Repository\"}").Body);
            Assert.Equal(new[] { document + " note" }, Rows(folder).Select(r => r["id"] + " " + r["name"]));
        }
    }
}
