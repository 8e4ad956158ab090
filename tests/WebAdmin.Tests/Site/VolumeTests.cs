using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static SignedIn;

// Volumes: encryption runs as a long operation the browser polls; an encrypted volume is locked
// and unlocked with its password.
[Collection(SignedIn.Collection)]
public class VolumeTests {
    readonly WebAdminSite site;

    public VolumeTests(WebAdminSite site) {
        this.site = site;
    }

    // A new volume in the site's temp dir; its id.
    internal static string NewVolume(WebAdminSite site, Browser browser, string name) {
        // The volume folder sits beside the site root, and spaces in the name become dashes.
        string path = Path.GetFullPath(Path.Combine(site.Root, "..", name.Replace(' ', '-')));
        Ok(browser.Write("VolumeService", "CreateVolume", new { Name = name, FixPath = path, RemoveablePath = "", IsLogical = false }));
        // The id is looked up by name, so callers pass a unique name.
        return (string)Volume(browser, name)["ID"];
    }

    internal static Dictionary<string, object> Volume(Browser browser, string name) {
        return Row(browser.Read("VolumeService", "GetVolumes"), "Name", name);
    }

    internal static int Progress(Browser browser, string operation) {
        return (int)((Dictionary<string, object>)Ok(browser.Read("VolumeService", "GetProgress", operation, true)))["PercentComplete"];
    }

    [Fact]
    public void AnEncryptedVolumeIsLockedAndUnlockedWithItsPassword() {
        Browser browser = Admin(site);
        string name = Unique("Vault");
        string id = NewVolume(site, browser, name);
        var encrypt = (Dictionary<string, object>)Ok(browser.Write("VolumeService", "EncryptVolume", id, "s3cret", 1));
        // The first progress value comes with the encrypt reply. Polling goes on until 100.
        var polled = new List<int> { (int)encrypt["PercentComplete"] };
        while (polled.Last() < 100)
            polled.Add(Progress(browser, (string)encrypt["Guid"]));
        // One step per call means three polls follow the value from the encrypt reply.
        Assert.Equal(new[] { 25, 50, 75, 100 }, polled);
        // Encryption leaves the volume unlocked.
        Assert.Equal(new object[] { true, false }, new[] { Volume(browser, name)["IsEncrypted"], Volume(browser, name)["IsLocked"] });

        // An empty password locks the volume. The right password unlocks it, and a wrong one is
        // refused, leaving it locked.
        Ok(browser.Write("VolumeService", "LockVolume", id, ""));
        Assert.Equal(true, Volume(browser, name)["IsLocked"]);
        // A locked volume refuses to be disabled.
        Assert.Equal("The volume is locked.", Error(browser.Write("VolumeService", "SetVolumeDisabled", id)));
        Assert.Equal("The volume password is incorrect.", Error(browser.Write("VolumeService", "LockVolume", id, "wrong")));
        Assert.Equal(true, Volume(browser, name)["IsLocked"]);
        Ok(browser.Write("VolumeService", "LockVolume", id, "s3cret"));
        Assert.Equal(false, Volume(browser, name)["IsLocked"]);
    }
}
