/*
 * Code-behind for the dialog held by RepositoryGeneral_Volume_Disk; Page_Load is empty and the
 * class keeps no state.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;


namespace WebAdmin.Controls.RepositoryHome
{
    public class RepositoryGeneral_Volume_On_DiskDlg : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
