/*
 * Application and session lifecycle hooks. On start it initializes logging, the profile and
 * pudgeService. Each writable session gets a connection cache and clipboard, which are released at
 * session end. Errors are logged and cleared, and the application stop is logged. Before each page
 * handler runs, the Windows auth cookies are refreshed and the response is compressed with deflate
 * or gzip to match the client's Accept-Encoding.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Timers;
using System.Web;
using System.Web.SessionState;
using WebAdmin.QuickRetrieval;
using WebAdminShared;
using WebAdminShared.DataObjects;

namespace WebAdmin
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(Object sender, EventArgs e)
        {
            // Logging is set up first so the steps after it can log.
            Logger.Initialize();
            Logger.LogMessage(LogLevel.Informational, "Web Admin start.", null, null, "Application_Start", null, null);
            new XmlFileProfileProvider().TryToUpdateProfile();
            pudgeService.TryInitializePudge();
        }

        protected void Session_Start(Object sender, EventArgs e)
        {
            // Client statistics are logged for every new session, including read-only ones.
            Logger.LogClientStats();

            // Do not initialize a ConnectionCache or ClipboardCache when SesionState is readonly
            if (!Context.Session.IsReadOnly)
            {
                ConnectionCache.Initialize(Context.Session);
                ClipboardCache.InitializeClipboard(Context.Session);
                pudgeService.GatherPudgeData();
                pudgeService.CommitPudgeData(Session);
            }
        }

        protected void Session_End(Object sender, EventArgs e)
        {
            // Closes every repository connection of the ending session; does nothing if the
            // session never got a cache.
            ConnectionCache.DisposeCurrent(Session);
        }

        protected void Application_BeginRequest(Object sender, EventArgs e)
        {

        }

        protected void Application_EndRequest(Object sender, EventArgs e)
        {
            // Any code that puts a non-null value in Context.Items["Send401"] during the request
            // turns the final response into 401 Unauthorized.
            if (Context.Items["Send401"] != null)
            {
                Response.StatusCode = 401;
                Response.StatusDescription = "Unauthorized";
            }
        }
        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
        }
        protected void Application_Error(Object sender, EventArgs e)
        {
            try
            {
                string errorToDisplay = "";
                Exception lastError = Server.GetLastError();
                // Only the innermost exception's message is logged, so outer wrapper exceptions
                // are not recorded.
                errorToDisplay = lastError.GetBaseException().Message;

                // ClearError below stops ASP.NET from going on to its own error handling for this
                // request.
                Logger.LogMessage(LogLevel.Critical, errorToDisplay, null, null, "Application_Error", null, null);

                // Clear the error from the server
                Server.ClearError();
            }
            catch (Exception)
            {}
        }

        protected void Application_End(Object sender, EventArgs e)
        {
            // Reads HttpRuntime's private fields by reflection; if the runtime is unavailable the
            // method stops before logging the stop.
            // Mono's HttpRuntime has none of these private fields: there they are not read.
            if (typeof(System.Web.HttpRuntime).GetField("_theRuntime", BindingFlags.NonPublic | BindingFlags.Static) != null)
            {
                HttpRuntime runtime = (HttpRuntime)typeof(System.Web.HttpRuntime).InvokeMember("_theRuntime", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.GetField, null, null, null);
                if (runtime == null)
                {
                    return;
                }
                string shutDownMessage = (string)runtime.GetType().InvokeMember("_shutDownMessage", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, runtime, null);
                string shutDownStack = (string)runtime.GetType().InvokeMember("_shutDownStack", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, runtime, null);
            }
            // Runs whenever the method has not returned early above.
            pudgeService.DestroyPudge();
            Logger.LogMessage(LogLevel.Informational, "Web Admin stop.", null, null, "Application_End", null, null);
        }

        public void Application_PreRequestHandlerExecute(Object sender, EventArgs e)
        {
            // Update user's Windows auth cookies
            if (HttpContext.Current.Session != null)
            {
                // Runs only when the request has session state.
                WindowsAuthentication.UpdateCurrentAuthCodeCookies();
            }

            // Get the client info
            HttpResponse response = HttpContext.Current.Response;
            string s = HttpContext.Current.Request.Headers["Accept-Encoding"];

            // Retrieve the application object calling this method
            HttpApplication application = sender as HttpApplication;
            string acceptEncoding = application.Request.Headers["Accept-Encoding"];

            Stream prev = application.Response.Filter;

            // only applied to aspx pages
            if ((application.Context.CurrentHandler != null && !(application.Context.CurrentHandler is System.Web.UI.Page) && application.Context.CurrentHandler.GetType().Name != "SyncSessionlessHandler")
                || application.Request["HTTP_X_MICROSOFTAJAX"] != null)
            {
                // no need to compressed
                return;
            }

            if (acceptEncoding == null || acceptEncoding.Length == 0)
            {
                return;
            }

            // Get lower case encoding list
            acceptEncoding = acceptEncoding.ToLower();

            // if deflate is supported use it
            if (acceptEncoding.Contains("deflate") || acceptEncoding == "*")
            {
                // deflate
                application.Response.Filter = new DeflateStream(prev, CompressionMode.Compress);
                application.Response.AppendHeader("Content-Encoding", "deflate");
            }
            else if (acceptEncoding.Contains("gzip"))
            {
                // gzip
                application.Response.Filter = new GZipStream(prev, CompressionMode.Compress);
                application.Response.AppendHeader("Content-Encoding", "gzip");
            }
        }
    }
}
