/*
 * Code-behind for a user control that composes an Accounts_ldap_Accounts child and an
 * Accounts_ldap_ServerProfiles child as fields assigned by matching ID. Page_Load adds no
 * server-side behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;
using WebAdminShared;
using WebAdminShared.DataObjects;
using WebAdmin.QuickRetrieval;

namespace WebAdmin
{
    public class Accounts_ldap : System.Web.UI.UserControl
    {
        protected Accounts_ldap_Accounts Accounts;
        protected Accounts_ldap_ServerProfiles ServerProfiles;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
