namespace WebAdmin.qfa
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
    using System.ServiceModel;
    using WebAdmin.QuickRetrieval;

    /// <summary>
    /// Quick Fields Agent home page
    /// </summary>
    public partial class QuickFieldsAgentHome : QuickFieldsAgentPage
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
