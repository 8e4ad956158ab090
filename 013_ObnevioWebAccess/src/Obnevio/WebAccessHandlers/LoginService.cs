using System;
using System.Collections.Generic;
using System.Resources;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using Obnevio.DistributedProcessing.Common;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// This class contains the web methods (RWA functions) for logging in to a repository.
    /// </summary>
    public class LoginService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        [WAWebMethod]
        public Dictionary<string, object> Login(string repoName, bool useProfile, bool useAutoLogin, bool useWinAuth, string userName, string password, string selProfile, bool useAuthProfile, bool isPublicAuth)
        {
            Dictionary<string, object> loginResult = new Dictionary<string, object>();
            try
            {
                Logger.LogMessage(Logger.LogLevel.Debug, "Login attempt. Repository: {0} User name: {1}", repoName, userName);
                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                Repository repository = cm.GetRepositoryByNameEx(repoName, false);
                IRepositoryConfiguration repoConfig = ConnectionManager.GetRepositoryConfiguration(repoName);

                //setting authentication profile happens regardless
                if (!useWinAuth)
                {
                    if (useAuthProfile)
                    {
                        ConnectionManager.SetAuthenticationProfile(HttpContext.Current.Response, HttpContext.Current.Request, isPublicAuth ? "Public" : "Private");
                    }
                }

                ConnectionManager.SetSecurityMode(HttpContext.Current.Response, HttpContext.Current.Request, isPublicAuth ? SecurityMode.Public : SecurityMode.Private);

                // there are four options for what may happen here
                // 1. user clicks on  a profile that does not require a log in - we should not prompt the user
                // 2. user clicks on a profile that requires a log in - we should prompt the user
                // 3. user clicks log in button with no profile selection and must be connected to 
                //    a profile b/c auto log in is enforced - we should refuse and notify the user?
                // 4. user clicks log in button w/o profile selection and allow f& p - we should prompt
                if (useProfile)
                {
                    IAutoLogon profile = repoConfig.GetProfileByName(selProfile);
                    // A profile whose entry is missing leaves profile null, so PromptForLogin
                    // throws unless selProfile is empty.
                    if (string.IsNullOrEmpty(selProfile) || profile.PromptForLogin)
                    {
                        if (!string.IsNullOrEmpty(userName))
                        {
                            ConnectionManager.Login(repository, userName, password, LFSO91Lib.License_Type.Workflow, HttpContext.Current.Request, HttpContext.Current.Response);
                        }
                        else
                        {
                            throw new Exception(WebAccess.Resources.StringTable.GetString("NO_USERNAME_ENTERED"));
                        }
                    }
                    //check for auto log in settings (handles cases 1 and 2)
                    bool success = cm.AutoLogon(repoName, selProfile, HttpContext.Current.Request, HttpContext.Current.Response);
                    if (success)
                    {
                        repository = cm.GetRepositoryByNameEx(repoName);
                    }
                }
                else if (useAutoLogin)
                {
                    //(case 3)
                    cm.AutoLogon(repoName, String.Empty, HttpContext.Current.Request, HttpContext.Current.Response);
                    repository = cm.GetRepositoryByNameEx(repoName);
                }
                else
                {
                    //case 4
                    if (string.IsNullOrEmpty(userName) && !useWinAuth)
                    {
                        throw new Exception(WebAccess.Resources.StringTable.GetString("USERNAME_EMPTY_ERROR_MSG"));
                    }
                    ConnectionManager.Login(repository, userName, password, LFSO91Lib.License_Type.Workflow, HttpContext.Current.Request, HttpContext.Current.Response);
                }
                // Re-fetched so conn reflects the connection made by whichever branch above ran.
                repository = cm.GetRepositoryByNameEx(repoName, false);

                LFSO91Lib.LFConnection conn = repository.Conn;
                string userNameFromRemotePrincipal = conn.UserName;

                IRepositoryConfiguration waRepoConfig = null;
                if (IConfiguration.TryRetrieveRepositoryConfiguration(repository.Name, out waRepoConfig))
                {
                    cm.SetConnectionSharingAllowed(repository.Name, waRepoConfig.AllowConnectionSharing);
                }

                Logger.LogMessage(Logger.LogLevel.Debug, "Login successful. Repository: {0} User name: {1}", repository.Name, userNameFromRemotePrincipal);

                loginResult["PasswordCheckFailed"] = false;
                loginResult["PasswordWarning"] = false;
                Dictionary<string, object> loginErrObject = new Dictionary<string, object>();

                if (conn.CheckPasswordExpiration())
                {
                    loginResult["PasswordCheckFailed"] = true;
                    loginResult["ErrorObject"] = loginErrObject;
                    loginErrObject["Message"] = WebAccess.Resources.StringTable.GetString("PASSWORD_EXPIRED_EXCEPTION_WARNING");
                    loginErrObject["Code"] = 1001;
                }
                int numDays = conn.CheckPasswordWarning();
                // A password warning overwrites the expired-password message in the same error
                // object, so code 1002 wins when both apply.
                if (numDays > 0)
                {
                    loginResult["PasswordWarning"] = true;
                    loginResult["ErrorObject"] = loginErrObject;
                    String warningMsg = String.Format(WebAccess.Resources.StringTable.GetString("YOUR_PASSWORD_WILL_EXPIRE_IN_X_DAYS_WARNING_FORMATTER"), numDays.ToString());
                    loginErrObject["Message"] = warningMsg;
                    loginErrObject["Code"] = 1002;
                }

                Logger.LogMessage(Logger.LogLevel.Debug, "Login successful. Repository: {0} User name: {1}", repository.Name, userNameFromRemotePrincipal);
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                int lfCode = ErrorHandler.ConvertToLfError(comEx.ErrorCode);
                // LF error 9010 is mapped to the localized wrong-username-or-password message;
                // other COM errors are standardized.
                if (lfCode == 9010)
                {
                    throw new Exception(WebAccess.Resources.StringTable.GetString("USERNAME_PASSWORD_INCORRECT_MSG"));
                }
                throw ErrorHandler.Standardize(comEx);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
            return loginResult;
        }

        /// <summary>
        /// Logs into the "repoName" repository using Windows authentication.  This function uses in-built functionality in the RWA classes
        /// and LFInterop API's.
        /// </summary>
        /// <param name="repoName">
        /// Name of the repository. Case sensitive.
        /// </param>
        /// <returns>Various login information, outlined in the "Return Value" section.</returns>
        /// <remarks>
        /// 
        /// <b>Return Value:</b>
        /// - <i>Server Name:</i> Name of the server.
        /// - <i>User Name:</i> The Windows user name of the connection.
        ///   case insensitive
        /// - <i>Password:</i> The Windows password of the connetion.
        /// - <i>Database Name:</i> Name of the database, same as repoName parameter.  This is case sensitive.
        /// - <i>Session ID:</i> Unique ID that identifies the user session.
        /// - <i>Connection Mode:</i> This contains one of the following numeric values indicating whether the current connection is shared or private:
        ///   - <b>1</b>: Connection mode is private.
        ///   - <b>2</b>: Connection mode is shared.
        ///   - <b>0</b>: Connection mode is neither private or shared, or unknown.
        /// - <i>Is First Rights:</i> This is <b>true</b> if this is the first access to the last self-registered right/rights.
        /// </remarks>
        [WAWebMethod]
        public Dictionary<string, LoginInfo> WindowsLogin(string repoName)
        {
            try
            {
                // Communicate with main.jsp that this session authenticated via WIA to prevent subsequent
                // calls to ElectronicDoc.AuthenticateUser(session)
                context.Session["CheckediDevice"] = true;

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);

                Repository repository = cm.GetRepositoryByNameEx(repoName, false);

                // Empty credentials make Login use the Windows identity of the request.
                ConnectionManager.Login(repository, string.Empty, string.Empty, LFSO91Lib.License_Type.Workflow, context.Request, context.Response);

                WebAccessSession wbs = WebAccessSession.GetSessionObject();
                // Caches are cleared after the new connection so no data from an earlier login is
                // served.
                wbs.ClearCaches(false);

                repository = cm.GetRepositoryByNameEx(repoName, false);

                Dictionary<string, LoginInfo> loginResult = ConnectionData.GetLoginInfo(new List<Repository> { repository });

                foreach (LoginInfo loginInfo in loginResult.Values)
                {
                    if (loginInfo != null)
                    {
                        // Each returned login carries the session's verification token so the
                        // client can send it on later requests.
                        loginInfo.RequestVerificationToken = wbs.RequestVerificationToken;
                    }
                }

                return loginResult;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Logs into a database specified by the authentication profile, instead of requieing the user to enter
        /// his/her username and password.
        /// </summary>
        /// <param name="repoName">The database to login to</param>
        /// <param name="profile">The authentication profile to use</param>
        [WAWebMethod]
        public Dictionary<string, LoginInfo> AutoLogin(string repoName, string profile)
        {
            try
            {
                context.Session["CheckediDevice"] = true;

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                cm.AutoLogon(repoName, profile, context.Request, context.Response);

                WebAccessSession wbs = WebAccessSession.GetSessionObject();
                wbs.ClearCaches(false);

                var repository = cm.GetRepositoryByNameEx(repoName, false);

                Dictionary<string, LoginInfo> loginResult = ConnectionData.GetLoginInfo(new List<Repository> { repository });

                foreach (LoginInfo loginInfo in loginResult.Values)
                {
                    if (loginInfo != null)
                    {
                        loginInfo.RequestVerificationToken = wbs.RequestVerificationToken;
                    }
                }

                return loginResult;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Logins into a database using an authentication code in the url parameters
        /// </summary>
        /// <param name="repoName">The database to login to</param>
        [WAWebMethod]
        public Dictionary<string, LoginInfo> AuthCodeLogin(string repoName)
        {
            try
            {
                context.Session["CheckediDevice"] = true;

                ConnectionManager cm = ConnectionManager.GetConnectionManager(context.Session);
                ConnectionManager.MakeConnectionFromAuthCode(repoName, HttpContext.Current.Request, HttpContext.Current.Response);

                WebAccessSession wbs = WebAccessSession.GetSessionObject();
                wbs.ClearCaches(false);

                var repository = cm.GetRepositoryByNameEx(repoName, false);

                Dictionary<string, LoginInfo> loginResult = ConnectionData.GetLoginInfo(new List<Repository> { repository });

                foreach (LoginInfo loginInfo in loginResult.Values)
                {
                    if (loginInfo != null)
                    {
                        loginInfo.RequestVerificationToken = wbs.RequestVerificationToken;
                    }
                }

                return loginResult;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

    }
}
