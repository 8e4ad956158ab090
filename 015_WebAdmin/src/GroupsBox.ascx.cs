/*
 * Code-behind for a user control whose load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebAdmin.QuickRetrieval;


namespace WebAdmin
{
    public partial class GroupsBox : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
