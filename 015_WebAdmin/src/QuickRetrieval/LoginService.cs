using System.Web;
using WebAdminShared.DataObjects;

namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Signing in to and out of repositories and changing the password, for the login dialogs.
    /// </summary>
    public class LoginService : QuickRetrievalType
    {
        public LoginService()
        {
        }

        public LoginService(HttpContext c)
        {
            Context = c;
        }

        /// <summary>
        /// Signs in, replacing any earlier connection to the repository, and remembers the
        /// authentication as SetAuthentication does (its credentials too when saveInfo is set).
        /// Tells whether the password has expired, so the client can ask for a new one.
        /// </summary>
        public WebExpired Login(string serverName, string repoName, Authentication auth, bool saveInfo)
        {
            ConnectionCache cache = ConnectionCache.GetCurrent(Context.Session);
            string language = new SessionCache(Context.Session).GetProfileHelper().Language;
            cache.Login(serverName, repoName, auth.UserName, auth.Password, auth.AuthType, language, Context);
            new RepositoryManipulate(Context).SetAuthentication(serverName, repoName, auth, saveInfo);
            return cache.PasswordHasExpired(serverName, repoName);
        }

        /// <summary>
        /// Connects with what the user let Web Admin remember for the repository; false when that
        /// doesn't sign in, so the client asks for credentials.
        /// </summary>
        public bool AutoConnect(string serverName, string repoName)
        {
            try
            {
                ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
                return true;
            }
            catch (NoCredentialsException)
            {
                return false;
            }
        }

        /// <summary>
        /// -1 when changed (or not connected); the repository's error code when it accepted the
        /// change only as a forced one.
        /// </summary>
        public int ChangePassword(string serverName, string repoName, string oldPassword, string newPassword)
        {
            return ConnectionCache.GetCurrent(Context.Session).ChangePassword(serverName, repoName, oldPassword, newPassword);
        }

        /// <summary>
        /// Days left before the password must be changed, for the warning after signing in; -1
        /// when not connected.
        /// </summary>
        public int PasswordExpirationWarningDays(string serverName, string repoName)
        {
            return ConnectionCache.GetCurrent(Context.Session).PasswordExpirationWarningDays(serverName, repoName);
        }

        /// <summary>
        /// Signs out of the repository; with removeAutoLogin the remembered credentials go too.
        /// </summary>
        public void Logout(string serverName, string repoName, bool removeAutoLogin)
        {
            ConnectionCache.GetCurrent(Context.Session).Disconnect(serverName, repoName, removeAutoLogin);
        }
    }
}
