/*
 * Code-behind for the group-creation control; it only exposes a GroupsBox control and does nothing
 * when the page loads.
 */
using System;
using System.Web;
using WebAdminShared.DataObjects;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class CreateAccounts_group : System.Web.UI.UserControl
    {
        protected GroupsBox GroupsBox;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
