/*
 * Code-behind for the server profiles child held by Accounts_ldap. Its help toolbar, search box
 * and grid fields hold child controls that ASP.NET assigns by matching ID, and Page_Load does
 * nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class Accounts_ldap_ServerProfiles : System.Web.UI.UserControl
    {
        protected HelpToolbar HelpToolbar1;
        protected SearchBox Search_ServerProfile;
        protected GridControl_jq GridControl3;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
