/*
 * Column-customizing page whose load handler does nothing except call SetLanguage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebAdmin.LazyLoadContent
{
    public class CustomizeColumns : AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }
    }
}
