/*
 * Navigation user control whose Page_Load is public and empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebAdmin.QuickRetrieval;

namespace WebAdmin
{
    public partial class Navigator : System.Web.UI.UserControl
    {
        public void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
