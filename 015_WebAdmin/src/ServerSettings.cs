/*
 * User control code-behind holding a single grid control field, SysManagerGrid, and a Page_Load
 * handler that does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WebAdmin
{
    public class ServerSettings : System.Web.UI.UserControl
    {
        protected WebAdmin.GridControl_jq SysManagerGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
    }
}
