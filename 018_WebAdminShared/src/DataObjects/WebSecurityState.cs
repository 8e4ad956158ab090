/*
 * Security edit states, numbered 0 to 3 in declared order.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebSecurityState
    {
        Normal,
        Modified,
        Removed,
        Added
    }
}
