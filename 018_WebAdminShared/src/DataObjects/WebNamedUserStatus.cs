/*
 * Named-user status codes; Group is -1, below None at 0, and the rest run 1 to 4.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebNamedUserStatus
    {
        Group = -1, // 0xFFFFFFFF
        None = 0,
        ReadOnly = 1,
        ReadWrite = 2,
        Unlicensed = 3,
        NoNamedUserDatabase = 4
    }
}
