using System;
using System.Configuration;
using System.Net.Sockets;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;
using System.Web.Configuration;
using LfAuthenticationLib;
using Obnevio.RepositoryAccess;
using RepAccessInterface;
using WebAdminShared.DataObjects;

namespace WebAdmin
{
    /// <summary>
    /// Client of the authentication service (LfAuthenticationLib). The credentials a user lets Web
    /// Admin remember are kept by that service, not by the web server, under an auth code the
    /// browser holds in the "LFAuth" cookie: per repository for signing in without a prompt, and
    /// the Windows account entered for system-manager work, which is impersonated and checked for
    /// administrator rights. The service's address (net.tcp or http) is the environment variable
    /// LF_AUTHENTICATION_SERVICE, else the appSettings key "LfAuthenticationService"; with neither
    /// the service is off and nothing is remembered.
    /// </summary>
    public static class WindowsAuthentication
    {
        /// <summary>The service profile Web Admin's connections are kept in.</summary>
        private const string Profile = "WebAdmin";
        private const string AuthCodeCookie = "LFAuth";
        /// <summary>Id of the system manager's Windows account among the user's connections.</summary>
        private const string SystemManagerId = "SystemManager";

        private static string ServiceAddress()
        {
            string address = Environment.GetEnvironmentVariable("LF_AUTHENTICATION_SERVICE");
            return string.IsNullOrEmpty(address) ? ConfigurationManager.AppSettings["LfAuthenticationService"] : address;
        }

        private static T Call<T>(Func<ILfAuthenticationService, T> operation)
        {
            string address = ServiceAddress();
            Binding binding = address.StartsWith("net.tcp:", StringComparison.OrdinalIgnoreCase) ? (Binding)new NetTcpBinding() : new BasicHttpBinding();
            ChannelFactory<ILfAuthenticationService> factory = new ChannelFactory<ILfAuthenticationService>(binding, address);
            try
            {
                T result = operation(factory.CreateChannel());
                factory.Close();
                return result;
            }
            catch (Exception)
            {
                factory.Abort();
                throw;
            }
        }

        /// <summary>
        /// The user's auth code: one issued earlier in this request, else the browser's; null
        /// without one, or with the service off.
        /// </summary>
        private static string CurrentAuthCode(HttpContext context)
        {
            if (string.IsNullOrEmpty(ServiceAddress()))
            {
                return null;
            }
            HttpCookie cookie = Array.IndexOf(context.Response.Cookies.AllKeys, AuthCodeCookie) >= 0
                ? context.Response.Cookies[AuthCodeCookie]
                : context.Request.Cookies[AuthCodeCookie];
            return cookie == null || string.IsNullOrEmpty(cookie.Value) ? null : HttpUtility.UrlDecode(cookie.Value);
        }

        /// <summary>
        /// Hands the browser a new code; null expires the cookie.
        /// </summary>
        private static void SetAuthCode(HttpContext context, string code)
        {
            HttpCookie cookie = new HttpCookie(AuthCodeCookie, HttpUtility.UrlEncode(code ?? "")) { HttpOnly = true };
            if (code == null)
            {
                cookie.Expires = DateTime.Now.AddDays(-1);
            }
            context.Response.Cookies.Set(cookie);
        }

        private static string UniqueId(string server, string repository)
        {
            return string.IsNullOrEmpty(server) ? SystemManagerId : (server + "/" + repository).ToLowerInvariant();
        }

        private static string Account(LfConnectionInfo info)
        {
            return string.IsNullOrEmpty(info.domain) ? info.username : info.domain + "\\" + info.username;
        }

        private static LfConnectionInfo GetConnectionInfo(HttpContext context, string uniqueId)
        {
            string code = CurrentAuthCode(context);
            if (code == null)
            {
                return null;
            }
            LfAuthenticationResponse response = Call(service => service.GetConnectionUnique(code, uniqueId, Profile));
            return response.ConnectionStream == null ? null : new LfConnectionSerializer().Deserialize(response.ConnectionStream);
        }

        /// <summary>
        /// Keeps the credentials with the service: for the repository auth.Server and auth.Repos
        /// name, or, with no server, as the system manager's Windows account.
        /// </summary>
        public static void SaveCredentials(Authentication auth)
        {
            HttpContext context = HttpContext.Current;
            if (string.IsNullOrEmpty(ServiceAddress()))
            {
                return;
            }
            bool systemManager = string.IsNullOrEmpty(auth.Server);
            // A repository's credentials keep the SSL choice of the connection they were entered
            // for; with none open, a plain connection.
            ConnectionCache cache = systemManager ? null : ConnectionCache.GetCurrent(context.Session);
            bool secure = cache != null && cache.IsConnected(auth.Server, auth.Repos) && cache.GetConnectionWithoutLogin(auth.Server, auth.Repos).Session.IsSecure;
            string user = auth.UserName ?? "";
            int slash = user.IndexOf('\\');
            LfConnectionInfo info = new LfConnectionInfo
            {
                appname = "Web Admin",
                server = auth.Server,
                database = auth.Repos,
                secure = secure,
                // The system manager's account is an explicit account, which the service's
                // administrator check signs in with; winauth connections use the caller's identity.
                winauth = !systemManager && auth.AuthType == AuthType.Windows,
                domain = slash < 0 ? "" : user.Substring(0, slash),
                username = user.Substring(slash + 1),
                password = auth.Password
            };
            byte[] connection = new LfConnectionSerializer().Serialize(info);
            string code = CurrentAuthCode(context) ?? "";
            SetAuthCode(context, Call(service => service.StoreConnectionUnique(connection, code, UniqueId(auth.Server, auth.Repos), Profile)).AuthenticationCode);
        }

        public static void RemoveCredentials(string server, string repository)
        {
            string code = CurrentAuthCode(HttpContext.Current);
            if (code != null)
            {
                Call(service => { service.RemoveConnectionUnique(code, UniqueId(server, repository), Profile); return true; });
            }
        }

        /// <summary>
        /// A session signed in with the credentials kept for the repository; null when none are.
        /// </summary>
        public static Session MakeConnectionFromAuthCode(string server, string repository)
        {
            LfConnectionInfo info = GetConnectionInfo(HttpContext.Current, UniqueId(server, repository));
            if (info == null)
            {
                return null;
            }
            RepositoryConnection connection = new RepositoryConnection();
            connection.ConnectToRepository(info.database, info.server, Account(info), info.password, info.winauth ? AuthType.Windows : AuthType.Obnevio, info.secure);
            return connection.Session;
        }

        /// <summary>
        /// Impersonates the system manager's Windows account kept for this user, until disposed;
        /// null when none is kept.
        /// </summary>
        public static ImpersonationContext GetWindowsContextFromSerializedConnection(HttpContext context)
        {
            LfConnectionInfo info = GetConnectionInfo(context, SystemManagerId);
            if (info == null)
            {
                return null;
            }
            IntPtr token;
            if (!RepositoryConnection.LogonImpersonate(Account(info), info.password, out token))
            {
                throw new WebAdminException(WebAdminResources.Properties.Resources.STR_BAD_LOGIN_DOMAIN);
            }
            return new ImpersonationContext(new WindowsIdentity(token).Impersonate(), token);
        }

        /// <summary>
        /// Whether the system manager's Windows account kept for this user administers the server
        /// machine; false when none is kept.
        /// </summary>
        public static bool IsSMByWmi(string serverName)
        {
            string code = CurrentAuthCode(HttpContext.Current);
            return code != null && Call(service => service.CheckIsAdminByWMI(code, SystemManagerId, Profile, serverName));
        }

        public static bool TryGetIsSMByWmi(string serverName)
        {
            try
            {
                return IsSMByWmi(serverName);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the authentication service is configured and answers.
        /// </summary>
        public static bool TestEndPointOn()
        {
            if (string.IsNullOrEmpty(ServiceAddress()))
            {
                return false;
            }
            try
            {
                Call(service => service.RefreshConnection("", Profile));
                return true;
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException || e is SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// The service keeps a code valid for two changes of its key: the browser's code is
        /// exchanged on every request for one under the newest key, and a code the service no
        /// longer knows removes the cookie.
        /// </summary>
        public static void UpdateCurrentAuthCodeCookies()
        {
            HttpContext context = HttpContext.Current;
            string code = CurrentAuthCode(context);
            if (code == null)
            {
                return;
            }
            try
            {
                SetAuthCode(context, Call(service => service.RefreshConnection(code, Profile)).AuthenticationCode);
            }
            catch (Exception e) when (e is CommunicationException || e is TimeoutException || e is SocketException)
            {
                // A service that can't be reached leaves the cookie as it is.
            }
        }

        /// <summary>
        /// Under Windows authentication (web.config), asks the browser to sign in (a 401 at the end
        /// of the request) when the request has no Windows user yet: servers and settings are kept
        /// per user.
        /// </summary>
        public static void NeedWindowsAuthentication()
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Request.IsAuthenticated)
            {
                return;
            }
            AuthenticationSection section = (AuthenticationSection)WebConfigurationManager.GetSection("system.web/authentication");
            if (section != null && section.Mode == AuthenticationMode.Windows)
            {
                context.Items["Send401"] = true;
            }
        }
    }
}
