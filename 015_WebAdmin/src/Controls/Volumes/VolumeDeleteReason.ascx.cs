/*
 * User control code-behind whose only member is an empty Page_Load, so it adds no server-side
 * logic.
 */
using System;
using WebAdmin.SourceCode;

namespace WebAdmin.Controls.Volumes
{
    /// <summary>
    /// Summary description for VolumeDeleteReason
    /// </summary>
    public partial class VolumeDeleteReason : System.Web.UI.UserControl
    {
        #region Protected Methods
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion Protected Methods
    }
}
