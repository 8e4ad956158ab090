using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;
using Xunit;

// The preferences dialog (LazyLoadContent/WebAdminSetting.aspx), filled from the user's profile and
// saved with ConfigurationService.SetPreferences.
[Collection(RegisteredSite.Collection)]
public class PreferencesTests {
    readonly RegisteredSite site;

    public PreferencesTests(RegisteredSite site) {
        this.site = site;
    }

    static IEnumerable<string> Selected(Browser browser) {
        string dialog = browser.Get("/LazyLoadContent/WebAdminSetting.aspx").Body;
        // One alternative captures a selected option's value in group 1, the other the checked
        // Hijri box's id in group 2. Joining the two groups yields whichever matched, in page
        // order.
        return Regex.Matches(dialog, "<option value=\"([^\"]*)\" selected=\"selected\"|id=\"(UseHijriChk)\" checked").Cast<Match>().Select(m => m.Groups[1].Value + m.Groups[2].Value);
    }

    [Fact]
    public void SavedPreferencesFillTheDialogAndTheReplies() {
        var browser = new Browser(site);
        string dialog = browser.Get("/LazyLoadContent/WebAdminSetting.aspx").Body;
        Assert.Contains("<option value=\"Asia/Tokyo\">(UTC+09:00) Osaka, Sapporo, Tokyo</option>", dialog);
        Assert.Contains("<option value=\"en-US\">English</option>", dialog);
        // Before any save, no time zone option is selected.
        Assert.Equal(new[] { "3", "0" }, Selected(browser));

        Reply save = browser.Call(Browser.HandlerRW, "ConfigurationService", "SetPreferences", "", "en-US", "Asia/Tokyo", true, 1, 1);
        Assert.Equal(200, save.Status);
        var pv = (Dictionary<string, object>)((Dictionary<string, object>)save.Json["GD"])["PV"];
        Assert.Equal("1", pv["useHijri"]);
        Assert.Equal(1, pv["HL"]);
        // The saved preference is also pushed into the reply's client info and the TZ cookie,
        // where the zone is JSON-quoted.
        Assert.Equal(1, browser.CI["T"]);
        Assert.Equal("\"Asia/Tokyo\"", browser.Cookies["TZ"]);
        // The checked Hijri box now appears between the time zone and the last selected option.
        Assert.Equal(new[] { "1", "Asia/Tokyo", "UseHijriChk", "1" }, Selected(browser));
    }

    // Older profiles keep "<name>:<Olson name>"; the zone is the part after the colon.
    [Fact]
    public void AZoneStoredWithItsNameIsShownByItsOlsonName() {
        var browser = new Browser(site);
        browser.Call(Browser.HandlerRW, "ConfigurationService", "SetPreferences", "", "en-US", "Tokyo Standard Time:Asia/Tokyo", false, 0, 3);
        // The option selected is the zone after the colon, and the cookie carries only that part
        // too.
        Assert.Equal(new[] { "3", "Asia/Tokyo", "0" }, Selected(browser));
        Assert.Equal("\"Asia/Tokyo\"", browser.Cookies["TZ"]);
    }

    // A profile file cut off while being written cannot be read; it is left as it is, also when
    // preferences are saved afterwards.
    [Fact]
    public void AProfileFileThatCannotBeReadIsLeftAsItIs() {
        using (var cut = new CutProfileSite()) {
            new Browser(cut).Call(Browser.HandlerRW, "ConfigurationService", "SetPreferences", "", "en-US", "Asia/Tokyo", false, 0, 3);
            // Saving preferences must not rewrite the profile file. It keeps exactly its cut-off
            // text.
            Assert.Equal(CutProfileSite.Profile, File.ReadAllText(Path.Combine(cut.Root, "Registration.xml")));
        }
    }

    sealed class CutProfileSite : WebAdminSite {
        /// <summary>
        /// The XML is unclosed, so the profile cannot be parsed.
        /// </summary>
        public const string Profile = "<Registration><UserSettings UserName=\"someone\" Language=\"fr-FR\"><Servers>";

        protected override void Prepare() {
            // The profile file is written in Prepare, before any request reads it.
            File.WriteAllText(Path.Combine(Root, "Registration.xml"), Profile);
        }
    }
}
