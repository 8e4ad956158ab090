namespace WebAdmin.dcc
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using RepAccessInterface;
    using Obnevio.RepositoryAccess;
    using WebAdmin.Util;
    using WebAdminResources;
    using System.Security;
    using WebAdmin.QuickRetrieval;

    /// <summary>
    /// Distribute Process jobs page
    /// </summary>
    public partial class Jobs : DistributeProcessPage
    {
        #region Page Life Cycle
        #region EventHandlers
        /// <summary>
        /// Page load event handler. Loads needed values or redirects to other pages
        /// </summary>
        /// <param name="sender">
        /// Event source
        /// </param>
        /// <param name="e">
        /// Empty EventArgs.
        /// </param>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion
        #endregion
    }
}
