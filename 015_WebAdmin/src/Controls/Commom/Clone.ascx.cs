using System;

namespace WebAdmin.Controls.Commom
{
    /// <summary>
    /// Summary description for Clone
    /// </summary>
    public partial class Clone : System.Web.UI.UserControl
    {
        /// <summary>
        /// Nothing is done on load for this control.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
