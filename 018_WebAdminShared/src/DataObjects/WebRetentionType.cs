using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Retention types 1 to 7 mirror the repository's values. Unknown = 0 exists only on this side
    /// and is what an unset field holds.
    /// </summary>
    [Serializable]
    public enum WebRetentionType
    {
        Unknown = 0,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionType.EVENT
        /// </summary>
        Event = 1,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionType.TIME
        /// </summary>
        Time = 2,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionType.TIME_AND_EVENT
        /// </summary>
        TimeAndEvent = 3,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionType.SUPERSEDED
        /// </summary>
        Superseded = 4,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionType.LINKED_DISPOSITION
        /// </summary>
        LinkedDisposition = 5,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionType.INTERVAL
        /// </summary>
        Interval = 6,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionType.INTERVAL_AND_EVENT
        /// </summary>
        IntervalAndEvent = 7
    }
}
