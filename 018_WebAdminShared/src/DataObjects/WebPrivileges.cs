using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// User privileges. Each member is one bit mirroring the privilege named in its summary.
    /// ClassificationLevels and ModifyAllUserAreas share 0x80000, so they cannot be told apart in a
    /// mask, and converting that value to a name returns only one of them. All is 0x3FFFFFFF, bits
    /// 0 to 29, which is exactly the OR of Trustee through Discussions. A privilege placed above
    /// bit 29 would fall outside All. A combined value formats as a list of names.
    /// </summary>
    [Serializable]
    [Flags]
    public enum WebPrivileges
    {
        /// <summary>
        /// No privileges. This is also the value a default-initialized field holds.
        /// </summary>
        None = 0,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_TRUSTEE
        /// </summary>
        Trustee = 1,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_VOLUMES
        /// </summary>
        Volume = 2,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_METADATA
        /// </summary>
        Metadata = 4,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_GENERAL
        /// </summary>
        EntryAccess = 8,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_READ_ACCESS
        /// </summary>
        ReadAccess = 16, // 0x00000010

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_RECORDS_MANAGER
        /// </summary>
        RecordManager = 32, // 0x00000020

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_CONNECTIONS
        /// </summary>
        Connection = 64, // 0x00000040

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_AUDIT_TRAILS
        /// </summary>
        ViewAudit = 128, // 0x00000080

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_BYPASS_PROP_PASSWORD
        /// </summary>
        BypassPropertyPasswords = 256, // 0x00000100

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_CONFIG_AUDIT
        /// </summary>
        ConfigureAudit = 512, // 0x00000200

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_CONFIG_SETTINGS
        /// </summary>
        ConfigureSettings = 1024, // 0x00000400

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_CONFIG_SEARCH
        /// </summary>
        ConfigureSearch = 2048, // 0x00000800

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_SET_PRIVILEGES
        /// </summary>
        SetPrivileges = 4096, // 0x00001000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_VIEW_ACTIVITY_LOG
        /// </summary>
        ViewActivityLog = 8192, // 0x00002000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_PURGE_ENTRIES
        /// </summary>
        PurgeEntries = 16384, // 0x00004000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_BYPASS_FILTER_EXPRESSIONS
        /// </summary>
        BypassFilters = 32768, // 0x00008000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_EXTERNAL_TABLE
        /// </summary>
        ExternalTable = 65536, // 0x00010000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_BYPASS_BROWSE_RESTRICTIONS
        /// </summary>
        BypassBrowse = 131072, // 0x00020000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_BYPASS_SECURITY
        /// </summary>
        SeeAllUserAreas = 262144, // 0x00040000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_CLASSIFICATION_LEVELS
        /// </summary>
        ClassificationLevels = 524288, // 0x00080000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_CHANGE_OWNER
        /// </summary>
        ModifyAllUserAreas = 524288, // 0x00080000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_STAMP
        /// </summary>
        Stamp = 1048576, // 0x00100000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_FILTER_EXPRESSIONS
        /// </summary>
        FilterExpressions = 2097152, // 0x00200000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_TAG
        /// </summary>
        Tag = 4194304, // 0x00400000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_CREATE_FIELD
        /// </summary>
        CreateField = 8388608, // 0x00800000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_ENTRY_LINK
        /// </summary>
        EntryLink = 16777216, // 0x01000000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_REPOSITORY_PROPS
        /// </summary>
        RepositoryProperties = 33554432, // 0x02000000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_CERTIFICATES
        /// </summary>
        Certificates = 67108864, // 0x04000000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_PAGE_COMMENT
        /// </summary>
        SetEntryComment = 134217728, // 0x08000000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_DELETE_VERSION
        /// </summary>
        DeleteRevision = 268435456, // 0x10000000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_DISCUSSIONS
        /// </summary>
        Discussions = 536870912, // 0x20000000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EUserPrivileges.PRI_ALL
        /// </summary>
        All = 1073741823 // 0x3FFFFFFF
    }
}
