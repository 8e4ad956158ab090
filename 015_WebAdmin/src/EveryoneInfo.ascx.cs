/*
 * Code-behind for the Everyone account panel, composed of six tab controls: authentication,
 * rights, tags, auditing, watermarks and attributes. Its load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class EveryoneInfo : System.Web.UI.UserControl
    {
        protected WindowsAccountsAuthentication Authentication;
        protected AccountsRights Rights;
        protected AccountsTags Tags;
        protected AccountsAuditing Auditing;
        protected AccountsWatermarks Watermarks;
        protected AccountsAttributes AttributeTab;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
