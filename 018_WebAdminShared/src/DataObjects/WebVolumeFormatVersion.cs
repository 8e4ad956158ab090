using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Format of an exported volume (DetachOptions.VolumeFormatVersion). Original = 0
    /// leaves the repository's default format.
    /// </summary>
    [Serializable]
    public enum WebVolumeFormatVersion
    {
        Original = 0
    }
}
