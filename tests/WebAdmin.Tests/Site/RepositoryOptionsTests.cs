using System.Collections.Generic;
using Xunit;

// The watermark defaults of the repository options (RepositoryOptions.ascx, its GroupWatermarkTab).
[Collection(RegisteredSite.Collection)]
public class RepositoryOptionsTests {
    readonly RegisteredSite site;

    public RepositoryOptionsTests(RegisteredSite site) {
        this.site = site;
    }

    static Dictionary<string, object> Watermark(Browser browser) {
        // The read goes through Handler. The save below must go through HandlerRW.
        return browser.Call(Browser.Handler, "RepositoryOptionService", "LoadGroupWatermark", RegisteredSite.Repository, "localhost", "Repository1").Result;
    }

    // A side without text keeps the default size (50).
    [Fact]
    public void TheWatermarkDefaultsAreSavedAndReadBack() {
        Browser browser = site.SignedIn();
        Dictionary<string, object> watermark = Watermark(browser);
        watermark["XPosition"] = 2;
        watermark["RotationAngle"] = 45;
        watermark["PercentSize"] = 30;
        watermark["Header"] = "CONFIDENTIAL";
        watermark["HeaderPercentSize"] = 12;
        // The footer is empty, so its size of 20 is not kept. It reads back as the default 50.
        watermark["Footer"] = "";
        watermark["FooterPercentSize"] = 20;
        Assert.Equal(200, browser.Call(Browser.HandlerRW, "RepositoryOptionService", "SetGroupWatermark", RegisteredSite.Repository, "localhost", "Repository1", watermark).Status);

        // A fresh sign-in reads the values back, so they come from what the server stored.
        Dictionary<string, object> saved = Watermark(site.SignedIn());
        Assert.Equal(new object[] { 2, 45, 30, "CONFIDENTIAL", 12, "", 50 },
            new[] { saved["XPosition"], saved["RotationAngle"], saved["PercentSize"], saved["Header"], saved["HeaderPercentSize"], saved["Footer"], saved["FooterPercentSize"] });
    }
}
