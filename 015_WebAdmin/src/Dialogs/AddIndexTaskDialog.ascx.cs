/*
 * Code-behind for a dialog user control with an empty Page_Load and no fields.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebAdmin.Dialogs
{
    public class AddIndexTaskDialog : System.Web.UI.UserControl
    {
        


        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
