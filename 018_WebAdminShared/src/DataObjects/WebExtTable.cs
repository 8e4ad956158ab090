/*
 * Describes an external table: database, schema, table name, column names and whether the database
 * is Oracle.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebExtTable
    {
        public int ID;
        public String Name;
        public String DatabaseName;
        public String Schema;
        public String TableName;
        public bool IsOracle;
        public string[] Columns;
    }
}
