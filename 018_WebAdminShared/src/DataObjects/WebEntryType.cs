using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Entry kinds with explicit values 0 to 6 that must match the entry types named in the
    /// summaries. Unknown = 0 is what a default-initialized field holds. The three deleted kinds (1
    /// to 3) are also listed in WebRecycleBinObjectType, but with different numbers there (0 to 2),
    /// so the two enums cannot be cast directly into each other.
    /// </summary>
    [Serializable]
    public enum WebEntryType
    {
        /// <summary>
        ///     Corresponds to EntryType.Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     Corresponds to EntryType.Deleted
        /// </summary>
        DeletedEntry = 1,

        /// <summary>
        ///     Corresponds to EntryType.DeletedPage
        /// </summary>
        DeletedPage = 2,

        /// <summary>
        ///     Corresponds to EntryType.DeletedEdoc
        /// </summary>
        DeletedEdoc = 3,

        /// <summary>
        ///     Corresponds to EntryType.Shortcut
        /// </summary>
        Shortcut = 4,

        /// <summary>
        ///     Corresponds to EntryType.Folder
        /// </summary>
        Folder = 5,

        /// <summary>
        ///     Corresponds to EntryType.RecordSeries
        /// </summary>
        RecordSeries = 6,
        Document = 7,
        Tone = 8,
        Department = 9,
        Section = 10
    }
}
