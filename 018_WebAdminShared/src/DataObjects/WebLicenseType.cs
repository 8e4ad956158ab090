/*
 * License kinds, ReadOnly (0) and FullUser (1), with implicit values.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebLicenseType
    {
        ReadOnly,
        FullUser
    }
}
