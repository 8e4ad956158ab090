/*
 * Code-behind for the assign child held by AccountsReasons; it adds no server-side behavior and
 * keeps no state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsReasons_assign : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
