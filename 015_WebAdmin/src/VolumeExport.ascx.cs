/*
 * User control code-behind whose Page_Load is empty, adding no server-side logic here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.RepositoryAccess;

namespace WebAdmin
{
    public partial class VolumeExport : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
