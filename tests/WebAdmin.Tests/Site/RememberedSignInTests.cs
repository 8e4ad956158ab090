using Xunit;
using WebAdminShared.DataObjects;

// Signing in with "remember": the credentials go to the authentication service, the browser keeps
// its code (LFAuth), and a new session of that browser signs in by itself.
[Collection(RegisteredSite.Collection)]
public class RememberedSignInTests {
    readonly RegisteredSite site;

    public RememberedSignInTests(RegisteredSite site) {
        this.site = site;
    }

    static Reply SignIn(Browser browser, bool remember) {
        var admin = new Authentication { AuthType = AuthType.Obnevio, UserName = "admin", Password = "admin" };
        return browser.Call(Browser.HandlerRW, "LoginService", "Login", RegisteredSite.Repository, "localhost", "Repository1", admin, remember);
    }

    static Reply AutoConnect(Browser browser) {
        return browser.Call(Browser.HandlerRW, "LoginService", "AutoConnect", RegisteredSite.Repository, "localhost", "Repository1");
    }

    // A new session: the browser's anonymous id and the code, no session cookie.
    Browser NewSession(Browser browser) {
        Browser later = site.RegisteredUser();
        if (browser.Cookies.ContainsKey("LFAuth"))
            later.Cookies["LFAuth"] = browser.Cookies["LFAuth"];
        return later;
    }

    [Fact]
    public void ARememberedSignInOpensTheRepositoryInANewSession() {
        Browser browser = site.RegisteredUser();
        Assert.Equal(200, SignIn(browser, true).Status);

        Browser later = NewSession(browser);
        Assert.Equal(true, AutoConnect(later).Json["RD"]);
        Assert.Equal("admin", later.CI["UN"]);
        Assert.Equal("Repository1", later.CI["R"]);
    }

    // Without the code, or once signing out has forgotten the credentials, the user is asked.
    [Fact]
    public void WithoutTheCodeOrAfterForgettingTheUserIsAsked() {
        Browser browser = site.RegisteredUser();
        SignIn(browser, true);
        Assert.Equal(false, AutoConnect(site.RegisteredUser()).Json["RD"]);

        browser.Call(Browser.HandlerRW, "LoginService", "Logout", RegisteredSite.Repository, "localhost", "Repository1", true);
        Assert.Equal(false, AutoConnect(NewSession(browser)).Json["RD"]);
    }
}
