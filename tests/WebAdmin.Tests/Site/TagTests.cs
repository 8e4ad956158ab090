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
        string xml = browser.Export(TagXml, Row(browser.List("TagService", "GetAllTags"), "Name", name)["ID"]);
        Assert.Equal("{\"Error\":null}", browser.Import(TagXml, xml.Replace("is_secure=\"0\"", "is_secure=\"1\"")).Body);
        Assert.Equal(true, Row(browser.List("TagService", "GetAllTags"), "Name", name + " (2)")["IsSecure"]);
    }
}
