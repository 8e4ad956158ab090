/*
 * Reads and updates the form logic rules of a template and lists the columns of an external table.
 * Each call goes through an IDynamicField handler taken from the session's cached connection for
 * the given server and repository.
 */
using System;
using System.Web;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using RepAccessInterface;

namespace WebAdmin.QuickRetrieval
{
    public class DynamicFieldService : QuickRetrievalType
    {

        public DynamicFieldService() {}

        public DynamicFieldService(HttpContext c)
        {
            this.Context = c;
        }

        /// <summary>
        /// Asks the per-session ConnectionCache for the connection to this server and repository,
        /// then returns its dynamic field facade. Each call repeats this lookup.
        /// </summary>
        IDynamicField GetDynamicFieldHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName, Context.Session);
            return iRepoCon.DynamicField();
        }

        #region FormLogicRule
        /// <summary>
        /// GetAllFormLogicRules (external and InternalAPI)
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public TemplateDynamicFields GetAllFormLogicRules(String serverName, String repoName, String templateId)
        {
            // The template id arrives as a string here but as an int in EditFormLogicRules. Each
            // value is forwarded in its own type, and this class does no conversion.
            IDynamicField sHanlder = GetDynamicFieldHandler(serverName, repoName);
            return sHanlder.GetAllFormLogicRules(templateId);
        }
        /// <summary>
        /// Edit External FormLogicRules and register System Level FormLogicRules
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public void EditFormLogicRules(String serverName, String repoName, int templateId, WebFormLogicRule[] rules)
        {
            // The whole rules array for the template is sent in one call. This class does not
            // merge it with what GetAllFormLogicRules returned.
            IDynamicField sHanlder = GetDynamicFieldHandler(serverName, repoName);
            sHanlder.EditFormLogicRules(templateId, rules);
        }

        #endregion



        #region External Table
        public String[] GetExternalTableColumns(String serverName, String repoName, String tableName)
        {
            
            // The table name is forwarded as given, and the columns come back as plain name
            // strings.
            IDynamicField sHanlder = GetDynamicFieldHandler(serverName, repoName);
            return sHanlder.GetExternalTableColumns(tableName);
        }


        #endregion
    }
}
