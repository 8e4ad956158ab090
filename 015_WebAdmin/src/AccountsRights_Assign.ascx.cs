/*
 * Code-behind for the assign child held by AccountsRights. Page_Load is empty, and its two grid
 * fields hold child controls assigned by matching ID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsRights_Assign : System.Web.UI.UserControl
    {
        protected GridControl_jq AssignGridControl_RT;
        protected GridControl_jq EffectiveGridControl_RT;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
