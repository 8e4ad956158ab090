using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>Finding one's way through the folders: the trail to the root, sorted listings and the dialogs that pick an entry.</summary>
    [Collection("Web Access site")]
    public class NavigationTests {
        readonly SiteHost m_host;

        /// <summary>
        /// The host comes from the collection's shared site, so each test logs in for itself rather
        /// than relying on the session another test left.
        /// </summary>
        public NavigationTests(WebSite site) {
            m_host = site.Host;
        }

        [Fact]
        public void TheTrailLeadsFromTheRootToTheEntryForAnAdministratorAndAUser() {
            foreach (string user in new[] { "admin", "jdoe" }) {
                m_host.LogIn(user, user);
                // Entry 1 is the root. Single throws when Documents is missing or listed twice, so
                // the seeded tree is checked as well.
                int documents = m_host.Listed(1, "").Single(e => e.Key == "Documents").Value;
                int welcome = m_host.Listed(documents, "").Single(e => e.Key == "Welcome").Value;
                string trail = "{\"repoName\":\"Repository\",\"entryId\":" + welcome + "}";
                Reply reply = m_host.Call("BreadCrumbService", "GetPathNodesToRoot", trail);
                // The regex takes each id and label pair in reply order, so the trail must run
                // root first, down to the entry itself.
                Assert.Equal("[1,\"Repository\"] [" + documents + ",\"Documents\"] [" + welcome + ",\"Welcome\"]",
                    string.Join(" ", Regex.Matches(reply.Body, "\"id\":(\\d+),\"label\":(\"[^\"]*\")").Cast<Match>().Select(m => "[" + m.Groups[1].Value + "," + m.Groups[2].Value + "]")));
                // the trail is kept for the session and given again
                Assert.Equal(reply.Body, m_host.Call("BreadCrumbService", "GetPathNodesToRoot", trail).Body);
            }
        }

        [Fact]
        public void SortsAFolderByOneColumnOrMoreInEitherDirection() {
            m_host.LogIn("admin", "admin");
            // The GUID makes the name unique, so folders left by earlier runs or other tests never
            // collide with this one.
            string name = "Sorted " + Guid.NewGuid().ToString("N");
            int folder = m_host.NewFolder(name);
            // The children are made out of order, so that the default listing visibly sorts them.
            foreach (string child in new[] { "Beta", "Alpha", "Gamma" }) m_host.NewFolder(child, "\\Documents\\" + name);
            // The sort text is added after the listing's own JSON members, hence the leading
            // comma. An empty string gives the default order.
            Func<string, string> listed = sort => string.Join(" ", m_host.Listed(folder, sort).Select(e => e.Key));

            Assert.Equal("Alpha Beta Gamma", listed(""));
            // Name descending decides the order; ID only breaks ties.
            Assert.Equal("Gamma Beta Alpha", listed(",\"multisortcolumncode\":[\"Name\",\"ID\"],\"multisortisascs\":[false,true]"));
            // the columns sort in turn: all the same type, then by name
            Assert.Equal("Alpha Beta Gamma", listed(",\"multisortcolumncode\":[\"COLTYPE_ENTRY_TYPE\",\"Name\"],\"multisortisascs\":[false,true]"));
        }

        [Fact]
        public void OpensTheEntryPickerAndTheRecycledItemsWithTheirJsonQuery() {
            m_host.LogIn("jdoe", "jdoe");
            string name = "Picked " + Guid.NewGuid().ToString("N");
            int folder = m_host.NewFolder(name), documents = m_host.Listed(1, "").Single(e => e.Key == "Documents").Value;

            // Each value is a URL-encoded JSON literal (%22 is a quote). Documents is excluded and
            // the picker starts in the new folder.
            Reply picker = m_host.Page("Dialogs/EntryPicker.aspx", "RepositoryName=%22Repository%22&DlgTitle=%22SELECT_FOLDER%22&ValidEntryTypes=[%22FOLDER%22]"
                + "&ValidEntryTypesMsg=[]&EntriesPerPage=[25]&ExcludeEntryList=[" + documents + "]&ExcludeErrorMsg=[]&ShowEntryTypes=[%22FOLDER%22]&AllowMultipleSelect=[true]&StartLocation=[" + folder + "]", null);
            Assert.Equal(200, picker.Status);
            Assert.Contains("data-starting-folder-id=\"" + folder + "\"", picker.Body);
            Assert.Contains("StartLocation=[" + folder + "];EntriesPerPage=[25];AllowMultipleSelect=[true];", picker.Body);
            Assert.Contains("ExcludeEntryList=[" + documents + "];", picker.Body);
            // Backslashes come back doubled, as in a JavaScript string, and PathToRootIDs runs
            // root first.
            Assert.Contains("EntryFullPath=\"Repository\\\\Documents\\\\" + name + "\";PathToRootIDs=[1," + documents + "," + folder + "];", picker.Body);

            Reply recycled = m_host.Page("Dialogs/EntryRecycledItems.aspx", "RepositoryName=%22Repository%22&DlgTitle=%22RECYCLE_BIN%22&StartLocation=[" + folder + "]", null);
            Assert.Contains("RepositoryName='Repository';StartLocation=[" + folder + "];", recycled.Body);
            // The title's text is taken from the string table, so the test follows the resource
            // rather than a fixed wording.
            Assert.Matches("<title>\\s*" + Obnevio.WebAccess.Resources.StringTable.GetString("RECYCLE_BIN") + " - " + name, recycled.Body);

            // the name inside the quotes is still checked against the configured repositories
            Reply unknown = m_host.Page("Dialogs/EntryRecycledItems.aspx", "RepositoryName=%22Elsewhere%22&DlgTitle=%22RECYCLE_BIN%22", null);
            Assert.Equal(500, unknown.Status);
            Assert.Contains("The repository 'Elsewhere' is not configured.", unknown.Body);
        }
    }
}
