/*
 * Declares search box, help toolbar and grid control fields that match controls in its markup; the
 * Page_Load handler runs no code.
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
    public class ServerSession : System.Web.UI.UserControl
    {
        protected SearchBox SessionSearch;
        protected HelpToolbar Help_btn;
        protected WebAdmin.GridControl_jq ServerSessionGrid;

        protected void Page_Load(object sender, EventArgs e)
        {        
        }
    }
}
