using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static SignedIn;

// The server-level repository jobs: the database connection, deleting, creating and attaching.
[Collection(SignedIn.Collection)]
public class RepositoryTests {
    readonly WebAdminSite site;

    public RepositoryTests(WebAdminSite site) {
        this.site = site;
    }

    /// <summary>
    /// The properties the server jobs take. dbms 0 reads back as SQL Server and 1 as Oracle. The
    /// path is null when only the connection changes.
    /// </summary>
    static object Properties(string name, string path, int dbms = 0, string source = "db01", string database = "", string user = "", string driver = null) {
        return new { Name = name, ServerName = "localhost", DbmsType = dbms, DataSource = source, SQLDatabaseName = database, SQLUserID = user,
            SQLPassword = "p;w}d", OracleDriver = driver, RepositoryPath = path, SearchUrl = "", SearchPort = 0, VolumeName = "", VolumePath = "" };
    }

    /// <summary>
    /// Server-level jobs run in the ServerPage context through the read-write handler.
    /// </summary>
    static Reply Server(Browser browser, string method, params object[] args) {
        return browser.Call(Browser.HandlerRW, "RepositoryManipulate", method, ServerPage, args);
    }

    static object[] Database(Browser browser) {
        var info = (Dictionary<string, object>)Ok(browser.Read("RepositoryOptionService", "LoadDatabaseInfo"));
        return new[] { info["Driver"], info["DataSource"], info["DatabaseName"], info["UserName"], info["IsTrustedAuthUsed"] };
    }

    [Fact]
    public void TheDatabaseConnectionIsChangedPartByPart() {
        Browser browser = Admin(site);
        // The data source and database name carry '\', ';' and braces and must read back exactly
        // as written. Giving a user turns trusted authentication off.
        Assert.Equal(0, Ok(Server(browser, "ChangeDBMSConnection", Properties("Repository1", null, 0, @"db02\SQL;2", "Repo{1}", "lfuser"), false, false)));
        Assert.Equal(new object[] { "SQL Server", @"db02\SQL;2", "Repo{1}", "lfuser", false }, Database(browser));
        // Without a user, trusted authentication is back on and the user name reads as null.
        Assert.Equal(0, Ok(Server(browser, "ChangeDBMSConnection", Properties("Repository1", null, 0, "db03", "Repository1"), false, false)));
        Assert.Equal(new object[] { "SQL Server", "db03", "Repository1", null, true }, Database(browser));
        // For Oracle the driver is reported and the database name reads back as null.
        Assert.Equal(0, Ok(Server(browser, "ChangeDBMSConnection", Properties("Repository1", null, 1, "ORCL", "", "lf", "Oracle in OraClient"), false, false)));
        Assert.Equal(new object[] { "Oracle in OraClient", "ORCL", null, "lf", false }, Database(browser));
    }

    // The seeded server's licence allows one repository.
    [Fact]
    public void ASignedInRepositoryIsDeletedAndAttachingKeepsToTheLicensedCount() {
        Browser browser = Admin(site);
        string other = Unique("Repository").Replace(' ', '-');
        // This deletes the repository the session is signed in to. The finally block attaches it
        // again so the other tests of the collection still find it.
        Ok(browser.Write("RepositoryManipulate", "DeleteRepository"));
        try {
            Assert.Equal("The repository Repository1 does not exist on localhost.", Error(new Browser(site).Call(Browser.HandlerRW, "LoginService", "Login", Page,
                "localhost", "Repository1", new WebAdminShared.DataObjects.Authentication { AuthType = WebAdminShared.DataObjects.AuthType.Obnevio, UserName = "admin", Password = "admin" }, false)));
            // Two empty strings are the success reply. The new repository takes the one licensed
            // slot.
            Assert.Equal(new[] { "", "" }, ((ArrayList)Ok(Server(browser, "CreateRepository", Properties(other, Path.Combine(site.Root, "..", other))))).Cast<string>());
            // At the licensed count of one, attaching is refused with code 9027.
            Assert.Equal(new[] { "9027", "The server holds the most repositories its licence allows." },
                ((ArrayList)Ok(Server(browser, "AttachRepository", Properties("Repository1", "/tmp/Repository1")))).Cast<string>());
            // Detaching frees the slot again for the attach in finally.
            Ok(Server(browser, "DetachRepository", "localhost", other, false));
        } finally {
            Assert.Equal(new[] { "", "" }, ((ArrayList)Ok(Server(browser, "AttachRepository", Properties("Repository1", "/tmp/Repository1")))).Cast<string>());
        }
        // A new admin session reaches the reattached repository on its primary connection.
        Assert.Equal(true, ((Dictionary<string, object>)Ok(Admin(site).Read("RepositoryManipulate", "GetRepositoryStats")))["PriConnection"]);
    }
}
