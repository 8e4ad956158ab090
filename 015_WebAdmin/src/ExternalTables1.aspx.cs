/*
 * AdminPage code-behind hosting an ExternalTables user control, reachable through the ExtTableCtrl
 * field; Page_Load adds no behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class ExternalTables1 : AdminPage
    {
        protected ExternalTables ExtTableCtrl;

        protected void Page_Load(object sender, EventArgs e)
        {
            
            
        }
    }
}
