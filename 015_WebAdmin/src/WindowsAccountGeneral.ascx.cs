/*
 * User control code-behind whose Page_Load is empty, adding no server-side logic of its own here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.DirectoryServices;


namespace WebAdmin
{
    public partial class WindowsAccountGeneral : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
