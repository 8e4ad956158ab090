/*
 * Code-behind for an account-creation control that only exposes an AccountSelectGroups control,
 * like the Windows variant.
 */
using System;
using System.Web;
using WebAdminShared.DataObjects;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace WebAdmin
{
    public class CreateAccounts_obnevio : System.Web.UI.UserControl
    {
        protected WebAdmin.Controls.Trustees.AccountSelectGroups AccountSelectGroups;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
