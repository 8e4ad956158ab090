using System.Linq;
using Xunit;
using static SignedIn;

// Tags exported to XML and imported back as the browser's export and import pages post them.
[Collection(SignedIn.Collection)]
public class TagTests {
    const int TagXml = 7; // XmlType.Tag
    readonly WebAdminSite site;

    public TagTests(WebAdminSite site) {
        this.site = site;
    }

    // Importing where the tag exists (NotExistCreate) adds a tag that differs in its secure flag,
    // as it does one that differs in its description.
    [Fact]
    public void AnImportedTagThatDiffersOnlyInBeingSecureIsAdded() {
        Browser browser = Admin(site);
        string name = Unique("Private");
        Ok(browser.Write("TagService", "CreateTag", new { Name = name, Description = "d", IsSecure = false }));
        string xml = browser.Post("/ExportHttpHandler.ashx", "server=localhost&repository=Repository1&type=" + TagXml + "&ids=" + Row(browser.List("TagService", "GetAllTags"), "Name", name)["ID"], "application/x-www-form-urlencoded").Body;

        const string boundary = "----tags";
        string form = string.Concat(new[] { "server", "localhost", "repository", "Repository1", "importXml", "0", "type", TagXml.ToString() }
            .Select((v, i) => i % 2 == 0 ? "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + v + "\"\r\n\r\n" : v + "\r\n"));
        form += "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"tags.xml\"\r\nContent-Type: text/xml\r\n\r\n" + xml.Replace("is_secure=\"0\"", "is_secure=\"1\"") + "\r\n--" + boundary + "--\r\n";
        Assert.Equal("{\"Error\":null}", browser.Post("/HttpHandler/ImportHttpHandler.ashx", form, "multipart/form-data; boundary=" + boundary).Body);
        Assert.Equal(true, Row(browser.List("TagService", "GetAllTags"), "Name", name + " (2)")["IsSecure"]);
    }
}
