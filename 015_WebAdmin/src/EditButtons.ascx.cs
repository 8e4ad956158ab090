/*
 * Code-behind for the edit buttons control; its load handler is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class EditButtons : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
