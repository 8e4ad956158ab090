/*
 * Code-behind for the effective child held by AccountsReasons; Page_Load is empty and the class
 * keeps no state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsReasons_effective : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
