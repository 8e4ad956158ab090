using System.Collections.Generic;
using System.Linq;
using Xunit;
using static SignedIn;

// Classification levels are named by their level number in every call.
[Collection(SignedIn.Collection)]
public class ClassificationLevelTests {
    readonly WebAdminSite site;

    public ClassificationLevelTests(WebAdminSite site) {
        this.site = site;
    }

    static Dictionary<string, object> Level(Browser browser, int number) {
        // Each level is fetched by its level number, not by a row ID or position.
        return (Dictionary<string, object>)Ok(browser.Read("ClassificationLevelService", "GetClassificationLevel", number));
    }

    [Fact]
    public void LevelsAreReadChangedAndDeletedByTheirNumber() {
        Browser browser = Admin(site);
        // Level 10 is created before level 1, so a read that went by creation order would return
        // the wrong name.
        Ok(browser.Write("ClassificationLevelService", "CreateClassificationLevel", new { LevelNumber = 10, Name = "Secret", Description = "" }));
        Ok(browser.Write("ClassificationLevelService", "CreateClassificationLevel", new { LevelNumber = 1, Name = "Public", Description = "" }));
        Assert.Equal("Secret", Level(browser, 10)["Name"]);
        Assert.Equal("Public", Level(browser, 1)["Name"]);

        Ok(browser.Write("ClassificationLevelService", "EditClassificationLevel", new { LevelNumber = 10, Name = "Top secret", Description = "need to know" }));
        Assert.Equal("need to know", Level(browser, 10)["Description"]);
        // DeleteClassificationLevels takes level numbers.
        Ok(browser.Write("ClassificationLevelService", "DeleteClassificationLevels", new[] { 1 }));
        // A missing level is reported as an error that names the number asked for.
        Assert.Equal("The classification level 1 was not found.", Error(browser.Read("ClassificationLevelService", "GetClassificationLevel", 1)));
        var levels = Rows(browser.Read("ClassificationLevelService", "GetAllClassificationLevels", Grid));
        // The edit renamed level 10, and level 1 is gone, so only "Top secret" remains.
        Assert.Equal(new object[] { "Top secret" }, levels.Select(l => l["Name"]));
    }
}
