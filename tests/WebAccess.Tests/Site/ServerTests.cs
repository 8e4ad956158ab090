using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Obnevio.WebAccess.Resources;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>
    /// Web Access served as <c>./build.sh start webaccess</c> serves it: fastcgi-mono-server4 on 127.0.0.1:9082 behind
    /// nginx on 127.0.0.1:8082, with 013_ObnevioWebAccess/nginx.conf.
    /// </summary>
    public sealed class WebServer : IDisposable {
        /// <summary>
        /// These ports match the ones nginx.conf and the fastcgi socket use.
        /// </summary>
        public const string Url = "http://127.0.0.1:8082";
        public readonly string Site;
        readonly string m_temp = Path.Combine(Path.GetTempPath(), "WebAccessServer-" + Guid.NewGuid().ToString("N"));
        readonly Process m_fastcgi, m_nginx;

        public WebServer() {
            string root = Path.GetDirectoryName(typeof(WebServer).Assembly.Location);
            while (!Directory.Exists(Path.Combine(root, "013_ObnevioWebAccess"))) root = Path.GetDirectoryName(root);
            Site = Path.Combine(root, "013_ObnevioWebAccess", "src");
            // A server already answering on either port would take the requests, so the fixture
            // refuses to start.
            foreach (int port in new[] { 8082, 9082 })
                if (Listening(port)) throw new InvalidOperationException("Port " + port + " is in use: is Web Access already started?");
            Directory.CreateDirectory(m_temp);
            // The placeholders are replaced with the run's folder and the site's source.
            File.WriteAllText(Path.Combine(m_temp, "nginx.conf"), File.ReadAllText(Path.Combine(root, "013_ObnevioWebAccess", "nginx.conf"))
                .Replace("@TMP@", m_temp).Replace("@ROOT@", Site));
            // the site's temp folder (emptied at its start) and Mono's compiled pages go under the run's own folder
            m_fastcgi = Start("cd '" + Site + "' && MONO_IOMAP=all TMPDIR='" + m_temp + "' exec fastcgi-mono-server4 /applications=/:'" + Site + "' /socket=tcp:127.0.0.1:9082 >'" + m_temp + "/fastcgi.log' 2>&1");
            m_nginx = Start("exec nginx -p '" + m_temp + "' -c '" + m_temp + "/nginx.conf' -e '" + m_temp + "/error.log' >'" + m_temp + "/nginx.log' 2>&1");
            // This waits up to 300 × 100 ms = 30 s for both ports, without throwing when they stay
            // closed.
            for (int i = 0; i < 300 && !(Listening(8082) && Listening(9082)); i++) Thread.Sleep(100);
        }

        static Process Start(string command) {
            // The command is wrapped in double quotes for sh -c, so its own double quotes are
            // escaped. Paths inside it use single quotes.
            return Process.Start(new ProcessStartInfo("/bin/sh", "-c \"" + command.Replace("\"", "\\\"") + "\"") { UseShellExecute = false });
        }

        static bool Listening(int port) {
            try {
                // Connecting is given 500 ms. A refusal surfaces through Wait as an
                // AggregateException.
                using (var client = new TcpClient()) return client.ConnectAsync("127.0.0.1", port).Wait(500) && client.Connected;
            } catch (AggregateException) {
                return false;
            }
        }

        /// <summary>The status, the Location header and the body of a request (redirects not followed).</summary>
        public static Tuple<int, string, string> Request(string method, string path, string json) {
            var request = (HttpWebRequest)WebRequest.Create(Url + path);
            request.Method = method;
            // Redirects are not followed, so Location can be asserted at each step.
            request.AllowAutoRedirect = false;
            // No proxy, so loopback requests go straight to nginx.
            request.Proxy = null;
            // 180000 ms is 3 minutes, for both the connection and the reads.
            request.Timeout = request.ReadWriteTimeout = 180000;
            if (json != null) {
                byte[] body = Encoding.UTF8.GetBytes(json);
                request.ContentType = "application/json; charset=utf-8";
                using (Stream stream = request.GetRequestStream()) stream.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try {
                response = (HttpWebResponse)request.GetResponse();
            } catch (WebException e) when (e.Response != null) {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return Tuple.Create((int)response.StatusCode, response.Headers["Location"], reader.ReadToEnd());
        }

        public void Dispose() {
            // nginx stops first, then the backend behind it.
            foreach (Process process in new[] { m_nginx, m_fastcgi }) {
                // nginx's master stops its worker on TERM
                Process.Start(new ProcessStartInfo("kill", "-TERM " + process.Id) { UseShellExecute = false }).WaitForExit();
                // Anything still running after 15 s is killed.
                if (!process.WaitForExit(15000)) process.Kill();
            }
            // An IOException is ignored so that a leftover file does not fail the teardown.
            try { Directory.Delete(m_temp, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// This class is outside the site collection; it starts its own server through the class
    /// fixture.
    /// </summary>
    public class ServerTests : IClassFixture<WebServer> {
        readonly WebServer m_server;

        public ServerTests(WebServer server) { m_server = server; }

        [Fact]
        public void TheServedSiteSendsEverySessionToTheLicenceErrorAndAnswersItsHandlers() {
            // This follows the redirect chain one hop at a time: root, login, licence error.
            Tuple<int, string, string> start = WebServer.Request("GET", "/", null);
            Assert.Equal(302, start.Item1);
            Assert.EndsWith("/Login.aspx", start.Item2);
            Tuple<int, string, string> login = WebServer.Request("GET", "/Login.aspx", null);
            Assert.Equal(302, login.Item1);
            Assert.Equal("/LicenseError.aspx", login.Item2);
            Tuple<int, string, string> error = WebServer.Request("GET", "/LicenseError.aspx", null);
            Assert.Equal(200, error.Item1);
            Assert.Contains(string.Format(StringTable.GetString("INVALID_LICENSE_MSG_2"), m_server.Site + "/"), error.Item3);

            // the JSON handlers answer at <Handler>/<Method>: one without a session answers, one with a session meets the check
            Tuple<int, string, string> menu = WebServer.Request("POST", "/ContextMenuService/GetContextMenuItems", "{}");
            Assert.Equal(200, menu.Item1);
            Assert.StartsWith("{\"d\":", menu.Item3);
            Tuple<int, string, string> listing = WebServer.Request("POST", "/ListingsService/ELC_Callback", "{\"arguments\":{\"dbname\":\"Repository\",\"id\":\"1\",\"count\":10}}");
            Assert.Equal(500, listing.Item1);
            Assert.Contains("LicenseException", listing.Item3);
        }
    }
}
