/*
 * Code-behind for a user control that adds no server-side behavior; Page_Load is empty and the
 * class declares no fields.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Resources = WebAdminResources.Properties.Resources;


namespace WebAdmin.Controls.RepositoryHome
{
    public class RepositoryGeneral_Volume_View : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
