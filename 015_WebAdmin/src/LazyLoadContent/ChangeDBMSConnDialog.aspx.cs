/*
 * Dialog page whose load handler does nothing but call SetLanguage before the page renders.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WebAdmin.LazyLoadContent
{
    public class ChangeDBMSConnDialog : AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }
    }
}
