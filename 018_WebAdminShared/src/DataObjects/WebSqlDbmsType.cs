/*
 * Database systems, numbered 0 (Pervasive) to 4 (SQLite) in order.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebSqlDbmsType
    {
        Pervasive,
        SqlServer,
        SqlServerDesktop,
        Oracle,
        SQLite
    }
}
