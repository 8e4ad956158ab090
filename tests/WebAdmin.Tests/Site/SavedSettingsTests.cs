using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Saved trustee settings (SavedSettingService): a trustee's settings kept as a named preset.
[Collection(RegisteredSite.Collection)]
public class SavedSettingsTests {
    readonly RegisteredSite site;

    public SavedSettingsTests(RegisteredSite site) {
        this.site = site;
    }

    static IEnumerable<string> Presets(Browser browser) {
        // The preset names arrive as an array under RD.
        return ((ArrayList)browser.Call(Browser.Handler, "SavedSettingService", "GetSavedSettings", "").Json["RD"]).Cast<string>();
    }

    // A repository user's settings as the account dialogs read them (the traditional server's
    // regime among them), with the privileges Trustee, Volume and Tag.
    static Dictionary<string, object> Settings(Browser browser) {
        Reply users = browser.Call(Browser.Handler, "AccountService", "GetLfUserList", RegisteredSite.Repository, "localhost", "Repository1", new Dictionary<string, object> { { "page", 1 }, { "rows", 10 }, { "sidx", "" }, { "sord", "asc" } });
        // Single fails unless the first page of 10 holds exactly one user.
        string sid = (string)((ArrayList)users.Result["rows"]).Cast<Dictionary<string, object>>().Single()["id"];
        Dictionary<string, object> user = browser.Call(Browser.Handler, "AccountService", "GetUserGeneralInfo", RegisteredSite.Repository, "localhost", "Repository1", sid).Result;
        user["Privileges"] = 1 | 2 | 0x400000;
        return user;
    }

    [Fact]
    public void AUsersSettingsAreSavedListedReadAndDeleted() {
        Browser browser = site.SignedIn();
        Dictionary<string, object> user = Settings(browser);
        Assert.Equal(0, user["LicenseRegime"]);

        // The server chooses the preset's name and returns it. That name is used to read and
        // delete the preset.
        string name = (string)browser.Call(Browser.HandlerRW, "SavedSettingService", "SaveUserSettings", "", user, "").Json["RD"];
        Assert.Contains(name, Presets(browser));
        Dictionary<string, object> saved = browser.Call(Browser.Handler, "SavedSettingService", "GetSavedSetting", "", name).Result;
        // The preset keeps the type tag WebLfUser along with the user's values.
        Assert.Equal("WebLfUser", saved["__type"]);
        Assert.Equal(1 | 2 | 0x400000, saved["Privileges"]);
        Assert.Equal("admin", saved["Name"]);

        browser.Call(Browser.HandlerRW, "SavedSettingService", "DeleteSavedSetting", "", name);
        Assert.DoesNotContain(name, Presets(browser));
    }
}
