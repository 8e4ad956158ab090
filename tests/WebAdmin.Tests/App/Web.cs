using System;
using System.IO;
using System.ServiceModel;
using System.Web;
using System.Web.SessionState;
using LfAuthenticationLib;

// A request as the web host hands it to Web Admin: its own session, and the cookies the browser
// sends; it becomes HttpContext.Current. The test run is the web application rooted at its own
// folder, as the host would declare it, so configuration reads work once System.Web has taken
// over the process's configuration.
static class Web {
    static Web() {
        AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
    }

    public static HttpContext Request(string url, string query, params HttpCookie[] cookies) {
        var context = new HttpContext(new HttpRequest("", url, query), new HttpResponse(new StringWriter()));
        foreach (HttpCookie cookie in cookies)
            context.Request.Cookies.Add(cookie);
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(Guid.NewGuid().ToString(), new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        HttpContext.Current = context;
        return context;
    }

    public static string Output(HttpContext context) {
        return context.Response.Output.ToString();
    }

    // The authentication service (009) hosted on this machine, its address given to Web Admin as
    // its setting names it.
    public static ServiceHost StartAuthenticationService(LfAuthenticationService service) {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string address = "http://localhost:" + port + "/LfAuthenticationService";
        var host = new ServiceHost(service);
        host.AddServiceEndpoint(typeof(ILfAuthenticationService), new BasicHttpBinding(), address);
        host.Open();
        Environment.SetEnvironmentVariable("LF_AUTHENTICATION_SERVICE", address);
        return host;
    }
}
