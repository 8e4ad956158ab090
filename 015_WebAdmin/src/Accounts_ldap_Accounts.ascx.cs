/*
 * Code-behind for the accounts child held by Accounts_ldap. Its toolbar, search box and grid
 * fields are assigned by ID, and Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;


namespace WebAdmin
{
    public class Accounts_ldap_Accounts : System.Web.UI.UserControl
    {
        protected TrusteeToolBar ToolBar;
        protected SearchBox search;
        protected GridControl_jq GridControl5;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
