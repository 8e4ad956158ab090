/*
 * User control code-behind whose only member is an empty Page_Load, so it adds no server-side
 * logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin.Controls.Volumes
{
    /// <summary>
    /// Summary description for Volume_Checksum
    /// </summary>
    public partial class VolumeChecksum : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
