/*
 * Code-behind for a user control with an empty Page_Load. Its toolbar, search box and grid fields
 * hold child controls that ASP.NET assigns by matching ID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class Account_Windows : System.Web.UI.UserControl
    {
        protected TrusteeToolBar ToolBar;
        protected SearchBox search;
        protected GridControl_jq GridControl1;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
