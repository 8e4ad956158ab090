/*
 * Code-behind for a user control with an empty Page_Load and no server-side state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebAdmin.Controls.Trustees
{
    public class NamedUserList : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
