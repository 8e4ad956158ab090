/*
 * Code-behind for a user control that composes an AccountsTags_Assign child and an
 * AccountsTags_Effective child as fields assigned by ID; Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsTags : System.Web.UI.UserControl
    {
        protected AccountsTags_Assign Assign_TG;
        protected AccountsTags_Effective Effective_TG;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
