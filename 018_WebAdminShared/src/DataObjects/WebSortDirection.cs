/*
 * Sort directions, Ascending (0) and Descending (1), with implicit values.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebSortDirection
    {
        Ascending,
        Descending
    }
}
