namespace WebAdmin
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Volume Compress
    /// </summary>
    public partial class VolumeCompress : UserControl
    {
        #region EventHandlers

        /// <summary>
        /// Page load, currently no action
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">no arg</param>
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #endregion
    }
}
