/*
 * LDAP schema kinds, numbered 0 to 3 in declared order.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebLdapSchemaType
    {
        Generic,
        ActiveDirectory,
        NovellEDirectory,
        Rfc2307
    }
}
