using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Volume encryption algorithms. Values 0 to 4 mirror the algorithm identifiers in the
    /// summaries, and None = 0 means an unset field reads as unencrypted.
    /// </summary>
    [Serializable]
    public enum WebVolumeEncryptionAlgorithm
    {
        /// <summary>
        ///     Corresponds to VolumeEncryptionAlgorithm.None
        /// </summary>
        None = 0,

        /// <summary>
        ///     Corresponding to VolumeEncryptionAlgorithm.Aes128Ctr
        /// </summary>
        Aes128Ctr = 1,

        /// <summary>
        ///     Corresponding to VolumeEncryptionAlgorithm.Aes128Gcm
        /// </summary>
        Aes128Gcm = 2,

        /// <summary>
        ///     Corresponding to VolumeEncryptionAlgorithm.Aes192Gcm
        /// </summary>
        Aes192Gcm = 3,

        /// <summary>
        ///     Corresponding to VolumeEncryptionAlgorithm.Aes256Gcm
        /// </summary>
        Aes256Gcm = 4
    }
}
