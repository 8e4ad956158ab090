using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Audit class values sent to and read from the repository's audit configuration. Each member
    /// is a distinct single bit, using only even bit positions (1, 4, 16, ... 0x40000000), so
    /// several classes can be OR-ed into one mask for SetAuditingConfiguration. All is 0x55555555,
    /// exactly the OR of every even bit up to bit 30. The numbers must stay equal to the
    /// repository-side values named in each summary, so a member cannot be renumbered on its own.
    /// </summary>
    [Serializable]
    public enum WebAuditClasses
    {
        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.NONE
        /// </summary>
        None = 0,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.SESSION
        /// </summary>
        Session = 1,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.AUDIT_CONFIG
        /// </summary>
        AuditConfiguration = 4,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.ACCOUNT
        /// </summary>
        Account = 16,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.VOLUME
        /// </summary>
        Volume = 64,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.PRIVILEGED_OP
        /// </summary>
        PrivilegedOperation = 256,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.ENTRY
        /// </summary>
        Entry = 1024,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.METADATA
        /// </summary>
        Metadata = 4096,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.RECORDS
        /// </summary>
        RecordsManagement = 16384,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.SEARCH
        /// </summary>
        Search = 65536,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.ANNOTATION
        /// </summary>
        Annotation = 262144,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.FILE
        /// </summary>
        Page = 1048576,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.VIEW
        /// </summary>
        View = 4194304,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.EXPORT
        /// </summary>
        Export = 16777216,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.FILEPLAN
        /// </summary>
        FilePlan = 67108864,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.CUSTOM
        /// </summary>
        Custom = 268435456,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.LIST
        /// </summary>
        EntryListing = 1073741824, // 0x40000000U

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EAuditClasses.ALL
        /// </summary>
        All = 1431655765 // 0x55555555U
    }
}
