/*
 * Code-behind for a user control that adds no server-side behavior; Page_Load is empty and the
 * class keeps no state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class Account_LF_PasswordPolicy : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
