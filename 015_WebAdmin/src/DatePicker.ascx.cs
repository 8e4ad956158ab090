/*
 * Supplies date and time patterns and a calendar flag for a date picker, taken from the repository
 * session that the request's server and repository values name. DateFormat and TimeFormat each
 * fetch their pattern from the session locale of the cached repository connection on first read.
 * They keep it in a field for the life of this control instance. UseHijri consults the user's
 * profile on every access.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.RepositoryAccess;
using Resources = WebAdminResources.Properties.Resources;


using WebAdmin.QuickRetrieval;
using RepAccessInterface;


namespace WebAdmin
{
    public class DatePicker : System.Web.UI.UserControl
    {
        /// <summary>
        /// Both patterns stay null until a lookup succeeds, so a failed lookup is retried on the
        /// next read, while a successful one is never repeated.
        /// </summary>
        string m_dateFormat;
        string m_timeFormat;
        public string LFServer
        {
            // Raw request value, null when the key is absent; it is passed as-is to the connection
            // cache.
            get { return Request["server"]; }
        }
        public string LFRepo
        {
            get { return Request["repository"]; }
        }

        public string DateFormat
        {
            get
            {
                if (String.IsNullOrEmpty(m_dateFormat))
                {
                    // Connection or locale errors are swallowed; the property then returns null
                    // and no pattern is cached.
                    try
                    {
                        RepositoryConnection rc = ConnectionCache.GetCurrent(Session).GetConnection(LFServer, LFRepo, Session);
                        // Uses the short date pattern of the repository session's locale, not the
                        // web server's culture.
                        m_dateFormat = rc.Session.GetSessionLocale().ShortDatePattern;
                    }
                    catch (Exception ex)
                    {
                    }
                }
                return m_dateFormat;
            }
        }

        public string TimeFormat
        {
            get
            {
                if (String.IsNullOrEmpty(m_timeFormat))
                {
                    try
                    {
                        RepositoryConnection rc = ConnectionCache.GetCurrent(Session).GetConnection(LFServer, LFRepo, Session);
                        // Uses the long time pattern of the session locale, unlike DateFormat,
                        // which takes the short date pattern.
                        m_timeFormat = rc.Session.GetSessionLocale().LongTimePattern;
                    }
                    catch (Exception ex)
                    {
                    }
                }
                return m_timeFormat;
            }
        }
        public bool UseHijri
        {
            // True only when the profile value is exactly "1"; any other value, including null,
            // gives false.
            get { return new QuickRetrieval.SessionCache(Context.Session).GetProfileHelper().UseHijri == "1"; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
