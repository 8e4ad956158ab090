/*
 * User control that reads the server and repository from the request values and derives a
 * long-time format string from that repository session's locale. TimeFormat does the lookup lazily
 * and caches the result in m_timeFormat.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RepAccessInterface;

namespace WebAdmin
{
    public class TimePicker : System.Web.UI.UserControl
    {
        private String m_timeFormat = null;

        public string LFServer
        {
            get { return Request["server"]; }
        }

        public string LFRepo
        {
            get { return Request["repository"]; }
        }

        public string TimeFormat
        {
            get
            {
                // The connection is used only until a non-empty pattern is cached; after that,
                // reads return the cached string.
                if (String.IsNullOrEmpty(m_timeFormat))
                {
                    try
                    {
                        RepositoryConnection c = WebAdmin.ConnectionCache.GetCurrent(Session).GetConnection(this.LFServer, this.LFRepo, Session);
                        m_timeFormat = c.Session.GetSessionLocale().LongTimePattern;
                    }
                    catch (Exception)
                    {
                    }
                }
                return m_timeFormat;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {       
        }
    }
}
