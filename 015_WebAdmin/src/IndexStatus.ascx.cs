using System;

namespace WebAdmin
{
    /// <summary>
    /// Summary description for IndexStatus
    /// </summary>
    public partial class IndexStatus : System.Web.UI.UserControl
    {
        /// <summary>
        /// Nothing is done on load; the markup holds the content.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
