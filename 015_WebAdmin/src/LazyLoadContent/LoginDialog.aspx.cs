/*
 * Dialog page that holds a LoginDlg control field and calls SetLanguage on each load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebAdmin.LazyLoadContent
{
    public class LoginDialog : AdminPageBase
    {
        protected WebAdmin.Dialogs.LoginDialog LoginDlg;
        protected void Page_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }
    }
}
