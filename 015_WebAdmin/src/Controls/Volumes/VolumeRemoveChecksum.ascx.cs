/*
 * User control code-behind with only an empty Page_Load, so it adds no server-side logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace WebAdmin.Controls.Volumes
{
    /// <summary>
    /// Summary description for VolumeRemoveChecksum
    /// </summary>
    public partial class VolumeRemoveChecksum : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
