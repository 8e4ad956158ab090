using System.Linq;
using System.Web;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;

namespace WebAdmin
{
    /// <summary>
    /// What every handler call reads from the user's profile: the registered servers and the date
    /// and time settings.
    /// </summary>
    public class WebAdminCommon
    {
        private HttpContext m_context;

        public WebAdminCommon(HttpContext context)
        {
            m_context = context;
        }

        /// <summary>
        /// Names of the registered servers, URL-encoded like the names of the repository list
        /// cookie.
        /// </summary>
        public string[] GetServers()
        {
            ProfileHelper profile = new SessionCache(m_context.Session).GetProfileHelper();
            return profile.ServerList.Select(server => HttpUtility.UrlEncode(server.ServerName)).ToArray();
        }

        /// <summary>
        /// The user's language, time zone and calendar, with the date and time formats the request
        /// carries in "d" and "t" joined into one pattern.
        /// </summary>
        public static LocalizationDateTimeSetting GetLocalizationDateTimeSetting(HttpContext context)
        {
            ProfileHelper profile = new SessionCache(context.Session).GetProfileHelper();
            // Older profiles store "<display name>:<id>"; the id follows the first colon, as in
            // ConnectionCache.Login.
            string timeZone = profile.TimeZone ?? "";
            int colon = timeZone.IndexOf(':');
            return new LocalizationDateTimeSetting
            {
                Language = profile.Language,
                TimeZone = colon >= 0 ? timeZone.Substring(colon + 1) : timeZone,
                Pattern = (context.Request["d"] + " " + context.Request["t"]).Trim(),
                UseHijri = profile.UseHijri == "1"
            };
        }
    }
}
