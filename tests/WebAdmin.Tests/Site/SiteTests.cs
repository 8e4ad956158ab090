/*
 * Drives the web admin app through HTTP calls, each made by a Browser over one WebAdminSite that
 * xUnit builds for the whole class. SignedIn logs in as admin through the read-write handler and
 * returns that browser, so its later calls carry the login's cookies. Stats is the probe for
 * whether a repository is open: it answers 200 with PriConnection set after a login, and 500
 * naming NoCredentialsException after a refused login or a logout. The page test walks every .aspx
 * file under the site root. For each page, Declared gathers the control ids from its markup and,
 * recursively, from the master page and user controls it references.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WebAdminResources.Properties;
using WebAdminShared.DataObjects;
using Xunit;

// The jobs of Web Admin's browser client, as HTTP calls against the started app.
public class SiteTests : IClassFixture<WebAdminSite> {
    /// <summary>
    /// Context query passed with every repository call and appended to each page URL in the page
    /// test.
    /// </summary>
    const string Repository = "server=localhost&repository=Repository1";
    /// <summary>
    /// xUnit creates this fixture once for the class and hands the same instance to each test's
    /// constructor.
    /// </summary>
    readonly WebAdminSite site;

    public SiteTests(WebAdminSite site) {
        this.site = site;
    }

    /// <summary>
    /// Only the password varies, and the user name is always admin: "admin" is accepted and "wrong"
    /// is refused in the tests below.
    /// </summary>
    static Authentication Credentials(string password) {
        return new Authentication { AuthType = AuthType.Obnevio, UserName = "admin", Password = password };
    }

    /// <summary>
    /// A new Browser per call keeps this browser's cookies apart from other tests, and the assert
    /// stops the test at once if the login doesn't answer 200.
    /// </summary>
    Browser SignedIn() {
        var browser = new Browser(site);
        Assert.Equal(200, browser.Call(Browser.HandlerRW, "LoginService", "Login", Repository, "localhost", "Repository1", Credentials("admin"), false).Status);
        return browser;
    }

    /// <summary>
    /// Probe used after login, failed login and logout: its status and payload show whether the
    /// browser's session has an open repository.
    /// </summary>
    static Reply Stats(Browser browser) {
        return browser.Call(Browser.Handler, "RepositoryManipulate", "GetRepositoryStats", Repository, "localhost", "Repository1");
    }

    [Fact]
    public void LoginLeavesTheUserInTheCookieAndOpensTheRepository() {
        var browser = new Browser(site);
        Reply login = browser.Call(Browser.HandlerRW, "LoginService", "Login", Repository, "localhost", "Repository1", Credentials("admin"), false);
        Assert.Equal(200, login.Status);
        Assert.Equal(false, login.Result["IsExpired"]);
        // The login's outcome is read back from the browser's CI values under the keys UN, R and
        // Priv.
        Assert.Equal("admin", browser.CI["UN"]);
        Assert.Equal("Repository1", browser.CI["R"]);
        Assert.NotNull(browser.CI["Priv"]);

        Reply stats = Stats(browser);
        Assert.Equal(200, stats.Status);
        Assert.Equal(true, stats.Result["PriConnection"]);
    }

    [Fact]
    public void AWrongPasswordIsRefusedAsAnErrorReply() {
        var browser = new Browser(site);
        Reply login = browser.Call(Browser.HandlerRW, "LoginService", "Login", Repository, "localhost", "Repository1", Credentials("wrong"), false);
        // A refused login comes back as a 500 marked by the jsonerror header, with the reason in
        // the JSON body's Message, not as a 200 carrying a flag.
        Assert.Equal(500, login.Status);
        Assert.Equal("true", login.Headers("jsonerror").Single());
        Assert.Equal("The user name or password is incorrect.", login.Json["Message"]);
        // R stays empty and the probe then fails with NoCredentialsException, so the failed login
        // opened nothing.
        Assert.Equal("", browser.CI["R"]);
        Assert.Equal(typeof(NoCredentialsException).FullName, Stats(browser).Json["ExeptionType"]);
    }

    [Fact]
    public void LogoutClosesTheRepository() {
        Browser browser = SignedIn();
        Assert.Equal(200, browser.Call(Browser.HandlerRW, "LoginService", "Logout", Repository, "localhost", "Repository1", false).Status);
        Reply stats = Stats(browser);
        Assert.Equal(500, stats.Status);
        Assert.Equal(typeof(NoCredentialsException).FullName, stats.Json["ExeptionType"]);
        // The logout also empties the UN value that the login had set.
        Assert.Equal("", browser.CI["UN"]);
    }

    // A call without the user's date and time patterns leaves the session's patterns as they were.
    [Fact]
    public void ACallWithoutDatePatternsKeepsTheSessionsPatterns() {
        Browser browser = SignedIn();
        Assert.Equal(200, Stats(browser).Status);
        // With Patterns emptied, the template call carries no patterns, so the values below must
        // come from the session opened by the stats call.
        browser.Patterns = "";
        Reply template = browser.Call(Browser.Handler, "TemplateService", "GetTemplateById", Repository, "localhost", "Repository1", 0, new int[0]);
        Assert.Equal(new object[] { "M/d/yyyy", "h:mm tt" }, new[] { template.Result["ShortDatePattern"], template.Result["LongTimePattern"] });
    }

    // The seeded server's licence (traditional) is one Web Admin doesn't register: the job stops at
    // that check, which stays in force, and nothing is registered.
    [Fact]
    public void ServersAreRegisteredBehindTheLicenceCheckAndListed() {
        var browser = new Browser(site);
        // localhost is reached but fails the licence check with its resource message, while an
        // unknown name fails earlier as an invalid server.
        Assert.Equal(Resources.STR_ONLY_SUPPORT_AVANTE_RIO, browser.Call(Browser.HandlerRW, "RepositoryManipulate", "RegisterServer", "", "localhost", false).Json["Message"]);
        Assert.Equal(Resources.STR_INVALID_SERVER, browser.Call(Browser.HandlerRW, "RepositoryManipulate", "RegisterServer", "", "nosuchserver", false).Json["Message"]);
        Assert.Empty(Servers(browser));
        // Unregistering a server that was never registered still answers 200 and leaves the list
        // empty.
        Assert.Equal(200, browser.Call(Browser.HandlerRW, "RepositoryManipulate", "UnregisterServer", "", "localhost").Status);
        Assert.Empty(Servers(browser));
    }

    static IEnumerable<string> Servers(Browser browser) {
        Reply list = browser.Call(Browser.Handler, "RepositoryManipulate", "GetRegisteredServers", "");
        // RD deserializes to an ArrayList of dictionaries, and each server's name is read from its
        // ServerName key.
        return ((ArrayList)list.Json["RD"]).Cast<Dictionary<string, object>>().Select(s => (string)s["ServerName"]).ToArray();
    }

    [Fact]
    public void TheServersGeneralInformationIsRead() {
        // Only a server context is given here, with no repository and no login.
        Reply info = new Browser(site).Call(Browser.Handler, "ServerSettingService", "GetServerGeneralInfomation", "server=localhost", "localhost");
        Assert.Equal(200, info.Status);
        Assert.Equal("10.4.0", info.Result["Version"]);
        Assert.Equal(5, info.Result["RWTotal"]);
        Assert.Equal(1, info.Result["MaxRepositoryAllowed"]);
    }

    // Each page renders the html server controls (an id ending in the markup's id) and the grids
    // (their column script) of its markup, its master's and its user controls'; an error would
    // leave an empty page (Application_Error clears it).
    [Fact]
    public void EveryPageOpensWithItsControls() {
        Browser browser = SignedIn();
        string[] pages = Directory.GetFiles(site.Root, "*.aspx", SearchOption.AllDirectories);
        // The page count is fixed, so adding or removing an .aspx file means changing 59.
        Assert.Equal(59, pages.Length);
        foreach (string file in pages) {
            // Builds a site-relative URL: with Root "C:\site", the file "C:\site\Admin\Users.aspx"
            // becomes "/Admin/Users.aspx".
            string path = file.Substring(site.Root.Length).Replace('\\', '/');
            Reply page = browser.Get(path + "?" + Repository);
            // __VIEWSTATE shows that a WebForms page rendered, and the failure message carries the
            // body so the error can be read.
            Assert.True(page.Status == 200 && page.Body.Contains("__VIEWSTATE"), path + " " + page.Status + ": " + page.Body);
            // Matches only the attribute order tag, optional type, id, runat="server", so controls
            // written in another order go unchecked.
            foreach (string id in Declared(file, "<\\w+ (?:type=\"\\w+\" )?id=\"(\\w+)\" runat=\"server\""))
                Assert.True(Regex.IsMatch(page.Body, "id=\"(\\w+_)?" + id + "\""), path + " " + id);
            foreach (string grid in Declared(file, "<uc:GridControl_jq ID=\"(\\w+)\""))
                Assert.True(Regex.IsMatch(page.Body, "[._]" + grid + "_Context = {"), path + " " + grid);
        }
        // The localization handler must serve the JSStrings script for en-US.
        Assert.StartsWith("var JSStrings = {", browser.Get("/HttpHandler/LocalizationScript.ashx?lang=en-US").Body.Trim());
    }

    /// <summary>
    /// Returns the pattern's first group for the file, followed by the results for each file it
    /// references by Src or MasterPageFile. A control used twice yields its ids twice, which only
    /// repeats the checks.
    /// </summary>
    IEnumerable<string> Declared(string file, string pattern) {
        string markup = File.ReadAllText(file);
        // The "~/" is dropped and the rest is resolved against the site root, so
        // "~/Controls/Grid.ascx" reads Root\Controls/Grid.ascx.
        IEnumerable<string> used = Regex.Matches(markup, "(?:Src|MasterPageFile)=\"~/([^\"]+)\"").Cast<Match>()
            .SelectMany(m => Declared(Path.Combine(site.Root, m.Groups[1].Value), pattern));
        return Regex.Matches(markup, pattern).Cast<Match>().Select(m => m.Groups[1].Value).Concat(used);
    }
}
