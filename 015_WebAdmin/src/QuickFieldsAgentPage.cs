/*
 * Base page for Quick Fields Agent pages: after Windows authentication and the shared base load,
 * it registers a startup script that names the agent server in top.context and sets product type
 * 1.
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
    /// Page for Quick Fields Agent pages
    /// </summary>
    public partial class QuickFieldsAgentPage : AdminPageBase
    {
        #region Protected Methods

        /// <summary>
        /// Check windows authentication, but don't do anything
        /// </summary>
        /// <param name="e">no arg</param>
        protected override void OnLoad(EventArgs e)
        {
            WindowsAuthentication.NeedWindowsAuthentication();
            base.OnLoad(e);
            SetContext();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Set context, including QFA server name and context type
        /// </summary>
        private void SetContext()
        {
            JavaScriptSerializer javascriptSerializer = new JavaScriptSerializer();
            StringBuilder context = new StringBuilder();
            string server = HttpUtility.UrlDecode(this.Request["server"]);
            // A null or empty server becomes "", so the serializer writes an empty string literal
            // instead of null.
            context.AppendFormat("top.context.set_Server({0});", javascriptSerializer.Serialize(string.IsNullOrEmpty(server) ? "" : server)); 
            context.AppendFormat("top.context.set_ServerId({0});", javascriptSerializer.Serialize(string.IsNullOrEmpty(server) ? "" : server));
            // A successful lookup appends a second set_ServerId with the agent's Id, and because
            // it runs later in the script it overrides the name-based id above; if the lookup
            // throws, or qfaServer is null so reading Id throws, the name-based id stays.
            try
            {
                SessionCache sessionCache = new SessionCache(this.Context.Session);
                WebAdminShared.DataObjects.QFAServer qfaServer = sessionCache.GetProfileHelper().GetQuickFieldsAgent(server);
                context.AppendFormat("top.context.set_ServerId({0});", javascriptSerializer.Serialize(qfaServer.Id));
            }
            catch
            {
            }

            context.Append("top.context.set_ProductType(1);");

            this.Page.ClientScript.RegisterStartupScript(typeof(AdminPage), "Context", context.ToString(), true);
        }
        #endregion
    }
}
