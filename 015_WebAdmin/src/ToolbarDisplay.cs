/*
 * User control code-behind with only an empty Page_Load handler; its using directives sit inside
 * the namespace.
 */
namespace WebAdmin
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    public class ToolbarDisplay : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

    }
}
