using System;
using RepAccessInterface;
using WebAdminShared.DataObjects;

// Signs in to the repository of the repository stand-in's seed (server localhost, Repository1,
// administrator admin/admin) as the Web Admin's ConnectionCache does. The in-memory server lives
// for the whole test run, so each test names what it creates with Backend.Unique.
static class Backend {
    public static RepositoryConnection Connect() {
        var conn = new RepositoryConnection();
        conn.ConnectToRepository("Repository1", "localhost", "admin", "admin", AuthType.Obnevio, false);
        return conn;
    }

    public static string Unique(string name) {
        return name + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
    }
}
