/*
 * Code-behind for a user control holding a RepositoryGeneral_Volume_On_DiskDlg child as a field
 * assigned by ID; Page_Load adds no behavior.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;


namespace WebAdmin.Controls.RepositoryHome
{
    public class RepositoryGeneral_Volume_Disk : System.Web.UI.UserControl
    {
        protected RepositoryGeneral_Volume_On_DiskDlg DiskDlg;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
