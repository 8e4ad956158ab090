/*
 * Base page for distributed-process pages: after requiring Windows authentication and running the
 * shared base load, it registers a startup script that points the client-side top.context at the
 * selected cluster and sets product type 2, where repository pages use 0 and Quick Fields Agent
 * pages use 1.
 */
namespace WebAdmin
{
    using System;
    using System.Text;
    using System.Web;
    using System.Web.Script.Serialization;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using RepAccessInterface;
    using Obnevio.RepositoryAccess;
    using WebAdmin.QuickRetrieval;

    /// <summary>
    /// Page for DistributeProcessPage
    /// </summary>
    public partial class DistributeProcessPage : AdminPageBase
    {
        #region Protected Methods

        /// <summary>
        /// Check windows authentication, but don't do anything
        /// </summary>
        /// <param name="e">no arg</param>
        protected override void OnLoad(EventArgs e)
        {
            WindowsAuthentication.NeedWindowsAuthentication();
            
            // The base load registers the script that creates top.context, so it must run before
            // SetContext and the setter calls have an object to act on.
            base.OnLoad(e);

            SetContext();
        }

        #endregion

        #region Private Methods

        private void SetContext()
        {
            JavaScriptSerializer javascriptSerializer = new JavaScriptSerializer();
            StringBuilder context = new StringBuilder();
            string server = HttpUtility.UrlDecode(this.Request["server"]);
            if (!string.IsNullOrEmpty(server))
            {
                // If the profile lookup throws, both setter calls are skipped but the product type
                // is still sent.
                try
                {
                    SessionCache sessionCache = new SessionCache(this.Context.Session);
                    RegisteredDistributeProcess distributeProcess = sessionCache.GetProfileHelper().GetDistributeProcess(server);
                    // A registered process replaces the raw name: for server "node01" registered
                    // as cluster "ClusterA" with Id "42", this emits set_Server("ClusterA") and
                    // set_ServerId("42"); an unregistered name is used for both.
                    context.AppendFormat("top.context.set_Server({0});", javascriptSerializer.Serialize(distributeProcess == null ? server : distributeProcess.ClusterName));
                    context.AppendFormat("top.context.set_ServerId({0});", javascriptSerializer.Serialize(distributeProcess == null ? server : distributeProcess.Id));
                }
                catch
                {
                }
            }
            else
            {
                context.Append("top.context.set_ServerId();");
                context.Append("top.context.set_Server();");
            }

            context.Append("top.context.set_ProductType(2);");

            this.Page.ClientScript.RegisterStartupScript(typeof(AdminPage), "Context", context.ToString(), true);
        }
        #endregion
    }
}
