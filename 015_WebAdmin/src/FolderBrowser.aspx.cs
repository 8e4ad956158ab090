/*
 * On each load, the page only calls SetLanguage; its code-behind does no other setup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebAdmin
{
    public class FolderBrowser : AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }
    }
}
