/*
 * Exposes the repository's external tables to the web layer, through the repository session held
 * by the connection passed in. It lists, creates, edits, reads, previews and deletes their
 * definitions. Create and edit share one mapping, which strips a leading schema name from the
 * table name and leaves the database unset for Oracle. GetTableView opens its own connection on
 * that session and runs a SELECT over the table's columns, returning a header row followed by up
 * to a thousand rows of text. The remaining methods report the session's privilege and the
 * repository's SQL database type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Data;
using WebAdminShared.DataObjects;

namespace RepAccessInterface
{
    /// <summary>
    /// Handle table tasks
    /// </summary>
    public class ExtTableHandler : WebAdminShared.Interfaces.IExtTable
    {
        /// <summary>
        /// Upper bound on the data rows GetTableView returns, so a preview has at most 1001 rows
        /// including the header.
        /// </summary>
        private const int PAGELEGNTH = 1000;
        /// <summary>
        /// Shared by every call; all lookups and saves go through its Session.
        /// </summary>
        private RepositoryConnection m_repConn;

        internal ExtTableHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Get all of external tables
        /// </summary>
        /// <returns>Web External Tables</returns>
        public WebExtTable[] GetAllExtTables()
        {
            List<WebExtTable> extTables = new List<WebExtTable>();
            // Copies id, name, database, schema and table from each enumerated definition; a
            // repository with no definitions gives an empty array.
            LfExternalTableInfoReader infoReader = LfExternalTable.EnumAll(m_repConn.Session);
            WebExtTable extTable;
            foreach (LfExternalTableInfo info in infoReader)
            {
                extTable = new WebExtTable();
                extTable.ID = info.Id;
                extTable.Name = info.ObnevioName;
                extTable.DatabaseName = info.Database;
                extTable.Schema = info.Schema;
                extTable.TableName = info.Table;
                extTables.Add(extTable);
            }
            return extTables.ToArray();
        }

        /// <summary>
        /// Create an external table
        /// </summary>
        /// <param name="table">WebExtTable</param>
        /// <returns>ID</returns>
        public int CreateExtTable(WebExtTable table)
        {
            LfExternalTableInfo info = new LfExternalTableInfo();
            info.Session = m_repConn.Session;
            info.ObnevioName = table.Name;
            info.Schema = table.Schema;
            // Oracle tables keep no database name, so DatabaseName is ignored for them.
            if (!table.IsOracle)
            {
                info.Database = table.DatabaseName;
            }
            // A table name that starts with the schema loses that part. With schema "dbo",
            // "dbo.Orders" gives "Orders" and "dbo.a.b" gives "a.b", while "sales.Orders" is kept.
            // The change is also written back into the passed object.
            string[] tbstr = table.TableName.Split(new char[] { '.' });
            if (tbstr.Length > 1 && tbstr[0].CompareTo(table.Schema) == 0)
            {
                table.TableName = string.Join(".", tbstr, 1, tbstr.Length - 1);
            }
            info.Table = table.TableName;
            // After Save, Id holds the identifier that is returned to the caller.
            info.Save();
            return info.Id;
        }

        /// <summary>
        /// Edit an existing external table
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="table">Web External Table</param>
        public void EditExtTableById(int id, WebExtTable table)
        {
            // Loads the stored definition by id, applies the same mapping as CreateExtTable, and
            // saves it in place.
            LfExternalTableInfo info = LfExternalTable.GetInfo(id, m_repConn.Session);
            info.ObnevioName = table.Name;
            info.Schema = table.Schema;
            if (!table.IsOracle)
            {
                info.Database = table.DatabaseName;
            }
            string[] tbstr = table.TableName.Split(new char[] { '.' });
            if (tbstr.Length > 1 && tbstr[0].CompareTo(table.Schema) == 0)
            {
                table.TableName = string.Join(".", tbstr, 1, tbstr.Length - 1);
            }
            info.Table = table.TableName;
            info.Save();
        }

        /// <summary>
        /// Look for an external table by id
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>WebExtTable</returns>
        public WebExtTable GetExtTableById(int id)
        {
            WebExtTable extTable = new WebExtTable();
            // Only name, schema, database and table are copied; ID and IsOracle are not set here.
            LfExternalTableInfo info = LfExternalTable.GetInfo(id, m_repConn.Session);
            extTable.Name = info.ObnevioName;
            extTable.Schema = info.Schema;
            extTable.DatabaseName = info.Database;
            extTable.TableName = info.Table;
            return extTable;
        }
        public string[][] GetTableView(string name)
        {
            // Looked up by name, unlike the id-based methods.
            LfExternalTableInfo table = LfExternalTable.GetInfo(name, m_repConn.Session);
            string[] colmns = table.GetColumns();

            List<string[]> records = new List<string[]>();

            List<string> cols = new List<string>();
            foreach (string col in colmns)
            {
                cols.Add(col);
            }
            // The first row holds the column names so the caller can label the values.
            records.Add(cols.ToArray());

            using (LfConnection conn = new LfConnection(this.m_repConn.Session))
            {
                conn.Open();
                using (LfCommand cmd = conn.CreateCommand())
                {
                    // Each column is wrapped in to_char and quoted, with embedded double quotes
                    // doubled, so a column named a"b becomes to_char("a""b"). The table is
                    // addressed by its Obnevio name in the lfe schema.
                    string sqlSelect = "SELECT ";
                    cmd.TableType = TableType.ExternalTable;
                    int index = 0;
                    foreach (string item in colmns)
                    {
                        index++;
                        sqlSelect += "to_char(\"" + item.Replace("\"", "\"\"") + "\")";
                        if (index != colmns.Length)
                            sqlSelect += ",";
                    }
                    sqlSelect += " FROM lfe.\"" + table.ObnevioName.Replace("\"", "\"\"") + "\"";
                    cmd.CommandText = sqlSelect;
                    cmd.Prepare();
                    using (LfDataReader reader = cmd.ExecuteReader())
                    {
                        int count = 0;
                        // Reading stops after PAGELEGNTH rows. Because the count check runs after
                        // Read, the reader advances once more before the loop ends.
                        while (reader.Read() && count < PAGELEGNTH)
                        {
                            count++;
                            List<string> rec = new List<string>();

                            int columnIndex = 0;
                            foreach (string col in colmns)
                            {
                                // Values are read by position, which matches the order of the
                                // SELECT list built above.
                                if (reader.IsDBNull(columnIndex))
                                {
                                    // Nulls and byte-array values are shown as placeholders;
                                    // everything else is read as a string.
                                    rec.Add("[Null]");
                                }
                                else
                                {
                                    string dbType = reader.GetDataTypeName(columnIndex);
                                    if (dbType == "System.Byte[]")
                                    {
                                        rec.Add("[Data]");
                                    }
                                    else
                                    {
                                        rec.Add(reader.GetString(columnIndex));
                                    }
                                }
                                columnIndex++;
                            }
                            records.Add(rec.ToArray());
                        }
                    }

                }
            }
            return records.ToArray();
        }

        /// <summary>
        /// Delete external tables by the provided IDs
        /// </summary>
        /// <param name="ids">IDs</param>
        public void DeleteExtTables(int[] ids)
        {
            LfExternalTableInfo info;
            // Each definition is loaded, marked deleted and saved in turn, so if a later id fails,
            // the earlier ones stay deleted.
            foreach (int id in ids)
            {
                info = LfExternalTable.GetInfo(id, m_repConn.Session);
                info.Delete();
                info.Save();
            }
        }

        public 
            bool HasManageExtTablePrivilege()
        {
            // True when the session holds the external-table management privilege.
            return m_repConn.Session.HasAnyPrivileges(Privileges.ManageExternalTable);
        }

        public WebSqlDbmsType GetSqlDbmsType()
        {
            // The repository's value is cast straight to WebSqlDbmsType, so the two enums must
            // share numeric values.
            Obnevio.RepositoryAccess.Repository repo = new Obnevio.RepositoryAccess.Repository(m_repConn.Session.Repository);
            return (WebSqlDbmsType)repo.SqlDbmsType;
        }
    }
}
