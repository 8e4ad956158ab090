using System.Linq;
using Xunit;
using static SignedIn;

// Windows and LDAP accounts given access to the repository, as the accounts pages list them.
[Collection(SignedIn.Collection)]
public class WindowsLdapAccountTests {
    /// <summary>
    /// Up to 200 accounts on one page, so every account added here is on it.
    /// </summary>
    static readonly object Listing = new { page = 1, rows = 200, sidx = "Name", sord = "asc", n_DataLevel = 0 };
    readonly WebAdminSite site;

    public WindowsLdapAccountTests(WebAdminSite site) {
        this.site = site;
    }

    [Fact]
    public void WellKnownWindowsGroupsAreListedAsWindowsAccounts() {
        Browser browser = Admin(site);
        // The well-known names resolve to their fixed SIDs: Authenticated Users to S-1-5-11 and
        // Everyone to S-1-1-0.
        Assert.Equal("S-1-5-11", Ok(browser.Write("AccountService", "AddWindowsLdapAccount", new { Name = @"NT AUTHORITY\Authenticated Users", AuthenticationType = 0, Groups = new string[0] })));
        Assert.Equal("S-1-1-0", Ok(browser.Write("AccountService", "AddWindowsLdapAccount", new { Name = "Everyone", AuthenticationType = 1, Groups = new string[0] })));
        var listed = Rows(browser.Read("AccountService", "GetWindowsUserList", Listing));
        Assert.Equal(new object[] { @"NT AUTHORITY\Authenticated Users", 0 }, new[] { listed.Single(a => (string)a["ID"] == "S-1-5-11")["Name"], listed.Single(a => (string)a["ID"] == "S-1-5-11")["AuthenticationType"] });
        // Everyone was added with AuthenticationType 1, so it isn't in the Windows list.
        Assert.DoesNotContain(listed, a => (string)a["ID"] == "S-1-1-0");
    }

    [Fact]
    public void AnLdapAccountAddedByItsDistinguishedNameKeepsIt() {
        Browser browser = Admin(site);
        const string dn = "CN=Jane Roe,OU=Staff,DC=example,DC=com";
        string sid = (string)Ok(browser.Write("AccountService", "AddWindowsLdapAccount", new { Name = dn, AuthenticationType = 0, Groups = new string[0] }));
        var account = Row(browser.Read("AccountService", "GetLdapUserList", Listing), "ID", sid);
        // The listed name is the CN part of the distinguished name.
        Assert.Equal(new object[] { dn, "Jane Roe" }, new[] { account["LdapDistinguishedName"], account["Name"] });
    }

    // Of the profiles of one distinguished name that an LDAP account uses, deleting them all
    // keeps the last one.
    [Fact]
    public void TheLastProfileOfADistinguishedNameInUseIsKept() {
        Browser browser = Admin(site);
        // A unique OU keeps these profiles apart from any left by other tests.
        string dnBase = "OU=" + Unique("Team").Replace(" ", "") + ",DC=example,DC=com";
        var ids = new[] { "a", "b" }.Select(n => (int)Ok(browser.Write("AccountService", "CreateServerProfiles",
            new { Name = Unique("Directory"), ServerName = "ldap.example.com", DistinguishedNameBase = dnBase, SchemaType = 0, IsUsingTls = false, LfsUsername = "", Password = "", UniqueAttribute = "" }))).ToArray();
        // The account's DN falls under the base, so the profiles are in use.
        Ok(browser.Write("AccountService", "AddWindowsLdapAccount", new { Name = "CN=Sam Poe," + dnBase, AuthenticationType = 0, Groups = new string[0] }));
        // Deleting both is refused with this message, and one profile of that base remains.
        Assert.Equal("Profile ldap exist", Error(browser.Write("AccountService", "DeleteServerProfiles", (object)ids)));
        Assert.Single(Rows(browser.Read("AccountService", "GetServerProfilesList", Listing)), p => (string)p["DistinguishedNameBase"] == dnBase);
    }
}
