/*
 * User control code-behind that declares fields for a search box, a help toolbar and a grid
 * control; its Page_Load handler has no body.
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
    public class RepositorySession : System.Web.UI.UserControl
    {
        protected SearchBox SessionSearch;
        protected HelpToolbar Help_btn;
        protected WebAdmin.GridControl_jq RepositorySessionGrid;

        protected void Page_Load(object sender, EventArgs e)
        {        
        }
    }
}
