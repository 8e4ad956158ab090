/*
 * Code-behind for the volume-detach control, which exposes an export-encryption control and a
 * VolumeDeleteReason control; its load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class VolumeDetach : System.Web.UI.UserControl
    {
        protected VolumeExportEncrypt VolumeExportEncrypt;
        protected WebAdmin.Controls.Volumes.VolumeDeleteReason VolumeDeleteReason;
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
