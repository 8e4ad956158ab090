/*
 * Code-behind for the effective child held by AccountsRights. It holds two grid fields assigned by
 * matching ID, and Page_Load adds no behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsRights_Effective : System.Web.UI.UserControl
    {
        protected GridControl_jq AssignGridControl_EF;
        protected GridControl_jq EffectiveGridControl_EF;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
