using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Retention trigger actions. The values are the repository's own codes in the summaries (0x41,
    /// 0x46, 0x58), not a sequence, so new members must take the repository's code.
    /// </summary>
    [Serializable]
    public enum WebRetentionTriggerAction
    {
        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionTriggerAction.ANY_TRANSFER
        /// </summary>
        TransferAny = 65, // 0x00000041

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionTriggerAction.DISPOSITION
        /// </summary>
        Disposition = 70, // 0x00000046

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.ERetentionTriggerAction.TRANSFER
        /// </summary>
        Transfer = 88 // 0x00000058
    }
}
