using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WebAdminShared.DataObjects;
using Xunit;

// The repository jobs' tests share one started site (they run one after another) and sign in to
// the seeded repository as admin, as the browser client does; they name what they create with
// Unique. Reads go to QuickRetrievalHandler.ashx, changes to QuickRetrievalHandlerRW.ashx.
[CollectionDefinition(SignedIn.Collection)]
public class SignedInCollection : ICollectionFixture<WebAdminSite> {
}

public static class SignedIn {
    public const string Collection = "Web Admin signed in";
    public const string Page = "server=localhost&repository=Repository1", ServerPage = "server=localhost";
    public static readonly object[] Repository = { "localhost", "Repository1" };
    public static readonly object Grid = new { page = 1, rows = 200, sidx = "Name", sord = "asc" };

    public static Browser Admin(WebAdminSite site) {
        var browser = new Browser(site);
        Ok(browser.Call(Browser.HandlerRW, "LoginService", "Login", Page, "localhost", "Repository1",
            new Authentication { AuthType = AuthType.Obnevio, UserName = "admin", Password = "admin" }, false));
        return browser;
    }

    public static string Unique(string name) {
        return name + " " + Guid.NewGuid().ToString("N").Substring(0, 6);
    }

    // A call for the repository page: the server and repository, then args.
    public static Reply Read(this Browser browser, string service, string method, params object[] args) {
        return browser.Call(Browser.Handler, service, method, Page, Repository.Concat(args).ToArray());
    }

    // A list whose grid request comes before the server and repository.
    public static Reply List(this Browser browser, string service, string method, object grid = null) {
        return browser.Call(Browser.Handler, service, method, Page, grid ?? Grid, "localhost", "Repository1");
    }

    public static Reply Write(this Browser browser, string service, string method, params object[] args) {
        return browser.Call(Browser.HandlerRW, service, method, Page, Repository.Concat(args).ToArray());
    }

    // What the call returned; a failed call fails the test with the server's message.
    public static object Ok(Reply reply) {
        Assert.True(reply.Status == 200, reply.Body);
        return reply.Json["RD"];
    }

    public static string Error(Reply reply) {
        Assert.Equal(500, reply.Status);
        return (string)reply.Json["Message"];
    }

    // The objects a call returned: a grid's rows or an array.
    public static List<Dictionary<string, object>> Rows(Reply reply) {
        object result = Ok(reply);
        var grid = result as Dictionary<string, object>;
        IEnumerable rows = grid != null ? (IEnumerable)grid["rows"] : (IEnumerable)result;
        return rows.Cast<Dictionary<string, object>>().Select(r => r.ContainsKey("cell") ? (Dictionary<string, object>)r["cell"] : r).ToList();
    }

    public static Dictionary<string, object> Row(Reply reply, string column, object value) {
        return Rows(reply).Single(r => Equals(r[column], value));
    }
}
