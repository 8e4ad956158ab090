/*
 * Admin page code-behind whose Page_Load is empty, adding no server-side logic here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace WebAdmin
{
    public partial class Volumes : WebAdmin.AdminPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
