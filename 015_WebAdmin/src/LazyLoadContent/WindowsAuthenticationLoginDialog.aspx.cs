using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebAdmin.LazyLoadContent
{
    /// <summary>
    /// Dialog page that holds a WindowsAuthDialog control field and calls SetLanguage on each load.
    /// </summary>
    public class WindowsAuthenticationLoginDialog : AdminPageBase
    {
        protected WebAdmin.Dialogs.WindowsAuthenticationLoginDialog WindowsAuthDialog;
        protected void Page_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }
    }
}
