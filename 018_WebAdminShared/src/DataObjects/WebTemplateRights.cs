/*
 * Template rights as single bits: two low bits, then three bits from 0x10000.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebTemplateRights
    {
        ReadDefinition = 1,
        Modify = 2,
        Delete = 65536, // 0x00010000
        ReadPermissions = 131072,
        ChangePermissions = 262144
    }
}
