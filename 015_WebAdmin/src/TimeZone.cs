/*
 * User control code-behind that declares no fields; its Page_Load handler does nothing.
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
    public class TimeZone : System.Web.UI.UserControl
    {      
        protected void Page_Load(object sender, EventArgs e)
        {          
          
        }
        
    }
}
