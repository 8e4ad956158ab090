using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Operation types. Members 0 to 18 mirror the operation types named in the summaries. The
    /// negative members are console-side markers with no counterpart there: None = -2, Unknown =
    /// -1, and Multiple = -99999, which is far outside the mapped range so it cannot collide with a
    /// future operation number. A new mapped member must keep the repository's number rather than
    /// the next free slot.
    /// </summary>
    [Serializable]
    public enum WebOperationType
    {
        /// <summary>
        /// Placed well below every mapped value so it is never mistaken for a real operation type.
        /// </summary>
        Multiple = -99999,
        None = -2,
        Unknown = -1,

        /// <summary>
        ///     Corresponds to OperationType.LdapQueryAll
        /// </summary>
        LdapQueryAll = 0,

        /// <summary>
        ///     Corresponds to OperationType.LdapQueryChildren
        /// </summary>
        LdapQueryChildren = 1,

        /// <summary>
        ///     Corresponds to OperationType.Search
        /// </summary>
        Search = 2,

        /// <summary>
        ///     Corresponds to OperationType.LfQuery
        /// </summary>
        LfQuery = 3,

        /// <summary>
        ///     Corresponds to OperationType.VolumeExport
        /// </summary>
        VolumeExport = 4,

        /// <summary>
        ///     Corresponds to OperationType.VolumeImport
        /// </summary>
        VolumeImport = 5,

        /// <summary>
        ///     Corresponds to OperationType.VolumeUpdate
        /// </summary>
        VolumeUpdate = 6,

        /// <summary>
        ///     Corresponds to OperationType.BriefcaseExport
        /// </summary>
        BriefcaseExport = 7,

        /// <summary>
        ///     Corresponds to OperationType.BriefcaseImport
        /// </summary>
        BriefcaseImport = 8,

        /// <summary>
        ///     Corresponds to OperationType.EntryCopy
        /// </summary>
        EntryCopy = 9,

        /// <summary>
        ///     Corresponds to OperationType.EntryDelete
        /// </summary>
        EntryDelete = 10, // 0x0000000A

        /// <summary>
        ///     Corresponds to OperationType.EntryMigrate
        /// </summary>
        EntryMigrate = 11, // 0x0000000B

        /// <summary>
        ///     Corresponds to OperationType.EntryRestore
        /// </summary>
        EntryRestore = 12, // 0x0000000C

        /// <summary>
        ///     Corresponds to OperationType.SystemDeleteFiles
        /// </summary>
        SystemDeleteFiles = 13, // 0x0000000D

        /// <summary>
        ///     Corresponds to OperationType.SystemPurgeRecycleBin
        /// </summary>
        SystemPurgeRecycleBin = 14, // 0x0000000E

        /// <summary>
        ///     Corresponds to OperationType.SystemRemoveExpiredLocks
        /// </summary>
        SystemRemoveExpiredLocks = 15, // 0x0000000F

        /// <summary>
        ///     Corresponds to OperationType.SystemGenerateThumbnails
        /// </summary>
        SystemGenerateThumbnails = 16, // 0x00000010

        /// <summary>
        ///     Corresponds to OperationType.SystemSendEmails
        /// </summary>
        SystemSendEmails = 17, // 0x00000011

        /// <summary>
        ///     Corresponds to OperationType.VolumeVerifyChecksums
        /// </summary>
        VolumeVerifyChecksums = 18
    }
}
