using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

// The home page of Web Admin (/, common/Home.aspx): a link to each component Components.xml enables.
[Collection(RegisteredSite.Collection)]
public class ComponentChooserTests {
    readonly RegisteredSite site;

    public ComponentChooserTests(RegisteredSite site) {
        this.site = site;
    }

    [Fact]
    public void TheHomePageLinksToEachEnabledComponent() {
        var browser = new Browser(site);
        Assert.EndsWith("/common/Home.aspx", browser.Get("/").Headers("Location").Single());
        string home = browser.Get("/common/Home.aspx").Body;
        Assert.Contains("<div class=\"home-lfs container\"><a href=\"../lfs/Home.aspx\">Obnevio servers</a></div>", home);
        Assert.Contains("<div class=\"home-qfa container\"><a href=\"../qfa/Home.aspx\">Quick Fields Agent servers</a></div>", home);
        Assert.Contains("<div class=\"home-dps container\"><a href=\"../dcc/Home.aspx\">Distributed Processing Clusters</a></div>", home);
    }

    // The file is read for every page: a component it disables is left out, and a missing file is
    // written again with the three components.
    [Fact]
    public void ADisabledComponentIsLeftOutAndAMissingFileIsWrittenAgain() {
        string file = Path.Combine(site.Root, "Components.xml");
        string components = File.ReadAllText(file);
        try {
            XDocument edited = XDocument.Parse(components);
            edited.Root.Elements("WebComponent").Single(c => (string)c.Element("Name") == "QFA").Element("Enabled").Value = "false";
            edited.Save(file);
            string home = new Browser(site).Get("/common/Home.aspx").Body;
            Assert.DoesNotContain("../qfa/Home.aspx", home);
            Assert.Contains("../dcc/Home.aspx", home);

            File.Delete(file);
            Assert.Contains("../qfa/Home.aspx", new Browser(site).Get("/common/Home.aspx").Body);
            Assert.Contains("<Name>QFA</Name>", File.ReadAllText(file));
        } finally {
            File.WriteAllText(file, components);
        }
    }
}
