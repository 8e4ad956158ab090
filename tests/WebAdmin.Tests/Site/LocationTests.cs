using System.Collections.Generic;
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

    // A search of the grid counts only the rows it finds, one page each here.
    [Fact]
    public void AGridSearchCountsOnlyTheLocationsFound() {
        Browser browser = Admin(site);
        string name = Unique("Vault");
        Ok(browser.Write("LocationService", "CreateLocation", new { Name = name, Description = "" }));
        Ok(browser.Write("LocationService", "CreateLocation", new { Name = Unique("Vault"), Description = "" }));
        var grid = (Dictionary<string, object>)Ok(browser.List("LocationService", "GetLocations", new { page = 1, rows = 1, sidx = "Name", sord = "asc", FieldName = "Name", SearchStr = name }));
        Assert.Equal(new object[] { 1, 1 }, new[] { grid["records"], grid["total"] });
    }
}
