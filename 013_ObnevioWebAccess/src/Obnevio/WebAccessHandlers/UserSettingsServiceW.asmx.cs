/*
 * Records a user's display settings sent by the browser: the interface language and the client's
 * time-zone offsets. Each web method writes the values into the ASP.NET session and also into
 * response cookies, so they last beyond the session. When a database name is given, the change is
 * also passed to the session's ConnectionManager. Any exception is turned into a standard error by
 * ErrorHandler.Standardize and thrown again.
 */
using System;
using System.Reflection.Emit;
using System.Web;
using System.Data.OleDb;
using System.Web.Services;
using System.Web.Security;
using System.ComponentModel;
using System.Xml.Serialization;

using DpCommonLib = Obnevio.DistributedProcessing.Common;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess;
using System.Web.SessionState;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// IRequiresSessionState is needed because both methods read and write context.Session.
    /// </summary>
    public class UserSettingsServiceW : BaseWAIHttpHandler, IRequiresSessionState
    {
        [WAWebMethod]
        public bool SetLanguage(String language, String dbname)
        {
            try
            {
                Obnevio.WebAccess.Common.License license = Obnevio.WebAccess.Common.License.GetLicense();
                // A language is stored only if the license allows it. Otherwise the session and
                // cookie are reset to en-US and the method returns false.
                if (license.HasLanguage(language))
                {
                    // A null or empty dbname changes only the session and cookie. This branch does
                    // not switch the thread culture; the database branch does.
                    if (String.IsNullOrEmpty(dbname))
                    {
                        // If we are in SESSION mode, then all we need to do is set the 
                        // session variable and a cookie so the user is on this langauge next time.
                        context.Session["SessionLanguage"] = language;
                        context.Session["_LastLanguage"] = language;

                        HttpCookie cookie = HttpCookieFactory.GetCookie(context.Request, "_LastLanguage", language);
                        // The cookie holds the same value as both session keys and expires 30 days
                        // from the server's local time.
                        cookie.Expires = DateTime.Now.AddDays(30);
                        context.Response.Cookies.Add(cookie);
                    }
                    else
                    {
                        // If the db name is supplied, this means the user made the change from a doc list, the
                        // language should be saved into the database settings of the current connection
                        ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
                        // The database is updated before the session values change. If
                        // UpdateLanguage throws, the session keeps the old language and the caller
                        // gets the standardized error.
                        connMgr.UpdateLanguage(dbname, language);

                        context.Session["SessionLanguage"] = language;
                        context.Session["_LastLanguage"] = language;

                        HttpCookie cookie = HttpCookieFactory.GetCookie(context.Request, "_LastLanguage", language);
                        cookie.Expires = DateTime.Now.AddDays(30);
                        context.Response.Cookies.Add(cookie);

                        try
                        {
                            // Any failure to set the culture is ignored, so the method still
                            // returns true once the language has been saved.
                            Global.SetThreadCulture(language);
                        }
                        catch (Exception) { }
                    }


                    return true;
                }
                else // language is not supported by license
                {
                    context.Session["SessionLanguage"] = "en-US";
                    context.Session["_LastLanguage"] = "en-US";

                    HttpCookie cookie = HttpCookieFactory.GetCookie(context.Request, "_LastLanguage", "en-US");
                    cookie.Expires = DateTime.Now.AddDays(30);
                    context.Response.Cookies.Add(cookie);

                    return false;
                }
            }
            catch (Exception ex)
            {
                // Errors from the license lookup, the session or the database all leave through
                // this single path.
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool RecordOffset(int utcOffset, int dstOffset, String dbname, DateTime clientDateTime)
        {
            try
            {
                // Both offsets are stored as the integers received, unconverted. Their cookies
                // last 7 days, not the 30 used for the language.
                context.Session["UTCOffset"] = utcOffset;
                context.Session["DSTOffset"] = dstOffset;
                HttpCookie utcCookie = HttpCookieFactory.GetCookie(context.Request, "_UTCOffset", utcOffset.ToString());
                utcCookie.Expires = DateTime.Now.AddDays(7);
                context.Response.Cookies.Add(utcCookie);
                HttpCookie dstCookie = HttpCookieFactory.GetCookie(context.Request, "_DSTOffset", dstOffset.ToString());
                dstCookie.Expires = DateTime.Now.AddDays(7);
                context.Response.Cookies.Add(dstCookie);

                DateTime serverTime = DateTime.Now;
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();

                // The offset is the server's current UTC time minus the client's reported time.
                // For example, if the server time is 12:00 UTC and the client sends 14:00, the
                // offset is -2 hours.
                TimeSpan offset = serverTime.ToUniversalTime().Subtract(clientDateTime);
                sessionObject.WebAccess_Browser_TimeOffset = offset;

                // Only a null dbname skips the notification. An empty string is still passed on,
                // unlike in SetLanguage, where IsNullOrEmpty is checked.
                if (dbname != null)
                {
                    ConnectionManager.GetConnectionManager(context.Session).NotifyTimeZoneChange(utcOffset, dstOffset, dbname, context.Session);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
    }
}
