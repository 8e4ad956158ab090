/*
 * Code-behind for a user control held by AccountsAuditing whose only server-side member is one
 * audit grid field; Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsAuditEvents : System.Web.UI.UserControl
    {
        protected GridControl_jq AuditGridControl_AU;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
