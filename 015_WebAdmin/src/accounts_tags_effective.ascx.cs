/*
 * Code-behind for the effective child held by AccountsTags. It exposes one grid field assigned by
 * ID, and Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsTags_Effective : System.Web.UI.UserControl
    {
        protected GridControl_jq EffectiveGridControl_TG;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
