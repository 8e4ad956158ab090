using System;
using System.Linq;
using System.Text;
using Obnevio.WebAccess.Resources;
using Xunit;
using static WebAccess.Tests.SiteJobs.LightSteps;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>The Light folder listing's actions bar and the action pages it opens with the entries checked.</summary>
    [Collection("Web Access site")]
    public class LightActionsTests {
        readonly SiteHost m_host;

        public LightActionsTests(WebSite site) { m_host = site.Host; }

        /// <summary>
        /// A fresh GUID in each folder's name keeps tests that share the site, and earlier runs,
        /// from ever meeting the same folder.
        /// </summary>
        int NewFolder() { return m_host.NewProjectFolder("Actions " + Guid.NewGuid().ToString("N")); }

        [Fact]
        public void RenamesTheCheckedEntryAndReturnsToItsFolder() {
            m_host.LogIn("jdoe", "jdoe");
            int folder = NewFolder(), document = m_host.Import(folder, "notes.txt", Encoding.UTF8.GetBytes("notes"));

            Reply rename = m_host.Act(folder, document, "RenameAction");
            Assert.Contains(string.Format(StringTable.GetString("RENAME_FORMATTER2"), "notes.txt"), rename.Body);
            // The return link is compared HTML-encoded, while the redirect's Location below is
            // compared unencoded.
            Assert.Contains("<a id=\"ReturnLink\" href=\"FolderListing.aspx?db=Repository&amp;id=" + folder + "\">", rename.Body);

            Reply renamed = m_host.Post(rename, Fields("NewName", "minutes.txt", "ChangeName", "Rename"));
            Assert.Equal("/Light/FolderListing.aspx?db=Repository&id=" + folder, renamed.Location);
            // The rename keeps the entry's id: the same document is found under its new name.
            Assert.Equal(document, m_host.IdIn(folder, "minutes.txt"));
        }

        [Fact]
        public void RefusesNoActionNoEntryAndAnEntryCheckedOut() {
            m_host.LogIn("admin", "admin");
            int folder = NewFolder(), document = m_host.Import(folder, "draft.txt", Encoding.UTF8.GetBytes("draft"));

            // refused, the listing stays on the folder
            Reply refused = m_host.Act(folder, document, "0");
            // "0" as an action is refused with the same message as an unknown action name.
            Assert.Equal(StringTable.GetString("NO_ACTION_SELECTED"), refused.Error());
            Assert.Contains("id=" + document + "\">&lrm;draft.txt&lrm;</a>", refused.Body);
            Assert.Equal(StringTable.GetString("NO_ACTION_SELECTED"), m_host.Act(folder, document, "Unknown").Error());
            // An entry id of 0 means that no entry is checked.
            Assert.Equal(StringTable.GetString("NO_ENTRY_SELECTED"), m_host.Act(folder, 0, "RenameAction").Error());

            // The check-out goes through the check-in/check-out web service, whose JSON reply
            // wraps the result in "d".
            Assert.Equal("{\"d\":true}", m_host.Call("CICOService", "CheckoutDocument", "{\"repoName\":\"Repository\",\"documentId\":" + document + ",\"comment\":\"\"}").Body);
            // A checked-out entry cannot be renamed, but the delete page still opens, listing it
            // as locked and disabling its button.
            Assert.Equal(StringTable.GetString("ENTRY_LOCKED_NO_ACTION"), m_host.Act(folder, document, "RenameAction").Error());
            Reply delete = m_host.Act(folder, document, "DeleteAction");
            Assert.Contains("<div id=\"ListedItemsLocked\"><div>draft.txt</div></div>", delete.Body);
            Assert.Contains("disabled=\"disabled\" id=\"DeleteItems\"", delete.Body);
        }

        [Fact]
        public void OpensCheckOutThenReplacesAndRemovesTheElectronicFile() {
            m_host.LogIn("admin", "admin");
            int folder = NewFolder(), document = m_host.Import(folder, "data.csv", Encoding.UTF8.GetBytes("a,b"));

            Assert.Contains(string.Format(StringTable.GetString("CHECK_OUT_DOCUMENT_FORMATTER"), "data.csv"), m_host.Act(folder, document, "CheckInCheckOut").Body);

            Reply change = m_host.Act(folder, document, "AddReplaceEFile");
            // The upload is posted to the form's own action, split into path and query, along with
            // the fields the page's form carries.
            string query, path = FormAction(change, out query);
            var form = change.Form();
            form["AddReplaceFile"] = "Add replace";
            Reply replaced = m_host.Upload(path, query, form, "NewFile", "data.csv", Encoding.UTF8.GetBytes("c,d"));
            Assert.Equal("/Light/FolderListing.aspx?db=Repository&id=" + folder, replaced.Location);
            // The replaced file belongs to the same document id, and downloading it returns the
            // new bytes.
            Assert.Equal("c,d", Encoding.UTF8.GetString(m_host.Download(folder, document)));

            Reply remove = m_host.Act(folder, document, "DeleteEFile");
            Assert.Contains(string.Format(StringTable.GetString("DELETE_ASSOCIATED_ELECTRONIC_FILE_FORMATTER"), "data.csv"), remove.Body);
            Assert.Equal(302, m_host.Post(remove, Fields("Deleteitem", "Delete")).Status);
            // Once the file is removed, asking to remove it again is refused.
            Assert.Equal(StringTable.GetString("NO_ELECT_FILE"), m_host.Act(folder, document, "DeleteEFile").Error());
        }

        [Fact]
        public void DeletesCopiesAndMakesShortcutsOfTheCheckedEntry() {
            m_host.LogIn("jdoe", "jdoe");
            string targetName = "Target " + Guid.NewGuid().ToString("N"), targetPath = "Repository\\Projects\\" + targetName;
            int folder = NewFolder(), target = m_host.NewProjectFolder(targetName);
            int report = m_host.Import(folder, "report.txt", Encoding.UTF8.GetBytes("report")), old = m_host.Import(folder, "old.txt", Encoding.UTF8.GetBytes("old"));

            Reply delete = m_host.Act(folder, old, "DeleteAction");
            Assert.Contains("<div id=\"ListedItemsToDelete\"><div>old.txt</div></div>", delete.Body);
            Assert.Equal("/Light/FolderListing.aspx?db=Repository&id=" + folder, m_host.Post(delete, Fields("DeleteItems", "Delete")).Location);
            // IdIn gives 0 when no entry of that name is in the folder.
            Assert.Equal(0, m_host.IdIn(folder, "old.txt"));

            Reply copy = m_host.Post(m_host.Act(folder, report, "MoveCopyAction"),
                Fields("LocationSelector$PathButton", "PathButton", "LocationSelector$PathInput", targetPath, "LetsCopy", "1", "MoveCopyItems", "Copy"));
            Assert.Null(copy.Error());
            Assert.NotEqual(0, m_host.IdIn(target, "report.txt"));
            // The source keeps the same entry and id, so the entry was copied, not moved.
            Assert.Equal(report, m_host.IdIn(folder, "report.txt"));

            Reply shortcut = m_host.Post(m_host.Act(folder, report, "CreateShortcutAction"),
                Fields("LocationSelector$PathButton", "PathButton", "LocationSelector$PathInput", targetPath, "CreateShortcut", "Create shortcut"));
            Assert.Null(shortcut.Error());
            Assert.NotEqual(0, m_host.IdIn(target, string.Format(StringTable.GetString("SHORTCUT_TO_X_FORMATTER"), "report.txt")));
        }

        [Fact]
        public void MovesNothingWhenTheRecentEntriesListShowsItsPrompt() {
            m_host.LogIn("jdoe", "jdoe");
            int folder = NewFolder(), target = NewFolder(), memo = m_host.Import(folder, "memo.txt", Encoding.UTF8.GetBytes("memo"));
            // the target's listing puts it among the recent folders, so the list is offered
            Assert.Equal(0, m_host.IdIn(target, "memo.txt"));

            Reply moved = m_host.Post(m_host.Act(folder, memo, "MoveCopyAction"), Fields("LocationSelector$ListedEntriesButton", "ListedEntriesButton", "MoveCopyItems", "Move"));
            Assert.Equal(StringTable.GetString("NOT_A_FOLDER"), moved.Error());
            Assert.Equal(memo, m_host.IdIn(folder, "memo.txt"));
        }

        [Fact]
        public void DownloadsTheElectronicFileByTheListingsLinkAndThroughTheBar() {
            m_host.LogIn("jdoe", "jdoe");
            int folder = m_host.NewProjectFolder("Export " + Guid.NewGuid().ToString("N")), document = m_host.Import(folder, "table.csv", Encoding.UTF8.GetBytes("x,y"));

            Assert.Equal("x,y", Encoding.UTF8.GetString(m_host.Download(folder, document)));
            Reply bar = m_host.Act(folder, document, "ExportAction");
            Assert.Contains("value=\"4\" id=\"ElectronicSelect\" type=\"radio\" name=\"ExportType\" checked=\"checked\"", bar.Body);
            Reply ready = m_host.Post(bar, Fields("DownloadFile", "Download file"));
            Assert.Equal("x,y", Encoding.UTF8.GetString(m_host.Page("Dialogs/Export/GetExportFile.aspx", ready.Location.Substring(ready.Location.IndexOf('?') + 1), null).Data));
        }
    }
}
