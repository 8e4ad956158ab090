using Xunit;
using static SignedIn;

// Records locations as the browser saves them: fields the user leaves unset are not sent.
[Collection(SignedIn.Collection)]
public class LocationTests {
    readonly WebAdminSite site;

    public LocationTests(WebAdminSite site) {
        this.site = site;
    }

    [Fact]
    public void ALocationWithOnlyANameIsListedWithoutContactInformation() {
        Browser browser = Admin(site);
        string name = Unique("Vault");
        Ok(browser.Write("LocationService", "CreateLocation", new { Name = name, Description = "offsite" }));
        var location = Row(browser.List("LocationService", "GetLocations"), "Name", name);
        Assert.Equal("offsite", location["Description"]);
        Assert.Equal(false, location["ContactInformation"]);
    }
}
