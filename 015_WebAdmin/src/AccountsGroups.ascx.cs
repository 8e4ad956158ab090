/*
 * Code-behind for a user control with an empty Page_Load that exposes its help toolbar and its
 * GroupsBox child as fields assigned by ID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;


namespace WebAdmin
{
    public class AccountsGroups : System.Web.UI.UserControl
    {
        protected HelpToolbar Help_ObnevioGroupsGeneral;
        protected GroupsBox GroupsBox;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
