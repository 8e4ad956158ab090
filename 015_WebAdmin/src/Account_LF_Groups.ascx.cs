/*
 * Code-behind for a user control with an empty Page_Load. Its SearchBox, TrusteeToolBar and
 * GridControl_jq fields hold child controls that ASP.NET assigns by matching ID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class Account_LF_Groups : System.Web.UI.UserControl
    {
        protected SearchBox ToolBar_Search;
        protected TrusteeToolBar ToolBar;
        protected GridControl_jq GridControl2;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
