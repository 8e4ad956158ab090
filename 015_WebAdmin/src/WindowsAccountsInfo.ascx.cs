/*
 * Admin page code-behind whose Page_Load is empty, adding no server-side logic of its own here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.DirectoryServices;
using System.Security.Principal;

namespace WebAdmin
{
    public partial class WindowsAccountsInfo : WebAdmin.AdminPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
