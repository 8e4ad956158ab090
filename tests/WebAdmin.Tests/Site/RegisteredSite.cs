using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using LfAuthenticationLib;
using Xunit;

// Mono's configuration reads are not safe across threads: two service hosts opened at once (this
// one and the authentication tests') break the configuration for the whole run, so classes run in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Web Admin with the authentication service (009) beside it at the address its web.config names,
// and a user (an anonymous id, which ASP.NET under Mono keeps in the .ASPXANONYMOUS cookie) whose
// registration of the seeded server is in Registration.xml as ProfileHelper writes it: the licence
// check refuses that registration, so what rests on it is tried behind the check.
public sealed class RegisteredSite : WebAdminSite {
    public const string Collection = "Web Admin with its authentication service";
    public const string Repository = "server=localhost&repository=Repository1";
    const string User = "registered-user";
    ServiceHost host;

    protected override void Prepare() {
        string address = "http://localhost:" + FreePort() + "/LfAuthenticationService";
        host = new ServiceHost(new LfAuthenticationService(new[] { "WebAdmin" }, LogLevel.NONE));
        host.AddServiceEndpoint(typeof(ILfAuthenticationService), new BasicHttpBinding(), address);
        host.Open();
        XDocument config = XDocument.Load(Path.Combine(Root, "web.config"));
        config.Descendants("add").Single(a => (string)a.Attribute("key") == "LfAuthenticationService").SetAttributeValue("value", address);
        config.Save(Path.Combine(Root, "web.config"));
        new XElement("Registration", new XElement("UserSettings", new XAttribute("UserName", User),
            new XElement("Servers", new XElement("Server", new XAttribute("name", "localhost"), new XAttribute("ssl", "0")))))
            .Save(Path.Combine(Root, "Registration.xml"));
    }

    public Browser RegisteredUser() {
        var browser = new Browser(this);
        browser.Cookies[".ASPXANONYMOUS"] = Convert.ToBase64String(Encoding.Unicode.GetBytes(User));
        return browser;
    }

    public Browser SignedIn() {
        var browser = new Browser(this);
        var admin = new WebAdminShared.DataObjects.Authentication { AuthType = WebAdminShared.DataObjects.AuthType.Obnevio, UserName = "admin", Password = "admin" };
        Assert.Equal(200, browser.Call(Browser.HandlerRW, "LoginService", "Login", Repository, "localhost", "Repository1", admin, false).Status);
        return browser;
    }

    public override void Dispose() {
        base.Dispose();
        if (host != null)
            host.Close();
    }
}

[CollectionDefinition(RegisteredSite.Collection)]
public class RegisteredSiteCollection : ICollectionFixture<RegisteredSite> {
}
