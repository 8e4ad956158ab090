/*
 * Lists named-user trustees to remove and to append, each given by SID, trustee type and name.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class NamedUsersModifyItem
    {
        public string Sid;
        public WebTrusteeType TrusteeType;
        public string Name;
    }

    [Serializable]
    public class NamedUsersModifyInfo
    {
        public NamedUsersModifyItem[] RemoveList;
        public NamedUsersModifyItem[] AppendList;
    }
}
