using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Xml.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>What the site answered to a request.</summary>
    [Serializable]
    public class Reply {
        public int Status;
        public string Location;
        public string Body;
        public string ContentType;
        public byte[] Data;

        /// <summary>The values of the form's fields (hidden fields, inputs, selected options), to post the page back.</summary>
        public Dictionary<string, string> Form() {
            var form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Body, "<input [^>]*>")) {
                string name = Attribute(input.Value, "name"), type = Attribute(input.Value, "type");
                if (name == null || type == "submit" || type == "button" || ((type == "checkbox" || type == "radio") && !input.Value.Contains("checked"))) continue;
                form[name] = HttpUtility.HtmlDecode(Attribute(input.Value, "value") ?? "");
            }
            foreach (Match area in Regex.Matches(Body, "<textarea [^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                form[Attribute(area.Value, "name")] = HttpUtility.HtmlDecode(area.Groups[1].Value);
            foreach (Match select in Regex.Matches(Body, "<select [^>]*>(.*?)</select>", RegexOptions.Singleline)) {
                // a browser sends the selected option, else the first of a single-choice list
                Match selected = Regex.Match(select.Groups[1].Value, "<option [^>]*selected[^>]*>");
                if (!selected.Success && !select.Value.Contains("multiple")) selected = Regex.Match(select.Groups[1].Value, "<option [^>]*>");
                if (selected.Success) form[Attribute(select.Value, "name")] = HttpUtility.HtmlDecode(Attribute(selected.Value, "value"));
            }
            return form;
        }

        static string Attribute(string tag, string name) {
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }
    }

    /// <summary>
    /// Web Access as its host declares it: an application domain rooted at a site folder with 013's markup and
    /// web.config, its own copy of Config/ (temp and cache folders inside the site folder) and bin/ = the tests'
    /// output. <see cref="Host"/> works in that domain.
    /// </summary>
    public sealed class WebSite : IDisposable {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "WebAccessSite-" + Guid.NewGuid().ToString("N"));
        public readonly SiteHost Host;
        readonly AppDomain m_domain;
        readonly string[] m_scratch;

        public WebSite() {
            string root = Path.GetDirectoryName(typeof(WebSite).Assembly.Location);
            string bin = root;
            while (!Directory.Exists(Path.Combine(root, "013_ObnevioWebAccess"))) root = Path.GetDirectoryName(root);
            string src = Path.Combine(root, "013_ObnevioWebAccess", "src");
            Directory.CreateDirectory(Dir);
            foreach (string entry in Directory.GetFileSystemEntries(src)) {
                string name = Path.GetFileName(entry);
                if (name == "bin" || name == "obj" || name == "Config") continue;
                Link(entry, Path.Combine(Dir, name));
            }
            Directory.CreateDirectory(Path.Combine(Dir, "bin"));
            foreach (string file in Directory.GetFiles(bin))
                File.Copy(file, Path.Combine(Dir, "bin", Path.GetFileName(file)));
            Directory.CreateDirectory(Path.Combine(Dir, "Config"));
            foreach (string file in Directory.GetFiles(Path.Combine(src, "Config")))
                File.Copy(file, Path.Combine(Dir, "Config", Path.GetFileName(file)));
            string config = Path.Combine(Dir, "Config", "WebAccessConfig.xml");
            XDocument document = XDocument.Load(config);
            document.Root.Element("Settings").SetAttributeValue("TempDirectory", Path.Combine(Dir, "temp"));
            document.Root.Element("Settings").SetAttributeValue("CacheDirectory", Path.Combine(Dir, "cache"));
            document.Save(config);

            Host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", Dir);
            m_domain = Host.Domain;
            m_scratch = Host.Scratch;
        }

        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        static extern int symlink(string target, string link);

        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        static extern int unlink(string path);

        readonly List<string> m_links = new List<string>();

        void Link(string target, string link) {
            if (symlink(target, link) != 0) throw new IOException("cannot link " + link);
            m_links.Add(link);
        }

        public void Dispose() {
            // the domain's threads may hold it: give up waiting after a while
            var unload = new Thread(() => { try { AppDomain.Unload(m_domain); } catch (CannotUnloadAppDomainException) { } }) { IsBackground = true };
            unload.Start();
            unload.Join(TimeSpan.FromSeconds(30));
            // the links go first, so that nothing of 013's own folder is deleted through them
            foreach (string link in m_links) unlink(link);
            foreach (string dir in m_scratch.Concat(new[] { Dir }))
                try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Works in the site's domain: serves a request through the whole pipeline as the web server does, or
    /// calls a page or handler the way the pipeline would once a session is past the licence check
    /// (<c>Global.Session_Start</c>), with the session a login leaves.
    /// </summary>
    public sealed class SiteHost : MarshalByRefObject {
        HttpSessionStateContainer m_session;

        public override object InitializeLifetimeService() { return null; }

        public AppDomain Domain { get { return AppDomain.CurrentDomain; } }

        /// <summary>The folders of this application in the host's shared temp folder: its copies of bin/ and its compiled pages.</summary>
        public string[] Scratch {
            get {
                AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
                return new[] { Path.Combine(setup.CachePath, setup.ApplicationName), setup.DynamicBase }
                    .Where(d => Path.GetDirectoryName(d.TrimEnd('/')) == setup.CachePath.TrimEnd('/')).ToArray();
            }
        }

        /// <summary>A request from that address through the application's pipeline (the application starts on the first).</summary>
        public Reply Serve(string path, string remoteAddress) {
            var request = new Worker(path, "", "GET", null, null) { RemoteAddress = remoteAddress };
            HttpRuntime.ProcessRequest(request);
            if (!request.Done.WaitOne(TimeSpan.FromSeconds(300))) throw new TimeoutException(path);
            return request.Reply();
        }

        /// <summary>A new browser session, logged in as Login.aspx does once the licence check passed.</summary>
        public void LogIn(string user, string password) {
            m_session = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            if (user == null) return;
            HttpContext context = Context(new Worker("Login.aspx", "", "POST", null, null));
            ConnectionManager manager = ConnectionManager.GetConnectionManager(context.Session);
            ConnectionManager.Login(manager.GetRepositoryByNameEx("Repository", false), user, password, License_Type.WEB_USER, context.Request, context.Response);
        }

        /// <summary>
        /// Posts the JSON arguments to a handler's method, <c>{Handler}/{Method}</c> as mapped in web.config or
        /// <c>{path}.ashx/{Method}</c>, with the request verification token index.aspx gives the client.
        /// </summary>
        public Reply Call(string handler, string method, string json) {
            Context(new Worker("index.aspx", "", "GET", null, null));
            string token = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject().RequestVerificationToken;
            json = "{\"__RequestVerificationToken\":\"" + token + "\"" + (json.Trim() == "{}" ? "" : ",") + json.Trim().Substring(1);
            return Run(new Worker(handler + "/" + method, "", "POST", "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json)), () => {
                if (handler.EndsWith(".ashx")) return (IHttpHandler)BuildManager.CreateInstanceFromVirtualPath("~/" + handler, typeof(IHttpHandler));
                XElement mapping = XDocument.Load(Path.Combine(HttpRuntime.AppDomainAppPath, "web.config")).Root
                    .Element("system.web").Element("httpHandlers").Elements("add").Single(a => (string)a.Attribute("path") == handler + "/*");
                return (IHttpHandler)Activator.CreateInstance(Type.GetType((string)mapping.Attribute("type"), true));
            });
        }

        /// <summary>A page compiled from its markup: GET, or POST of the form's fields.</summary>
        public Reply Page(string path, string query, Dictionary<string, string> form) {
            byte[] body = form == null ? null : Encoding.UTF8.GetBytes(string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value))));
            return Run(new Worker(path, query ?? "", form == null ? "GET" : "POST", form == null ? null : "application/x-www-form-urlencoded", body),
                () => (IHttpHandler)BuildManager.CreateInstanceFromVirtualPath("~/" + path, typeof(IHttpHandler)));
        }

        /// <summary>A page GET as the pipeline runs it, where Response.End aborts the page's thread and ends the request.</summary>
        public Reply PageToItsEnd(string path, string query) {
            var request = new Worker(path, query, "GET", null, null);
            HttpContext context = Context(request);
            typeof(HttpContext).GetMethod("BeginTimeoutPossible", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(context, null);
            try {
                ((IHttpHandler)BuildManager.CreateInstanceFromVirtualPath("~/" + path, typeof(IHttpHandler))).ProcessRequest(context);
            } catch (ThreadAbortException) {
                Thread.ResetAbort();
            }
            return request.Finish(context);
        }

        /// <summary>A web service (.asmx) called as its clients call it, a script service by JSON, else by SOAP (the body's content type).</summary>
        public Reply Service(string path, string contentType, string body) {
            var factory = (IHttpHandlerFactory)Activator.CreateInstance(Type.GetType("System.Web.Script.Services.ScriptHandlerFactory, System.Web.Extensions, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true));
            return Run(new Worker(path, "", "POST", contentType, Encoding.UTF8.GetBytes(body)),
                () => factory.GetHandler(HttpContext.Current, "POST", HttpContext.Current.Request.FilePath, HttpContext.Current.Request.PhysicalPath));
        }

        /// <summary>A page's form posted with a file, as a browser posts a file field (multipart/form-data).</summary>
        public Reply Upload(string path, string query, Dictionary<string, string> form, string field, string fileName, byte[] data) {
            string boundary = "----" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            Action<string> write = text => { byte[] bytes = Encoding.UTF8.GetBytes(text); body.Write(bytes, 0, bytes.Length); };
            foreach (KeyValuePair<string, string> f in form)
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            body.Write(data, 0, data.Length);
            write("\r\n--" + boundary + "--\r\n");
            return Run(new Worker(path, query ?? "", "POST", "multipart/form-data; boundary=" + boundary, body.ToArray()),
                () => (IHttpHandler)BuildManager.CreateInstanceFromVirtualPath("~/" + path, typeof(IHttpHandler)));
        }

        Reply Run(Worker request, Func<IHttpHandler> handler) {
            HttpContext context = Context(request);
            try {
                handler().ProcessRequest(context);
            } catch (Exception e) {
                // what the pipeline would report; the exception itself may not cross domains
                return new Reply { Status = 500, Body = e.ToString() };
            }
            return request.Finish(context);
        }

        HttpContext Context(Worker request) {
            var context = new HttpContext(request) { ApplicationInstance = new HttpApplication() };
            SessionStateUtility.AddHttpSessionStateToContext(context, m_session);
            HttpContext.Current = context;
            return context;
        }

        /// <summary>A request of the site's own, its answer kept.</summary>
        sealed class Worker : HttpWorkerRequest {
            readonly string m_path, m_query, m_verb, m_contentType;
            readonly byte[] m_body;
            readonly MemoryStream m_output = new MemoryStream();
            int m_status = 200;
            string m_location, m_contentTypeOut;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public string RemoteAddress = "127.0.0.1";

            public Worker(string path, string query, string verb, string contentType, byte[] body) {
                m_path = "/" + path;
                m_query = query;
                m_verb = verb;
                m_contentType = contentType;
                m_body = body ?? new byte[0];
            }

            public Reply Finish(HttpContext context) {
                context.Response.Flush();
                return Reply();
            }

            public Reply Reply() {
                return new Reply { Status = m_status, Location = m_location, ContentType = m_contentTypeOut, Data = m_output.ToArray(), Body = Encoding.UTF8.GetString(m_output.ToArray()) };
            }

            /// <summary>The file part of the path: up to the first segment with a page or handler extension.</summary>
            string FilePath {
                get { Match m = Regex.Match(m_path, @"^.*?\.(aspx|asmx|ashx)(?=/|$)"); return m.Success ? m.Value : m_path; }
            }

            public override string GetUriPath() { return m_path; }
            public override string GetFilePath() { return FilePath; }
            public override string GetPathInfo() { return m_path.Substring(FilePath.Length); }
            public override string GetQueryString() { return m_query; }
            public override string GetRawUrl() { return m_query.Length == 0 ? m_path : m_path + "?" + m_query; }
            public override string GetHttpVerbName() { return m_verb; }
            public override string GetHttpVersion() { return "HTTP/1.0"; }
            public override string GetRemoteAddress() { return RemoteAddress; }
            public override int GetRemotePort() { return 40000; }
            public override string GetLocalAddress() { return "127.0.0.1"; }
            public override int GetLocalPort() { return 8082; }
            public override string GetServerName() { return "127.0.0.1"; }
            public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
            public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
            public override string GetFilePathTranslated() { return MapPath(FilePath); }
            public override string MapPath(string virtualPath) { return Path.Combine(HttpRuntime.AppDomainAppPath, virtualPath.TrimStart('/')); }

            public override string GetKnownRequestHeader(int index) {
                if (index == HeaderContentType) return m_contentType;
                if (index == HeaderContentLength) return m_body.Length.ToString();
                if (index == HeaderHost) return "127.0.0.1:8082";
                return null;
            }

            public override byte[] GetPreloadedEntityBody() { return m_body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            public override void SendStatus(int statusCode, string statusDescription) { m_status = statusCode; }
            public override void SendKnownResponseHeader(int index, string value) {
                if (index == HeaderLocation) m_location = value;
                if (index == HeaderContentType) m_contentTypeOut = value;
            }
            public override void SendUnknownResponseHeader(string name, string value) {
                if (name == "Location") m_location = value;
                if (name == "Content-Type") m_contentTypeOut = value;
            }
            public override void SendResponseFromMemory(byte[] data, int length) { m_output.Write(data, 0, length); }
            public override void SendResponseFromFile(string filename, long offset, long length) { }
            public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
            public override void FlushResponse(bool finalFlush) { }
            public override void EndOfRequest() { Done.Set(); }
        }
    }

    [CollectionDefinition("Web Access site")]
    public class WebSiteCollection : ICollectionFixture<WebSite> { }
}
