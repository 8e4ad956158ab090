/*
 * Code-behind for a user control that composes assign and effective children. The public
 * HideEffectTab string is read as a flag through hideeffecttab.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebAdminShared.DataObjects;
using WebAdminShared;
using WebAdmin.QuickRetrieval;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class AccountsRights : System.Web.UI.UserControl
    {
        protected AccountsRights_Assign Assign_RT;
        protected AccountsRights_Effective Effective_RT;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public string HideEffectTab { get; set; }
        protected bool hideeffecttab
        {
            get
            {

                // True only for a non-empty value that bool.Parse accepts as true, such as "True"
                // or "true". Null or "" gives false, and a value such as "yes" throws
                // FormatException.
                return !String.IsNullOrEmpty(HideEffectTab) && bool.Parse(HideEffectTab);
            }
        }
    }
}
