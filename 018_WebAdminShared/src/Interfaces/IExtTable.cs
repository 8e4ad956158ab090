/*
 * External table operations: listing, creation returning the new id, edit, lookup and deletion by
 * int id, a privilege check and the SQL system type.
 */
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface IExtTable
    {
        WebExtTable[] GetAllExtTables();
        int CreateExtTable(WebExtTable table);
        void EditExtTableById(int id, WebExtTable table);
        WebExtTable GetExtTableById(int id);
        void DeleteExtTables(int[] ids);
        /// <summary>
        /// Returns a jagged string array for the table with the given name.
        /// </summary>
        string[][] GetTableView(string name);
        bool HasManageExtTablePrivilege();
        WebSqlDbmsType GetSqlDbmsType();
    }
}
