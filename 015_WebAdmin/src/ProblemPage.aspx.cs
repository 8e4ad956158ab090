/*
 * Shows a message and a suggested solution for the browser problem named by the M request value,
 * in the language saved in the session's profile. The page derives directly from Page, so it sets
 * the thread cultures itself before filling MainMessage and Solution1.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebAdmin.QuickRetrieval;
using System.Globalization;
using System.Threading;

namespace WebAdmin
{
    public class ProblemPage : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlGenericControl MainMessage;
        protected HtmlGenericControl Solution1;
        protected HtmlGenericControl RAVersion;
        protected HtmlGenericControl WAVersion;

        protected void Page_Load(object sender, EventArgs e)
        {
            string language = new SessionCache(this.Context.Session).GetProfileHelper().Language;
            // A null or empty language leaves the thread cultures as they were.
            if (!string.IsNullOrEmpty(language))
            {
                // CurrentCulture gets a specific culture, so "fr" becomes "fr-FR", while the UI
                // culture keeps the name exactly as stored.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(language);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
            }

            // Put user code to initialize the page here
            switch (Page.Request["M"])
            {
                // Any other M value, or none, leaves both controls untouched by this code.
                case "AllowCookie":
                    MainMessage.InnerText = WebAdminResources.Properties.Resources.STR_COOKIES_NOTENABLED;
                    Solution1.InnerText = WebAdminResources.Properties.Resources.STR_COOKIES_SOLUTION;
                    break;
                case "NoScript":
                    MainMessage.InnerText = WebAdminResources.Properties.Resources.STR_NOSCRIPT;
                    Solution1.InnerText = WebAdminResources.Properties.Resources.STR_NOSCRIPT_SOLUTION;
                    break;
            }

        }
    }
}
