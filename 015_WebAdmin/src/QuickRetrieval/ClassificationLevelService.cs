using System;
using System.Linq;
using System.Web;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using RepAccessInterface;
using LfAuthenticationLib;


namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Classification level operations for one repository, resolved through the session's cached
    /// connection.
    /// </summary>
    public class ClassificationLevelService : QuickRetrievalType
    {
        public ClassificationLevelService() { }

        public ClassificationLevelService(HttpContext c)
        {
            this.Context = c;
        }

        /// <summary>
        /// Needs a connection for this server and repository to already be in the session cache.
        /// </summary>
        IClassificationLevel GetClassificationLevelHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName, Context.Session);
            return iRepoCon.ClassificationLevel();
        }

        /// <summary>
        /// Get a classification level in the repository
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public WebClassificationLevel GetClassificationLevel(string serverName, string repoName, int level)
        {
            IClassificationLevel classificationLevelHandler = GetClassificationLevelHandler(serverName, repoName);           
            return classificationLevelHandler.GetClassificationLevel(level);
        }


        /// <summary>
        /// Get list of classification levels in the repository
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public JqGrid<WebClassificationLevel> GetAllClassificationLevels(String server, String repository, JqRequestData reqData)
        {
            IClassificationLevel classificationLevelHandler = GetClassificationLevelHandler(server, repository);
            WebClassificationLevel[] levels = classificationLevelHandler.GetAllClassificationLevels();

            return new JqGridHandler().Process<WebClassificationLevel>(reqData, levels.ToList<WebClassificationLevel>());
        }

        /// <summary>
        /// Edit an existing classification level
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="webLevel"></param>
        /// <returns></returns>
        public void EditClassificationLevel(String serverName, String repoName, WebClassificationLevel webLevel)
        {
            IClassificationLevel classificationLevelHandler = GetClassificationLevelHandler(serverName, repoName);
            classificationLevelHandler.EditClassificationLevel(webLevel);
        }

        /// <summary>
        /// Create a new classification level
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="webLevel"></param>
        /// <returns></returns>
        public void CreateClassificationLevel(String serverName, String repoName, WebClassificationLevel webLevel)
        {
            IClassificationLevel classificationLevelHandler = GetClassificationLevelHandler(serverName, repoName);
           

            classificationLevelHandler.CreateClassificationLevel(webLevel);
        }

        /// <summary>
        /// Delete an existing classification level
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="levels[]"></param>
        /// <returns></returns>
        public void DeleteClassificationLevels(String serverName, String repoName, int[] levels)
        {

            IClassificationLevel classificationLevelHandler = GetClassificationLevelHandler(serverName, repoName);
            classificationLevelHandler.DeleteClassificationLevels(levels);

        }

        /// <summary>
        /// HasClassificationLevelsPrivilege
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <returns></returns>
        public bool HasClassificationLevelsPrivilege(String serverName, String repoName)
        {

            IClassificationLevel classificationLevelHandler = GetClassificationLevelHandler(serverName, repoName);

            return classificationLevelHandler.HasClassificationLevelsPrivilege();

        }
    }
}
