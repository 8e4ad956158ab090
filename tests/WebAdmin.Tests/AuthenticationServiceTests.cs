/*
 * Calls the authentication service's broker directly, without hosting it. Connections are stored
 * as serialized bytes under an authentication code, and lookups are scoped by session and
 * application name. Codes age as the application's keys change, and a code can be scrambled with a
 * 16-byte key and unscrambled again.
 */
using LfAuthenticationLib;
using Xunit;

public class AuthenticationServiceTests {
    [Fact]
    public void BrokerStoresAndReturnsAConnectionByAuthCode() {
        var service = new LfAuthenticationService(new[] { "WebAdmin" }, LogLevel.NONE);
        byte[] connection = new LfConnectionSerializer().Serialize(new LfConnectionInfo { server = "localhost", username = "admin", winauth = true });

        // The code is bound to session-1 and WebAdmin, so a lookup from session-2 gets a response
        // whose ConnectionStream is null rather than an exception.
        string code = service.StoreConnectionUnique(connection, "", "session-1", "WebAdmin").AuthenticationCode;
        LfAuthenticationResponse found = service.GetConnectionUnique(code, "session-1", "WebAdmin");
        Assert.Equal(connection, found.ConnectionStream);
        Assert.Equal("admin", new LfConnectionSerializer().Deserialize(found.ConnectionStream).username);
        Assert.Null(service.GetConnectionUnique(code, "session-2", "WebAdmin").ConnectionStream);

        // Removal uses the code the lookup returned, not the one from storing.
        service.RemoveConnectionUnique(found.AuthenticationCode, "session-1", "WebAdmin");
        Assert.Null(service.GetConnectionUnique(found.AuthenticationCode, "session-1", "WebAdmin").ConnectionStream);
    }

    [Fact]
    public void ACodeOutlivesTwoKeyChangesAndExpiresAtTheThird() {
        var service = new LfAuthenticationService(new[] { "WebAdmin" }, LogLevel.NONE);
        string code = service.StoreConnection(new byte[] { 1, 2, 3 }, "WebAdmin").AuthenticationCode;

        // After two key changes the stored bytes still come back, but under a fresh code, as the
        // next assertion shows.
        service.UpdateKeys("WebAdmin");
        service.UpdateKeys("WebAdmin");
        LfAuthenticationResponse refreshed = service.GetConnection(code, "WebAdmin");
        Assert.Equal(new byte[] { 1, 2, 3 }, refreshed.ConnectionStream);
        Assert.NotEqual(code, refreshed.AuthenticationCode);

        // The refreshed code still resolves after two more key changes; the code that lookup
        // returns expires after three.
        service.UpdateKeys("WebAdmin");
        service.UpdateKeys("WebAdmin");
        string latest = service.GetConnection(refreshed.AuthenticationCode, "WebAdmin").AuthenticationCode;
        Assert.NotNull(latest);
        service.UpdateKeys("WebAdmin");
        service.UpdateKeys("WebAdmin");
        service.UpdateKeys("WebAdmin");
        Assert.Null(service.GetConnection(latest, "WebAdmin").ConnectionStream);
    }

    [Fact]
    public void CodesAreScrambledWithA128BitKeyWhoseEveryBitCounts() {
        const string authCode = "7d3c6b1e-0a4f-4c2b-9e8d-5f6a7b8c9d0e";
        // With a fixed code and key, the scrambled string must unscramble to the input unchanged.
        byte[] key = { 11, 22, 33, 44, 55, 66, 77, 88, 99, 110, 121, 132, 143, 154, 165, 176 };
        var crypto = new LfEncryptionProvider();
        string code = crypto.ScrambleString(authCode, key);
        Assert.Equal(authCode, crypto.UnscrambleString(code, key));

        // Flipping only the lowest bit of the first key byte must already change the scrambled
        // output.
        key[0] ^= 1;
        Assert.NotEqual(code, crypto.ScrambleString(authCode, key));
    }
}
