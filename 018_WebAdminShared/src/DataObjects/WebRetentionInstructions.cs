using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Retention instructions, numbered 1 to 4 to match the repository values in the summaries. 0
    /// is not a member, so an unset field shows up as an undefined value.
    /// </summary>
    [Serializable]
    public enum WebRetentionInstructions
    {
        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionInstructions.RETAIN_METADATA_ONLY
        /// </summary>
        RetainMetadataOnly = 1,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionInstructions.DELETE
        /// </summary>
        Delete = 2,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionInstructions.RETAIN_ALL
        /// </summary>
        RetainAll = 3,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionInstructions.NOT_CONFIGURED
        /// </summary>
        NotConfigured = 4
    }
}
