namespace WebAdmin.qfa
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using Obnevio.RepositoryAccess;
    using RepAccessInterface;
    using WebAdmin.Util;
    using WebAdminResources;
    using WebAdmin.QuickRetrieval;
    using System.ServiceModel;

    /// <summary>
    /// The page for Quick Fields Agent schedule page
    /// </summary>
    public partial class Schedule : QuickFieldsAgentPage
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
