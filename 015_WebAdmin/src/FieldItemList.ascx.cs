/*
 * Code-behind for a user control that adds no server-side behavior.
 */
using System;

namespace WebAdmin
{
    public class FieldItemList : System.Web.UI.UserControl
    {

        protected void Page_Load(object sender, EventArgs e)
        {
        }
 
    
    }
}
