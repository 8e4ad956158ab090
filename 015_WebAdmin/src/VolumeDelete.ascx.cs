/*
 * Code-behind for the volume-deletion control, which only exposes a VolumeDeleteReason control;
 * its load handler is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class VolumeDelete : System.Web.UI.UserControl
    {
        protected WebAdmin.Controls.Volumes.VolumeDeleteReason VolumeDeleteReason;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
