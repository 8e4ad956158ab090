/*
 * Serves the repository options pages. Every call fetches a handler from the session's cached
 * connection for the given server and repository, forwards its arguments unchanged, and takes no
 * impersonation context. Option reads and writes go through IRepositoryOption and the default
 * watermark through IGroupWatermark. The field list is turned into a jqGrid result by
 * JqGridHandler.
 */
using System.Linq;
using System.Web;
using RepAccessInterface;
using WebAdminShared;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using WebAdmin;

namespace WebAdmin.QuickRetrieval
{
    public class RepositoryOptionService : QuickRetrievalType
    {
        public RepositoryOptionService()
        {
        }

        public RepositoryOptionService(HttpContext c)
        {
            Context = c;
        }

        /// <summary>
        /// The handler is resolved afresh on each call, so two calls in one request look the
        /// connection up twice.
        /// </summary>
        IRepositoryOption GetRepositoryOption(string serverName, string repoName)
        {
            IRepositoryConnection connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
            return connection.RepositoryOption();
        }


        public bool HasConfigureSettingsPrivileges(string serverName, string repoName)
        {
            return GetRepositoryOption(serverName, repoName).HasConfigureSettingsPrivileges();
        }

        public WebDatabaseInfo LoadDatabaseInfo(string serverName, string repoName)
        {
            return GetRepositoryOption(serverName, repoName).LoadDatabaseInfo();
        }

        public WebRepositoryOption LoadRepositoryOptions(string serverName, string repoName)
        {
            return GetRepositoryOption(serverName, repoName).LoadRepositoryOptions();
        }

        public LastSessionLoginInfo LoadDisplayLastLogin(string serverName, string repoName)
        {
            return (GetRepositoryOption(serverName, repoName).LoadDisplayLastLogin());
        }

        public WebRepositoryOption SetRepositoryOptionsGeneral(string serverName, string repoName, WebRepositoryOption webOption)
        {
            // Both setters return the WebRepositoryOption handed back by the server call, not the
            // object that was passed in.
            return GetRepositoryOption(serverName, repoName).SetRepositoryOptionsGeneral(webOption);
        }

        public WebRepositoryOption SetOutlookImport(string serverName, string repoName, WebRepositoryOption webOption, bool isClear)
        {
            // isClear is forwarded as is, and this class does not interpret it.
            return GetRepositoryOption(serverName, repoName).SetOutlookImport(webOption, isClear);
        }

        IGroupWatermark GetGroupWatermark(string serverName, string repoName)
        {
            // The connection is held as the concrete RepositoryConnection from RepAccessInterface,
            // unlike the IRepositoryConnection used by GetRepositoryOption.
            RepositoryConnection connection = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
            return connection.GroupWatermark();
        }

        /// <summary>
        /// The repository's default watermark (the options' watermark tab).
        /// </summary>
        public WebWatermark LoadGroupWatermark(string serverName, string repoName)
        {
            return GetGroupWatermark(serverName, repoName).GetProperty();
        }

        public void SetGroupWatermark(string serverName, string repoName, WebWatermark watermark)
        {
            // Writes through the same handler that LoadGroupWatermark reads from, so a load after
            // this call goes back to the server rather than to any copy kept here.
            GetGroupWatermark(serverName, repoName).SetProperty(watermark);
        }

        /// <summary>
        /// Get fields property
        /// </summary>
        public JqGrid<WebProperty> GetFieldsProperty(JqRequestData data, string serverName, string repoName, string templateName)
        {
            // All field properties for the named template are fetched, and then Process builds the
            // grid from them using the request data.
            WebProperty[] contents = GetRepositoryOption(serverName, repoName).GetFieldsProperty(templateName);
            return new JqGridHandler().Process(data, contents.ToList());
        }
    }
}
