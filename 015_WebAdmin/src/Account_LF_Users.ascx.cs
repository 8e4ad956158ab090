/*
 * Code-behind for a user control with an empty Page_Load. Its toolbar, search and grid fields are
 * assigned by ID, and Type passes the request's "type" value through.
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
    public class Account_LF_Users : System.Web.UI.UserControl
    {
        protected SearchBox ToolBar_Search;
        protected TrusteeToolBar ToolBar;
        protected GridControl_jq GridControl2;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected string Type
        {
            get
            {
                // HttpRequest's indexer searches the query string, form, cookies and server
                // variables in turn, and yields null when "type" appears in none of them.
                return Request["type"];
            }
        }
    }
}
