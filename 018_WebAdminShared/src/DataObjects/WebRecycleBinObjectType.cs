/*
 * Recycle bin object kinds, implicitly numbered 0 to 2 in order.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebRecycleBinObjectType
    {
        DeletedEntry,
        DeletedPage,
        DeletedEdoc
    }
}
