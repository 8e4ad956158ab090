/*
 * Logs a session out of one repository. It tries to reset three per-repository cookies,
 * disconnects the repository, clears the session caches, abandons the session, and returns any
 * custom login page stored in the session. Unlike the other handlers it implements
 * `IRequiresSessionState`, giving it writable session access, which it uses to reset the
 * "CustomLoginPage" field.
 */
namespace Obnevio.WebAccessHandlers
{
    using System;
    using System.Web;
    using Obnevio.WebAccess.Common;
    using Obnevio.WebAccess.Common.Util;
    using Obnevio.WebAccess.Common.Security;

    public class RepositoryServiceW : BaseWAIHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        [WAWebMethod]
        public string Logout(string repositoryNameHtml)
        {
            try
            {
                HttpContext hc = System.Web.HttpContext.Current;
                HttpCookie thePreviousCookie;

                try
                {
                    // The cookie name is a prefix plus the upper-cased repository name, e.g.
                    // "AuthCode-MYREPO". Each cookie sits in its own empty catch, so a failure on
                    // one cookie neither stops the others nor stops the logout.
                    thePreviousCookie = HttpCookieFactory.GetCookie(context.Request, "AuthCode-" + repositoryNameHtml.ToUpper(), null);
                    hc.Response.SetCookie(thePreviousCookie); // clears Cookie
                }
                catch (Exception)
                {
                }

                try
                {
                    thePreviousCookie = HttpCookieFactory.GetCookie(hc.Request, "AuthType-" + repositoryNameHtml.ToUpper(),null);
                    HttpContext.Current.Response.SetCookie(thePreviousCookie); // clears Cookie
                }
                catch (Exception)
                {
                }

                try
                {
                    thePreviousCookie = HttpCookieFactory.GetCookie(hc.Request, "LoginProfile-" + repositoryNameHtml.ToUpper(), null);

                    HttpContext.Current.Response.SetCookie(thePreviousCookie); // clears Cookie
                }
                catch (Exception)
                {
                }

                // The steps run in order: disconnect the repository, then clear caches, then
                // abandon the session.
                WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
                ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(context.Session);
                connectionManager.Disconnect(repositoryNameHtml);

                webAccessSession.ClearCaches();
                webAccessSession.AbandonSession(context);

                string customLoginPageString = "";
                try //must use a try catch since this session field might not be a field for older applications
                {
                    // A null or empty setting leaves the result as "". The field is then set to
                    // "", and any error here is swallowed, so the logout still returns.
                    object customLoginPageSetting = context.Session["CustomLoginPage"];
                    if ( customLoginPageSetting != null  && !string.IsNullOrEmpty(customLoginPageSetting.ToString()) )
                    {
                        customLoginPageString = customLoginPageSetting.ToString();
                    }

                    context.Session["CustomLoginPage"] = "";
                }
                catch (Exception)
                {
                }
                // The client gets the custom login page string, or "" when none was stored.
                return customLoginPageString;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

    }
}
