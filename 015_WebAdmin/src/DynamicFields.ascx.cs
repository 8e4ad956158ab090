/*
 * Code-behind for a user control whose only server-side member is one grid field assigned by ID;
 * Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class DynamicFields : System.Web.UI.UserControl
    {
        protected GridControl_jq DynamicFieldGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
