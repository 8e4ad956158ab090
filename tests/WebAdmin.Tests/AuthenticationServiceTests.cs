using LfAuthenticationLib;
using Xunit;

public class AuthenticationServiceTests {
    [Fact]
    public void BrokerStoresAndReturnsAConnectionByAuthCode() {
        var service = new LfAuthenticationService(new[] { "WebAdmin" }, LogLevel.NONE);
        byte[] connection = new LfConnectionSerializer().Serialize(new LfConnectionInfo { server = "localhost", username = "admin", winauth = true });

        // The code is bound to the session id it was stored under.
        string code = service.StoreConnectionUnique(connection, "", "session-1", "WebAdmin").AuthenticationCode;
        LfAuthenticationResponse found = service.GetConnectionUnique(code, "session-1", "WebAdmin");
        Assert.Equal(connection, found.ConnectionStream);
        Assert.Equal("admin", new LfConnectionSerializer().Deserialize(found.ConnectionStream).username);
        // A lookup from another session yields no stream rather than an error.
        Assert.Null(service.GetConnectionUnique(code, "session-2", "WebAdmin").ConnectionStream);

        // Removal works with the code handed back by the lookup.
        service.RemoveConnectionUnique(found.AuthenticationCode, "session-1", "WebAdmin");
        Assert.Null(service.GetConnectionUnique(found.AuthenticationCode, "session-1", "WebAdmin").ConnectionStream);
    }

    [Fact]
    public void ACodeOutlivesTwoKeyChangesAndExpiresAtTheThird() {
        var service = new LfAuthenticationService(new[] { "WebAdmin" }, LogLevel.NONE);
        string code = service.StoreConnection(new byte[] { 1, 2, 3 }, "WebAdmin").AuthenticationCode;

        service.UpdateKeys("WebAdmin");
        service.UpdateKeys("WebAdmin");
        // After two key changes the old code still resolves, and the reply carries a new code
        // under the current key. Callers must keep the new one.
        LfAuthenticationResponse refreshed = service.GetConnection(code, "WebAdmin");
        Assert.Equal(new byte[] { 1, 2, 3 }, refreshed.ConnectionStream);
        Assert.NotEqual(code, refreshed.AuthenticationCode);

        // The count starts again from the last exchange, so the refreshed code survives two more
        // changes.
        service.UpdateKeys("WebAdmin");
        service.UpdateKeys("WebAdmin");
        string latest = service.GetConnection(refreshed.AuthenticationCode, "WebAdmin").AuthenticationCode;
        Assert.NotNull(latest);
        service.UpdateKeys("WebAdmin");
        service.UpdateKeys("WebAdmin");
        // The third change in a row with no lookup expires the code.
        service.UpdateKeys("WebAdmin");
        Assert.Null(service.GetConnection(latest, "WebAdmin").ConnectionStream);
    }
}
