/*
 * Forwards external-table operations for a named server and repository to the external-table
 * handler of the session's cached connection. Each call looks the connection up again, so every
 * public method takes the server and repository names. Only GetAllExtTables adds work of its own,
 * by paging the full result for a jqGrid.
 */
using System.Linq;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdmin;

namespace WebAdmin.QuickRetrieval
{
    public class ExtTableService : QuickRetrievalType
    {
        public ExtTableService()
        {
        }

        public ExtTableService(System.Web.HttpContext c)
        {
            this.Context = c;
        }


        /// <summary>
        /// Gets the connection from the session's connection cache on every call rather than
        /// keeping one in a field. This way each request works against whatever the cache holds for
        /// that server and repository.
        /// </summary>
        private IExtTable GetExtTableHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection conn = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName,Context.Session);
            return conn.ExtTable();
        }

        public JqGrid<WebExtTable> GetAllExtTables(JqRequestData data, string serverName, string repoName)
        {
            WebExtTable[] tables = GetExtTableHandler(serverName, repoName).GetAllExtTables();
            // The handler returns every table, and the grid handler then applies the request's
            // paging and sorting in memory.
            return new JqGridHandler().Process<WebExtTable>(data, tables.ToList());
        }

        public int CreateExtTable(string serverName, string repoName, WebExtTable table)
        {
            // Passes through the integer returned by the handler for the new table.
            return GetExtTableHandler(serverName, repoName).CreateExtTable(table);
        }

        public void EditExtTableById(string serverName, string repoName, int id, WebExtTable table)
        {
            GetExtTableHandler(serverName, repoName).EditExtTableById(id, table);
        }

        public WebExtTable GetExtTableById(string serverName, string repoName, int id)
        {
            return GetExtTableHandler(serverName, repoName).GetExtTableById(id);
        }

        public void DeleteExtTables(string serverName, string repoName, int[] ids)
        {
            GetExtTableHandler(serverName, repoName).DeleteExtTables(ids);
        }

        public string[][] GetTableView(string serverName, string repoName, string extTableName)
        {
            return GetExtTableHandler(serverName,repoName).GetTableView(extTableName);
        }

        public bool HasManageExtTablePrivilege(string serverName, string repoName)
        {
            return GetExtTableHandler(serverName, repoName).HasManageExtTablePrivilege();
        }

        public WebSqlDbmsType GetSqlDbmsType(string serverName, string repoName)
        {
            return GetExtTableHandler(serverName, repoName).GetSqlDbmsType();
        }
    }
}
