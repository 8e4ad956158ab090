using System.Text;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>Records management on a record folder made in the seeded record series \Records.</summary>
    [Collection("Web Access site")]
    public class RecordsTests : SiteTestBase {
        public RecordsTests(WebSite site) : base(site) { }

        /// <summary>
        /// A folder outside a record series answers with an empty object.
        /// </summary>
        Reply Data(int entryId) {
            return Host.Call("RecordsManagementService", "GetRecordManagementData", "{\"repoName\":\"Repository\",\"entryId\":" + entryId + "}");
        }

        [Fact]
        public void ClosesReopensDatesAndCutsOffANewRecordFolderAndItsDialogsOpen() {
            Host.LogIn("admin", "admin");
            // Only a folder made under the record series gets a status and events.
            int folder = NewFolder("\\Records", Unique("Case"));
            string args = "{\"repoName\":\"Repository\",\"folderId\":" + folder + "}";
            Assert.Contains("\"CurrentStatus\":\"Active\"", Data(folder).Body);

            // The close and reopen replies go unchecked; their effect is read back through Data.
            Host.Call("RecordsManagementService", "CloseFolder", args);
            Assert.Contains("\"CurrentStatus\":\"Closed\"", Data(folder).Body);
            Host.Call("RecordsManagementService", "ReopenFolder", args);
            // Event 1 is the one event the folder lists. The date uses the ASP.NET JSON form:
            // milliseconds since the Unix epoch.
            Assert.Equal("{\"d\":true}", Host.Call("RecordsManagementService", "SetEventDate",
                "{\"repoName\":\"Repository\",\"folderId\":" + folder + ",\"eventIndex\":1,\"newEventDate\":\"\\/Date(1700049600000)\\/\"}").Body);
            Host.Call("RecordsManagementService", "PerformCutoff", "{\"repoName\":\"Repository\",\"entryId\":" + folder + "}");

            string data = Data(folder).Body;
            Assert.Contains("\"CurrentStatus\":\"Cutoff\"", data);
            Assert.Contains("\"Events\":[[1,\"Contract end\",\"11/15/2023\"]]", data);
            // IsCutoff turns true only after PerformCutoff.
            Assert.Contains("\"IsCutoff\":true,\"HasRetSched\":true", data);

            int record = ImportFile(folder, "memo.txt", Encoding.UTF8.GetBytes("memo"));
            // The dialogs name their parameters differently (r and i, db and id), each as its page
            // reads them.
            Assert.Equal(200, Host.Page("Dialogs/RecordManagement.aspx", "dialog=myDialog&r=Repository&i=" + folder, null).Status);
            Assert.Equal(200, Host.Page("Dialogs/VitalRecord.aspx", "dialog=myDialog&db=Repository&id=" + record, null).Status);
            Assert.Equal(200, Host.Page("Dialogs/EventProjection.aspx", "db=Repository&id=" + record, null).Status);
            Reply plan = Host.Page("RMFilePlan.aspx", "r=Repository&t=1&i=" + folder, null);
            Assert.Contains("<li><b>Cutoff criterion</b>: Contract ended</li>", plan.Body);
            // Ending in </html> shows the page rendered to the end instead of stopping at an
            // error.
            Assert.EndsWith("</html>", plan.Body);
        }

        [Fact]
        public void AFolderOutsideARecordSeriesHasNoRecordsData() {
            Host.LogIn("admin", "admin");
            Assert.Equal("{\"d\":{}}", Data(NewFolder("\\Projects", Unique("Plain"))).Body);
        }
    }
}
