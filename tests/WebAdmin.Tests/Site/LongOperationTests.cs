using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static SignedIn;

// A volume export runs as a long operation: listed while it runs, its work done when it is polled
// to the end, and nothing done when it is cancelled.
[Collection(SignedIn.Collection)]
public class LongOperationTests {
    readonly WebAdminSite site;

    public LongOperationTests(WebAdminSite site) {
        this.site = site;
    }

    static object Export(string id, string path) {
        // NewVolume returns the ID as a string, and the export takes it as an int.
        return new { ID = int.Parse(id), Destination = 0, EncryptionOptions = new { Encrypt = false }, Path = path, VolumeFormatVersion = 0 };
    }

    static List<Dictionary<string, object>> Running(Browser browser) {
        return Rows(browser.List("LongOperationService", "GetLongOperations"));
    }

    [Fact]
    public void AnOperationRunsUntilItIsPolledToTheEndOrCancelled() {
        Browser browser = Admin(site);
        string id = VolumeTests.NewVolume(site, browser, Unique("Exported"));
        string cancelledPath = Path.Combine(site.Root, "..", Unique("cancelled")), donePath = Path.Combine(site.Root, "..", Unique("done"));

        string cancelled = (string)((Dictionary<string, object>)Ok(browser.Write("VolumeService", "ExportVolume", Export(id, cancelledPath))))["Guid"];
        var listed = Running(browser).Single(o => (string)o["ID"] == cancelled);
        Assert.Equal(new object[] { "admin", 4 }, new[] { listed["AccountName"], listed["OperationType"] });
        // Between 1 and 99 percent, the export has started but is not finished.
        Assert.InRange((int)listed["CompletedPercent"], 1, 99);
        Ok(browser.Write("LongOperationService", "Cancel", (object)new[] { cancelled }));
        Assert.DoesNotContain(Running(browser), o => (string)o["ID"] == cancelled);
        // A cancelled export leaves no output directory.
        Assert.False(Directory.Exists(cancelledPath));

        string done = (string)((Dictionary<string, object>)Ok(browser.Write("VolumeService", "ExportVolume", Export(id, donePath))))["Guid"];
        // The export moves forward as it is polled, and volume.xml must not appear before progress
        // reaches 100. The loop has no bound of its own.
        while (VolumeTests.Progress(browser, done) < 100)
            Assert.False(File.Exists(Path.Combine(donePath, "volume.xml")));
        Assert.True(File.Exists(Path.Combine(donePath, "volume.xml")));
        // A finished operation is no longer listed.
        Assert.DoesNotContain(Running(browser), o => (string)o["ID"] == done);
    }
}
