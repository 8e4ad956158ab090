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
    /// The page for Account's Obnevio option configuration
    /// </summary>
    public partial class AccountLF : AdminPage
    {
        /// <summary>
        /// page load event handler
        /// </summary>
        /// <param name="sender">
        /// sender
        /// </param>
        /// <param name="e">
        /// EventArgs
        /// </param>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
