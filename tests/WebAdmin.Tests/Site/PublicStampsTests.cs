using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Public stamps: the image is posted to PublicStampHttpHandler.ashx, which keeps it for the
// session, then PublicStampsService.CreateStamp saves it under the name the user gives.
[Collection(RegisteredSite.Collection)]
public class PublicStampsTests {
    const string Upload = "/HttpHandler/PublicStampHttpHandler.ashx";
    readonly RegisteredSite site;

    public PublicStampsTests(RegisteredSite site) {
        this.site = site;
    }

    // A 1x1 24-bit BMP file: the 14-byte file header, then the bitmap the repository keeps.
    static byte[] Bitmap() {
        var dib = new MemoryStream();
        var writer = new BinaryWriter(dib);
        writer.Write(40); writer.Write(1); writer.Write(1); writer.Write((short)1); writer.Write((short)24);
        writer.Write(0); writer.Write(4); writer.Write(2835); writer.Write(2835); writer.Write(0); writer.Write(0);
        writer.Write(new byte[] { 0x20, 0x40, 0x60, 0 });
        var file = new MemoryStream();
        writer = new BinaryWriter(file);
        writer.Write((byte)'B'); writer.Write((byte)'M'); writer.Write(14 + (int)dib.Length); writer.Write(0); writer.Write(54);
        writer.Write(dib.ToArray());
        return file.ToArray();
    }

    static Reply Create(Browser browser, string name) {
        return browser.Call(Browser.HandlerRW, "PublicStampsService", "CreateStamp", RegisteredSite.Repository, "localhost", "Repository1", new Dictionary<string, object> { { "Name", name } });
    }

    static IEnumerable<string> Stamps(Browser browser) {
        Reply stamps = browser.Call(Browser.Handler, "PublicStampsService", "GetStamps", RegisteredSite.Repository, "localhost", "Repository1");
        return ((ArrayList)stamps.Result["Stamps"]).Cast<Dictionary<string, object>>().Select(s => (string)s["Name"]);
    }

    [Fact]
    public void AnUploadedImageIsSavedAsANamedStamp() {
        Browser browser = site.SignedIn();
        Assert.Equal("{\"Error\":null}", browser.Upload(Upload, "approved.bmp", Bitmap()).Body);
        Assert.Equal(200, Create(browser, "Approved").Status);
        Assert.Contains("Approved", Stamps(browser));
    }

    // Without an image of the session, or with less than a file header, no stamp is made.
    [Fact]
    public void NoStampWithoutAnUploadedImage() {
        Browser browser = site.SignedIn();
        Assert.Equal(typeof(NullReferenceException).FullName, Create(browser, "Nothing").Json["ExeptionType"]);
        Assert.Equal("{\"Error\":null}", browser.Upload(Upload, "short.bmp", new byte[10]).Body);
        Assert.Equal(500, Create(browser, "Short").Status);
        Assert.DoesNotContain("Nothing", Stamps(browser));
        Assert.DoesNotContain("Short", Stamps(browser));
    }
}
