using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common
{
    /// <summary>What the pages need to know about the browser and the site.</summary>
    public static class WebServerUtil
    {
        /// <summary>The installed languages the licence allows: code to native name, plus the selected code.</summary>
        public static Dictionary<string, object> GetLanguageList(HttpRequest request)
        {
            Dictionary<string, object> languages = new Dictionary<string, object>();
            License license = null;
            try
            {
                license = License.GetLicense();
            }
            catch (LicenseException)
            {
                // without a valid licence no language is licensed
            }
            foreach (string code in Configuration.GetConfiguration().InstalledLanguages.Where(l => license != null && license.HasLanguage(l)))
            {
                languages[code] = CultureName(code);
            }
            HttpCookie cookie = request.Cookies["Language"];
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["languages"] = languages;
            result["selected"] = cookie != null && languages.ContainsKey(cookie.Value) ? cookie.Value : CultureInfo.CurrentUICulture.Name;
            return result;
        }

        static string CultureName(string code)
        {
            try
            {
                return CultureInfo.GetCultureInfo(code).NativeName;
            }
            catch (CultureNotFoundException)
            {
                return code;
            }
        }

        /// <summary>Fills a language drop-down with the languages of <see cref="GetLanguageList"/>.</summary>
        public static void PopulateLanguageDropDown(HttpRequest request, HtmlSelect dropDown)
        {
            Dictionary<string, object> list = GetLanguageList(request);
            dropDown.Items.Clear();
            foreach (KeyValuePair<string, object> language in (Dictionary<string, object>)list["languages"])
            {
                dropDown.Items.Add(new System.Web.UI.WebControls.ListItem((string)language.Value, language.Key));
            }
            System.Web.UI.WebControls.ListItem selected = dropDown.Items.FindByValue((string)list["selected"]);
            if (selected != null)
            {
                dropDown.SelectedIndex = dropDown.Items.IndexOf(selected);
            }
        }

        /// <summary>Phones and tablets get the Light pages.</summary>
        public static bool IsMobileBrowser(HttpRequest request, Page page)
        {
            return request.Browser.IsMobileDevice || Regex.IsMatch(request.UserAgent ?? "", "iPhone|iPad|iPod|Android|Mobile", RegexOptions.IgnoreCase);
        }

        /// <summary>Internet Explorer before version 9 is not recommended; every other browser is.</summary>
        public static bool IsBrowserRecommended(HttpRequest request, HttpResponse response, Page page)
        {
            float version = new BrowserInformation(request).IEVersion;
            return version < 0 || version >= 9;
        }

        /// <summary>Sends mobile browsers to the Light pages (keeping the repository).</summary>
        public static void RedirectToLight(HttpRequest request, HttpResponse response, Page page)
        {
            if (IsMobileBrowser(request, page) && string.IsNullOrEmpty(request.QueryString["full"]))
            {
                response.Redirect("Light/Login.aspx" + (string.IsNullOrEmpty(request.QueryString["db"]) ? "" : "?db=" + HttpUtility.UrlEncode(request.QueryString["db"])), false);
            }
        }

        /// <summary>Whether the mobile site is installed beside Web Access (~/bin/WebAccessMobile.dll).</summary>
        public static bool isLFMobileInstalled()
        {
            return HostingEnvironment.IsHosted && File.Exists(HostingEnvironment.MapPath("~/bin/WebAccessMobile.dll"));
        }
    }

    /// <summary>The meta and doctype tags a page writes for the browser, and its Internet Explorer version.</summary>
    public class BrowserInformation
    {
        public BrowserInformation(HttpRequest request)
        {
            Match match = Regex.Match(request.UserAgent ?? "", @"MSIE (\d+(\.\d+)?)|Trident/.*rv:(\d+(\.\d+)?)");
            IEVersion = !match.Success ? -1f : float.Parse(match.Groups[1].Success ? match.Groups[1].Value : match.Groups[3].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>The Internet Explorer version, -1 for other browsers.</summary>
        public float IEVersion { get; private set; }
        public string MetaTag { get { return "<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\" />"; } }
        public string DoctypeTag { get { return "<!DOCTYPE html>"; } }
    }

    /// <summary>The error a user control reports to its page.</summary>
    public class OnErrorEventArgs : EventArgs
    {
        public OnErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    /// <summary>The session a background operation belongs to.</summary>
    public class SessionCountObj
    {
        public SessionCountObj(System.Web.SessionState.HttpSessionState session)
        {
            Session = session;
        }

        public System.Web.SessionState.HttpSessionState Session { get; private set; }
    }

    public static class UtilClass
    {
        /// <summary>The database on a second connection of the same repository session (for work on another thread).</summary>
        public static LFDatabase CloneDatabase(this LFDatabase database)
        {
            LFConnection connection = new LFConnectionClass();
            connection.Clone(database.CurrentConnection);
            return connection.Database;
        }
    }

    /// <summary>Marks a page that needs a logged-in repository, and where to send the browser otherwise.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConnectedStateAttribute : Attribute
    {
        public string redirecturl { get; set; }
        public string querystring { get; set; }
        public bool appendReturnUrl { get; set; }
        public bool storedatabase { get; set; }
        public bool profile { get; set; }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>A logged-in repository as the browser is told about it.</summary>
    public class LoginInfo
    {
        public string ServerName;
        public string DatabaseName;
        public string UserName;
        public int SessionID;
        /// <summary>1 private, 2 shared, 0 unknown.</summary>
        public int ConnectionMode;
        public string RequestVerificationToken;
    }

    /// <summary>What the browser is told about the repositories it is logged in to.</summary>
    public static class ConnectionData
    {
        /// <summary>The login of each repository by name (null for one not logged in).</summary>
        public static Dictionary<string, LoginInfo> GetLoginInfo(IEnumerable<Repository> repositories)
        {
            Dictionary<string, LoginInfo> result = new Dictionary<string, LoginInfo>();
            foreach (Repository repository in repositories)
            {
                result[repository.Name] = !ConnectionManager.IsLoggedIn(repository) ? null : new LoginInfo
                {
                    ServerName = repository.Server.Name,
                    DatabaseName = repository.Name,
                    UserName = repository.Conn.UserName,
                    SessionID = repository.Conn.ID,
                    ConnectionMode = repository.Conn.Shared ? 2 : 1
                };
            }
            return result;
        }

        /// <summary>
        /// The logins as JSON (null for a repository not logged in). Without
        /// <paramref name="exposeServerSideDetails"/>, the server name and the session number are left out.
        /// </summary>
        public static string GetLoginInfoJSON(IEnumerable<Repository> repositories, bool exposeServerSideDetails = false)
        {
            Dictionary<string, LoginInfo> info = GetLoginInfo(repositories);
            if (!exposeServerSideDetails)
            {
                foreach (LoginInfo login in info.Values.Where(l => l != null))
                {
                    login.ServerName = null;
                    login.SessionID = 0;
                }
            }
            return new JavaScriptSerializer().Serialize(info);
        }

        /// <summary>The volumes of the repository and the user's rights on them, as JSON keyed by volume ID.</summary>
        public static string GetVolumeRightsJSON(LFDatabase database)
        {
            int[] ids = database.GetAllVolumes().Cast<LFVolume>().Select(v => v.ID).ToArray();
            Security.VolumeSecurityObject[] volumes = Security.SecurityUtil.CalculateVolumeSecurity(ids, database.Name);
            return new JavaScriptSerializer().Serialize(ids.Select((id, i) => new { id, i }).ToDictionary(x => x.id.ToString(), x => volumes[x.i]));
        }
    }

    /// <summary>Dates and times shown in the user's culture.</summary>
    public static class DateTimeUtil
    {
        /// <summary>The browser's UTC offset (minutes) applied to a server-local time, when the session knows it.</summary>
        static DateTime ToBrowserTime(DateTime value, System.Web.SessionState.HttpSessionState session)
        {
            if (session == null || !(session["UTCOffset"] is int))
            {
                return value;
            }
            return value.ToUniversalTime().AddMinutes(-(int)session["UTCOffset"]);
        }

        public static string GetString(DateTime value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        public static string GetString(DateTime value, string format)
        {
            return value.ToString(format, CultureInfo.CurrentCulture);
        }

        public static string GetShortDateString(DateTime value)
        {
            return value.ToString("d", CultureInfo.CurrentCulture);
        }

        public static string GetShortDateTimeString(DateTime value)
        {
            return value.ToString("g", CultureInfo.CurrentCulture);
        }

        public static string GetLongTimeString(DateTime value)
        {
            return value.ToString("T", CultureInfo.CurrentCulture);
        }

        public static string GetLongDateTimeString(DateTime value)
        {
            return value.ToString("F", CultureInfo.CurrentCulture);
        }

        public static string GetShortDateLongTimeString(DateTime value)
        {
            return value.ToString("G", CultureInfo.CurrentCulture);
        }

        public static string GetShortDateLongTimeString(DateTime value, System.Web.SessionState.HttpSessionState session)
        {
            return GetShortDateLongTimeString(ToBrowserTime(value, session));
        }

        /// <summary>A business process date: the short date and time in the browser's time zone.</summary>
        public static string GetShortBPDateTimeString(DateTime value, System.Web.SessionState.HttpSessionState session)
        {
            return GetShortDateTimeString(ToBrowserTime(value, session));
        }

        /// <summary>A duration as "2d 3h 5m" (days and hours only when there are some).</summary>
        public static string GetShortDurationString(TimeSpan duration)
        {
            List<string> parts = new List<string>();
            if (duration.Days > 0) parts.Add(duration.Days + "d");
            if (duration.Hours > 0) parts.Add(duration.Hours + "h");
            parts.Add(duration.Minutes + "m");
            return string.Join(" ", parts);
        }

        /// <summary>Applies the user's calendar setting ("Hijri" or "Gregorian") to the connection's locale; true when it changed.</summary>
        public static bool UpdateCalendarType(LFConnection connection)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            UserSettings.UserSettings settings = session.ConnectionManager.GetUserSettings(connection.Database);
            string calendar = settings["[SETTINGS]Calendar"] == "Hijri" ? "islamic" : "gregorian";
            if (connection.Locale.CalendarType == calendar)
            {
                return false;
            }
            connection.Locale.CalendarType = calendar;
            connection.Locale.Update();
            return true;
        }
    }
}
