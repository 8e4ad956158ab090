/*
 * Admin page that holds a RepositorySession user control field named SessionControl; its Page_Load
 * handler is empty.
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
    public class Sessions : AdminPage
    {
        protected RepositorySession SessionControl;

        protected void Page_Load(object sender, EventArgs e)
        {
      
        }
    }
}
