/*
 * Code-behind for a dialog user control that exposes a help toolbar and a grid as fields assigned
 * by matching ID; Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin.Controls.RepositoryHome
{
    public class RepositoryGeneral_CatalogDlg : System.Web.UI.UserControl
    {
        protected HelpToolbar HelpBtn;
        protected GridControl_jq GridControl2;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
