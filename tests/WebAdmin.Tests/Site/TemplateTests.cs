using System.Linq;
using Xunit;
using static SignedIn;

[Collection(SignedIn.Collection)]
public class TemplateTests {
    readonly WebAdminSite site;

    public TemplateTests(WebAdminSite site) {
        this.site = site;
    }

    [Fact]
    public void ATemplateWithoutANameIsRefusedAndNotListed() {
        Browser browser = Admin(site);
        // The name is empty, so the edit is refused with this message.
        Assert.Equal("A template needs a name.", Error(browser.Write("TemplateService", "EditTemplate", new { ID = "", Name = "", Description = "", Color = "", ChangedFields = new object[0], FieldNames = new string[0] }, new object[0])));
        // No template with an empty name is listed afterwards.
        Assert.DoesNotContain("", Rows(browser.Read("TemplateService", "GetAllTemplates")).Select(t => t["Name"]));
    }
}
