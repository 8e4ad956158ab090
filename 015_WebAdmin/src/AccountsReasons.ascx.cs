/*
 * Code-behind for a user control that composes an AccountsReasons_assign child and an
 * AccountsReasons_effective child as fields; Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsReasons : System.Web.UI.UserControl
    {
        protected AccountsReasons_assign Assign;
        protected AccountsReasons_effective Effective;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
