/*
 * Code-behind for a dialog user control that exposes one grid field assigned by ID; Page_Load adds
 * no server-side behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebAdminShared.DataObjects;
using WebAdmin.QuickRetrieval;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin.Dialogs
{
    public class TemplateDeleteDialog : System.Web.UI.UserControl
    {
        protected GridControl_jq AssociatedFieldGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
