/*
 * Code-behind for a user control that composes an AccountsAuditEvents child and an AccountsReasons
 * child as fields assigned by ID; Page_Load adds no behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebAdmin.QuickRetrieval;
using Resources = WebAdminResources.Properties.Resources;

using RepAccessInterface;

namespace WebAdmin
{
    public class AccountsAuditing : System.Web.UI.UserControl
    {
        protected AccountsAuditEvents AuditEvents;
        protected AccountsReasons AccountsReasonsTabs;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
