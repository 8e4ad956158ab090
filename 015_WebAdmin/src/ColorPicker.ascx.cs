using System;

namespace WebAdmin
{
    /// <summary>
    /// Summary description for ColorPicker.
    /// </summary>
    public partial class ColorPicker : System.Web.UI.UserControl
    {
        /// <summary>
        /// Nothing is done on load for this control.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
