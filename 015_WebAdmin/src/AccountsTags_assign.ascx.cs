/*
 * Code-behind for the assign child held by AccountsTags. It exposes one grid field assigned by ID,
 * and Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsTags_Assign : System.Web.UI.UserControl
    {
        protected GridControl_jq AssignGridControl_TG;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
