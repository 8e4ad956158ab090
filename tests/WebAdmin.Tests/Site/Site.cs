using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml.Linq;

// Web Admin served as `./build.sh start webadmin` serves it: fastcgi-mono-server4 behind nginx
// (the template 015_WebAdmin/nginx.conf), on free ports, over a copy of 015_WebAdmin/src, so the
// profile the app writes (Registration.xml) starts empty. The repository stand-in starts from the
// seed beside it. ASP.NET compiles into a temp dir of its own.
public class WebAdminSite : IDisposable {
    readonly string dir = Path.Combine(Path.GetTempPath(), "WebAdminSite-" + Guid.NewGuid().ToString("N"));
    readonly List<Process> processes = new List<Process>();
    public int Port { get; private set; }

    public string Root { get { return Path.Combine(dir, "site"); } }

    public WebAdminSite() {
        try {
            Open();
        } catch {
            Dispose();
            throw;
        }
    }

    void Open() {
        string repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(WebAdminSite).Assembly.Location), "../../../../.."));
        string src = Path.Combine(repo, "015_WebAdmin/src");
        Copy(src, Root);
        XDocument seed = XDocument.Load(Path.Combine(src, "bin/RepositoryServer.seed.xml"));
        seed.Save(Path.Combine(dir, "seed.xml"));
        Prepare();

        Port = FreePort();
        int fastcgi = FreePort();
        File.WriteAllText(Path.Combine(dir, "nginx.conf"), File.ReadAllText(Path.Combine(repo, "015_WebAdmin/nginx.conf"))
            .Replace("@TMP@", dir).Replace("@ROOT@", Root).Replace("@PORT@", Port.ToString()).Replace("@FASTCGI@", fastcgi.ToString()));
        Start("fastcgi", "fastcgi-mono-server4 /applications=/:" + Root + " /socket=tcp:127.0.0.1:" + fastcgi);
        Start("nginx", "nginx -p " + dir + " -c " + dir + "/nginx.conf -e " + dir + "/error.log");

        // The first page compiles the markup (about a minute here).
        DateTime end = DateTime.Now.AddMinutes(5);
        while (true) {
            if (processes.Any(p => p.HasExited))
                throw new InvalidOperationException("Web Admin did not start: " + File.ReadAllText(Path.Combine(dir, "fastcgi.log")) + File.ReadAllText(Path.Combine(dir, "nginx.log")));
            try {
                if (new Browser(this).Get("/common/Home.aspx").Status == 200)
                    break;
            } catch (SocketException) {
            }
            if (DateTime.Now > end)
                throw new TimeoutException("Web Admin did not answer in 5 minutes.");
            Thread.Sleep(500);
        }
    }

    // What a site tried behind a check that stays in force writes to its folder before it starts.
    protected virtual void Prepare() {
    }

    void Start(string name, string command) {
        var info = new ProcessStartInfo("/bin/sh", "-c \"exec " + command + " > " + name + ".log 2>&1\"") { UseShellExecute = false, WorkingDirectory = dir };
        info.EnvironmentVariables["OBNEVIO_REPOSITORY_SEED"] = Path.Combine(dir, "seed.xml");
        info.EnvironmentVariables.Remove("LF_AUTHENTICATION_SERVICE");
        info.EnvironmentVariables["TMPDIR"] = dir;
        processes.Add(Process.Start(info));
    }

    static void Copy(string from, string to) {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from).Where(f => !f.EndsWith(".cs") && Path.GetFileName(f) != "Registration.xml"))
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string sub in Directory.GetDirectories(from))
            Copy(sub, Path.Combine(to, Path.GetFileName(sub)));
    }

    protected static int FreePort() {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public virtual void Dispose() {
        foreach (Process process in processes) {
            if (!process.HasExited)
                Process.Start("kill", process.Id.ToString()).WaitForExit();
            if (!process.WaitForExit(20000))
                process.Kill();
        }
        try {
            Directory.Delete(dir, true);
        } catch (IOException) {
        }
    }
}

// A browser session: its cookies as the server set them, sent back on every request.
public sealed class Browser {
    public const string Handler = "QuickRetrievalHandler.ashx", HandlerRW = "QuickRetrievalHandlerRW.ashx";
    static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
    readonly int port;
    readonly Dictionary<string, string> cookies = new Dictionary<string, string>();

    public Browser(WebAdminSite site) {
        port = site.Port;
    }

    public IDictionary<string, string> Cookies {
        get { return cookies; }
    }

    // The CI cookie the QuickRetrieval handlers leave: user, repository, privileges, server info.
    public Dictionary<string, object> CI {
        get { return Json.Deserialize<Dictionary<string, object>>(cookies["CI"]); }
    }

    public Reply Get(string pathAndQuery) {
        return Send("GET", pathAndQuery, null, null, null);
    }

    // A file the browser client posts (multipart/form-data) to a handler.
    public Reply Upload(string path, string fileName, byte[] content) {
        string boundary = Guid.NewGuid().ToString("N");
        byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
        byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
        return Send("POST", path, head.Concat(content).Concat(tail).ToArray(), "multipart/form-data; boundary=" + boundary, null);
    }

    // The user's date and time patterns (d and t) each call carries; "" sends none.
    public string Patterns = "&d=M%2Fd%2Fyyyy&t=h%3Amm+tt";

    // A call of the browser client: service s, method f, the arguments as JSON in P1..Pn, the user's
    // date and time patterns, from a page whose query names the server and repository.
    public Reply Call(string handler, string service, string method, string pageQuery, params object[] args) {
        var form = new StringBuilder("s=" + service + "&f=" + method + "&p=0" + Patterns);
        for (int i = 0; i < args.Length; i++)
            form.Append("&P" + (i + 1) + "=" + HttpUtility.UrlEncode(Json.Serialize(args[i])));
        return Send("POST", "/" + handler, Encoding.UTF8.GetBytes(form.ToString()), "application/x-www-form-urlencoded", "http://127.0.0.1:" + port + "/lfs/Home.aspx?" + pageQuery);
    }

    // The export page's post: the XML of the items of an XmlType with these ids.
    public string Export(int type, object ids) {
        return Post("/ExportHttpHandler.ashx", "server=localhost&repository=Repository1&type=" + type + "&ids=" + ids, "application/x-www-form-urlencoded").Body;
    }

    // The import page's post of an XML file of an XmlType under NotExistCreate (importXml 0).
    public Reply Import(int type, string xml) {
        const string boundary = "----import";
        string form = string.Concat(new[] { "server", "localhost", "repository", "Repository1", "importXml", "0", "type", type.ToString() }
            .Select((v, i) => i % 2 == 0 ? "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + v + "\"\r\n\r\n" : v + "\r\n"));
        form += "--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"import.xml\"\r\nContent-Type: text/xml\r\n\r\n" + xml + "\r\n--" + boundary + "--\r\n";
        return Post("/HttpHandler/ImportHttpHandler.ashx", form, "multipart/form-data; boundary=" + boundary);
    }

    // A post of the browser's pages to one of the site's handlers (export, import), with the
    // User-Agent header a browser sends.
    public Reply Post(string path, string body, string contentType) {
        return Send("POST", path, Encoding.UTF8.GetBytes(body), contentType, null, "Mozilla/5.0 (X11; Linux x86_64)");
    }

    Reply Send(string method, string path, byte[] body, string contentType, string referer, string agent = null) {
        using (var client = new TcpClient("127.0.0.1", port)) {
            client.ReceiveTimeout = client.SendTimeout = 300000;
            var head = new StringBuilder(method + " " + path + " HTTP/1.0\r\nHost: 127.0.0.1:" + port + "\r\n");
            if (cookies.Count > 0)
                head.Append("Cookie: " + string.Join("; ", cookies.Select(c => c.Key + "=" + c.Value)) + "\r\n");
            if (referer != null)
                head.Append("Referer: " + referer + "\r\n");
            if (agent != null)
                head.Append("User-Agent: " + agent + "\r\n");
            body = body ?? new byte[0];
            if (contentType != null)
                head.Append("Content-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\n");
            byte[] request = Encoding.ASCII.GetBytes(head + "\r\n");
            NetworkStream stream = client.GetStream();
            stream.Write(request, 0, request.Length);
            stream.Write(body, 0, body.Length);
            var reply = new Reply(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
            foreach (string cookie in reply.Headers("Set-Cookie")) {
                string pair = cookie.Split(';')[0];
                cookies[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
            }
            return reply;
        }
    }
}

public sealed class Reply {
    readonly string[] head;
    public readonly int Status;
    public readonly string Body;

    public Reply(string response) {
        int split = response.IndexOf("\r\n\r\n");
        head = response.Substring(0, split).Split(new[] { "\r\n" }, StringSplitOptions.None);
        Status = int.Parse(head[0].Split(' ')[1]);
        Body = response.Substring(split + 4);
    }

    public IEnumerable<string> Headers(string name) {
        return head.Skip(1).Where(h => h.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase)).Select(h => h.Substring(name.Length + 1).Trim());
    }

    public Dictionary<string, object> Json {
        get { return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(Body); }
    }

    // What the service method returned (RD of the handler's reply).
    public Dictionary<string, object> Result {
        get { return (Dictionary<string, object>)Json["RD"]; }
    }
}
