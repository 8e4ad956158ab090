/*
 * Code-behind for a repository home user control that adds no server-side behavior; Page_Load is
 * empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin.Controls.RepositoryHome
{
    public class RepositoryGeneral_Catalog : System.Web.UI.UserControl
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
