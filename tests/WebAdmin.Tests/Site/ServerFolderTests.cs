using System.IO;
using System.Linq;
using Xunit;
using static SignedIn;

// The server's folder browser (choosing a repository or volume path): drives, then the folders of
// the path each node carries.
[Collection(SignedIn.Collection)]
public class ServerFolderTests {
    readonly WebAdminSite site;

    public ServerFolderTests(WebAdminSite site) {
        this.site = site;
    }

    [Fact]
    public void TheBrowserWalksFromADriveThroughTheFoldersPaths() {
        Browser browser = Admin(site);
        // The root drive is named "/\": a slash followed by a backslash.
        var drive = Rows(browser.Call(Browser.Handler, "ServerFolderService", "GetSeverDrives", ServerPage, "localhost")).Single(d => (string)d["name"] == "/\\");
        var folders = Rows(browser.Call(Browser.Handler, "ServerFolderService", "GetDirectories", ServerPage, "localhost", drive["path"]));
        // The root is absolute, so Split('/')[0] is empty and [1] is the first folder.
        string path = (string)folders.Single(f => (string)f["name"] == site.Root.Split('/')[1])["path"];
        // Each step finds the next folder by name in the listing of the path the previous node
        // carried.
        foreach (string name in site.Root.Split('/').Skip(2))
            path = (string)Rows(browser.Call(Browser.Handler, "ServerFolderService", "GetDirectories", ServerPage, "localhost", path)).Single(f => (string)f["name"] == name)["path"];
        // Node paths use backslashes and end with one. For example, root "/a/b" gives "/\a\b\".
        Assert.Equal("/\\" + site.Root.Substring(1).Replace('/', '\\') + "\\", path);
        var inSite = Rows(browser.Call(Browser.Handler, "ServerFolderService", "GetDirectories", ServerPage, "localhost", path)).Select(f => f["name"]);
        // The listing comes back sorted by name.
        Assert.Equal(Directory.GetDirectories(site.Root).Select(Path.GetFileName).OrderBy(n => n), inSite);
    }
}
