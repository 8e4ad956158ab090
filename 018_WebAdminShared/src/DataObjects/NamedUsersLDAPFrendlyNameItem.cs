/*
 * Pairs a SID string with a readable name.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class NamedUsersLDAPFrendlyNameItem
    {
        public string Sid;
        public string Name;
    }
}
