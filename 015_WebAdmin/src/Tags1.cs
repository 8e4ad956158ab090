/*
 * Admin page holding one Tags control field, TagTab; its Page_Load handler performs no work.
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
    public class Tags1 : AdminPage
    {
        protected Tags TagTab;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
