/*
 * Code-behind for a user control whose only server-side member is a help toolbar field; Page_Load
 * is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsWatermarks : System.Web.UI.UserControl
    {
        protected HelpToolbar HelpBtn;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
