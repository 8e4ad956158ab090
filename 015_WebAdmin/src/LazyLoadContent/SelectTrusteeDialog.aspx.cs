/*
 * Dialog page that holds a SelectTrusteeDlg control field and only calls SetLanguage when it
 * loads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebAdmin.LazyLoadContent
{
    public class SelectTrusteeDialog : AdminPageBase
    {
        protected WebAdmin.Dialogs.SelectTrustee SelectTrusteeDlg;
        protected void Page_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }
    }
}
