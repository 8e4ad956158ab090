using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>An entry's access rights as the access rights dialog shows and changes them.</summary>
    [Collection("Web Access site")]
    public class AccessRightsTests {
        readonly SiteHost m_host;

        public AccessRightsTests(WebSite site) {
            m_host = site.Host;
        }

        /// <summary>The rows of the dialog opened for the entry: name, where it comes from.</summary>
        string Rows(int entry, bool showInherited) {
            Open(entry);
            Reply rows = m_host.Call("AccessRightsService", "ARC_Callback", "{\"dict\":{\"dbname\":\"Repository\",\"id\":" + entry + ",\"showInherited\":" + (showInherited ? "true" : "false") + "}}");
            return string.Join(" ", Regex.Matches(rows.Body, "\"name\":\"([^\"]*)\"[^}]*\"inheritedFrom\":\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value + "<" + m.Groups[2].Value));
        }

        void Open(int entry) {
            Assert.Equal(200, m_host.Page("Dialogs/AccessRightsPage.aspx", "EntryID=" + entry + "&RepositoryName=Repository", null).Status);
        }

        Reply Add(int entry, string trustee, int type) {
            return m_host.Call("AccessRightsService", "ARC_Callback", "{\"dict\":{\"Command\":\"AddScope\",\"dbname\":\"Repository\",\"id\":" + entry
                + ",\"Trustees\":[{\"Scope\":\"ThisEntryAndChildren\",\"TrusteeID\":\"" + trustee + "\",\"TrusteeType\":" + type + "}]}}");
        }

        /// <summary>Opens the dialog for the entry, makes the changes and saves them, as its OK button does.</summary>
        void Save(int entry, Func<Reply> changes, string rights, bool inherit) {
            Open(entry);
            if (changes != null) Assert.Equal("{\"d\":true}", changes().Body);
            Assert.Equal("{\"d\":{\"Success\":true}}", m_host.Call("AccessRightsService", "AccessRightsPageDialog_Callback",
                "{\"ACEChanges\":{" + rights + "},\"InheritRights\":" + (inherit ? "true" : "false") + ",\"WarnEmptyACEs\":false}").Body);
        }

        [Fact]
        public void ShowsTheRightsAFolderInheritsAndRefusesATrusteeItHasAlready() {
            m_host.LogIn("admin", "admin");
            int folder = m_host.NewFolder("Rights " + Guid.NewGuid().ToString("N"));
            Assert.Equal("Everyone<Repository", Rows(folder, true));
            Assert.Equal("", Rows(folder, false));

            Save(folder, () => Add(folder, "jdoe", 0), "", true);
            Assert.Equal("jdoe<Not inherited Everyone<Repository", Rows(folder, true));

            Open(folder);
            Reply again = Add(folder, "jdoe", 0);
            Assert.Equal(500, again.Status);
            Assert.Contains("already has an access control entry", again.Body);

            Save(folder, null, "", false);
            Assert.Equal("jdoe<Not inherited", Rows(folder, true));
        }

        [Fact]
        public void ChangesTheRightsOfAnEntrysOwnTrustee() {
            m_host.LogIn("admin", "admin");
            int folder = m_host.NewProjectFolder("Rights " + Guid.NewGuid().ToString("N"));
            Save(folder, () => Add(folder, "jdoe", 0), "", true);
            Open(folder);
            string rows = m_host.Call("AccessRightsService", "ARC_Callback", "{\"dict\":{\"dbname\":\"Repository\",\"id\":" + folder + ",\"showInherited\":false}}").Body;
            string key = Regex.Match(rows, "\"key\":(-?\\d+)").Groups[1].Value, ace = "\"dbname\":\"Repository\",\"id\":" + folder + ",\"KeyValue\":" + key;

            Assert.Equal("{\"d\":true}", m_host.Call("AccessRightsService", "ACEC_Callback", "{\"dict\":{\"Command\":\"Update\"," + ace + ",\"updatedACE\":[[32,true,false]]}}").Body);
            Assert.Contains("{\"AccessRight\":32,\"Allow\":true,\"Deny\":false}", m_host.Call("AccessRightsService", "ACEC_Callback",
                "{\"dict\":{" + ace + ",\"Scope\":3,\"TrusteeID\":\"jdoe\",\"TrusteeType\":\"TRUSTEE_USER\"}}").Body);
        }

        [Fact]
        public void AUsersTrailBeginsBelowTheFolderHeMayNotSee() {
            m_host.LogIn("admin", "admin");
            string name = "Private " + Guid.NewGuid().ToString("N");
            int closed = m_host.NewFolder(name), open = m_host.NewFolder("Shared", "\\Documents\\" + name);
            Save(closed, null, "", false);
            Save(open, () => Add(open, "Everyone", 1), "\"Everyone##Trustee_Group##3\":[[1,true,false]]", true);
            Assert.Equal("Everyone<Not inherited", Rows(open, true));

            m_host.LogIn("jdoe", "jdoe");
            Reply trail = m_host.Call("BreadCrumbService", "GetPathNodesToRoot", "{\"repoName\":\"Repository\",\"entryId\":" + open + "}");
            Assert.Equal("{\"d\":[{\"id\":" + open + ",\"label\":\"Shared\",\"folder\":true,\"iconPath\":\"Assets/images/icons/folder.gif\"}]}", trail.Body);
        }
    }
}
