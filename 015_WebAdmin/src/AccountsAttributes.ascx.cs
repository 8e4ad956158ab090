/*
 * Code-behind for a user control with an empty Page_Load. It exposes its help toolbar, grid and
 * AccountsAttributesDlg child as fields assigned by matching ID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsAttributes : System.Web.UI.UserControl
    {
        protected HelpToolbar Help_btn;
        protected GridControl_jq GridControl2;
        protected AccountsAttributesDlg Dialog;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
