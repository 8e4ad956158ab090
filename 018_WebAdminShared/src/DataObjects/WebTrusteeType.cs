using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Trustee kinds. Unknown = 0 has no repository counterpart. The remaining members take
    /// implicit values 1 to 8 by position, so they line up with the repository's trustee types in
    /// the summaries only while this declaration order is kept.
    /// </summary>
    [Serializable]
    public enum WebTrusteeType
    {
        Unknown,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAccessControlTrusteeType.USER_TRUSTEE
        /// </summary>
        ObnevioUser,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAccessControlTrusteeType.GROUP_TRUSTEE
        /// </summary>
        ObnevioGroup,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAccessControlTrusteeType.WINDOWS_USER_TRUSTEE
        /// </summary>
        WindowsUser,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAccessControlTrusteeType.WINDOWS_GROUP_TRUSTEE
        /// </summary>
        WindowsGroup,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAccessControlTrusteeType.LDAP_USER_TRUSTEE
        /// </summary>
        LdapUser,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAccessControlTrusteeType.LDAP_GROUP_TRUSTEE
        /// </summary>
        LdapGroup,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAccessControlTrusteeType.EVERYONE_TRUSTEE
        /// </summary>
        Everyone,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAccessControlTrusteeType.CREATOR_TRUSTEE
        /// </summary>
        Creator,
        SystemUser,
        SystemGroup,
        Role,
        IDPGroup,
        UserNoLicense,
        LocalUser,
        LocalGroup,
        NovellUser,
        NovellGroup
    }
}
