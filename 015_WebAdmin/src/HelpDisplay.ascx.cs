using System;
using WebAdmin.SourceCode;

namespace WebAdmin
{
    /// <summary>
    /// Summary description for HelpDisplay
    /// </summary>
    public partial class HelpDisplay : System.Web.UI.UserControl
    {
        /// <summary>
        /// Nothing is done on load for this control.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
