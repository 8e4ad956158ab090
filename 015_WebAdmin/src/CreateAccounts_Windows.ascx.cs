/*
 * Code-behind for the Windows account-creation control; it only exposes an AccountSelectGroups
 * control, to which group selection is left.
 */
using System;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class CreateAccounts_Windows : System.Web.UI.UserControl
    {
        protected WebAdmin.Controls.Trustees.AccountSelectGroups AccountSelectGroups;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
