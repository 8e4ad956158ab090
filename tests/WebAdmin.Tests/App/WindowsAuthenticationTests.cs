using System;
using System.ServiceModel;
using System.Web;
using LfAuthenticationLib;
using Obnevio.RepositoryAccess;
using WebAdmin;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using Xunit;

// Remembered credentials live in the authentication service; the browser holds only the auth
// code, in the LFAuth cookie.
public class WindowsAuthenticationTests {
    const string Root = "http://localhost/QuickRetrievalHandler.ashx";

    [Fact]
    public void RememberedCredentialsSignInALaterRequestUntilRemoved() {
        var service = new LfAuthenticationService(new[] { "WebAdmin" }, LfAuthenticationLib.LogLevel.NONE);
        using (ServiceHost host = Web.StartAuthenticationService(service)) {
            HttpContext first = Web.Request(Root, "");
            // The endpoint reports on only while the host runs; after the using block it reports
            // off.
            Assert.True(WindowsAuthentication.TestEndPointOn());
            WindowsAuthentication.SaveCredentials(new Authentication { AuthType = AuthType.Obnevio, UserName = "admin", Password = "admin", Server = "localhost", Repos = "Repository1" });
            // SaveCredentials writes the new auth code into the response of the current request.
            string code = first.Response.Cookies["LFAuth"].Value;

            // The service changed its key since: the request's code is exchanged for a new one.
            service.UpdateKeys("WebAdmin");
            // Each Web.Request becomes the current request. The exchanged code is therefore
            // written to second's response, not first's.
            HttpContext second = Web.Request(Root, "", new HttpCookie("LFAuth", code));
            WindowsAuthentication.UpdateCurrentAuthCodeCookies();
            string refreshed = second.Response.Cookies["LFAuth"].Value;
            Assert.NotEqual(code, refreshed);
            Session session = WindowsAuthentication.MakeConnectionFromAuthCode("localhost", "Repository1");
            Assert.Equal("admin", session.UserName);
            // Saved credentials belong to one server and repository; another repository finds
            // none.
            Assert.Null(WindowsAuthentication.MakeConnectionFromAuthCode("localhost", "Repository2"));

            // The refreshed code is made current so RemoveCredentials acts on it rather than on
            // the stale one.
            Web.Request(Root, "", new HttpCookie("LFAuth", refreshed));
            WindowsAuthentication.RemoveCredentials("localhost", "Repository1");
            Assert.Null(WindowsAuthentication.MakeConnectionFromAuthCode("localhost", "Repository1"));
        }
    }

    [Fact]
    public void AForgottenCodeDropsTheCookieAndWithoutTheServiceNothingIsKept() {
        var service = new LfAuthenticationService(new[] { "WebAdmin" }, LfAuthenticationLib.LogLevel.NONE);
        using (ServiceHost host = Web.StartAuthenticationService(service)) {
            HttpContext first = Web.Request(Root, "");
            new ConfigurationService(first).SetSysmanagerCookie("DOMAIN\\manager", "secret");
            Assert.Equal("DOMAIN\\manager", first.Response.Cookies["SysmangerName"].Value);
            string code = first.Response.Cookies["LFAuth"].Value;

            // Three key changes with no request in between: the service no longer knows the code.
            service.UpdateKeys("WebAdmin");
            // Three changes outrun the two a code survives.
            service.UpdateKeys("WebAdmin");
            service.UpdateKeys("WebAdmin");
            HttpContext later = Web.Request(Root, "", new HttpCookie("LFAuth", code));
            WindowsAuthentication.UpdateCurrentAuthCodeCookies();
            // An expiry in the past tells the browser to drop the cookie.
            Assert.True(later.Response.Cookies["LFAuth"].Expires < DateTime.Now);
            Assert.Null(WindowsAuthentication.GetWindowsContextFromSerializedConnection(later));
        }
        Assert.False(WindowsAuthentication.TestEndPointOn());

        // With this variable cleared, credentials are not sent to any service and no LFAuth cookie
        // is set.
        Environment.SetEnvironmentVariable("LF_AUTHENTICATION_SERVICE", null);
        HttpContext offline = Web.Request(Root, "");
        WindowsAuthentication.SaveCredentials(new Authentication { AuthType = AuthType.Windows, UserName = "DOMAIN\\manager", Password = "secret" });
        Assert.DoesNotContain("LFAuth", offline.Response.Cookies.AllKeys);
        Assert.False(WindowsAuthentication.IsSMByWmi("localhost"));
    }
}
