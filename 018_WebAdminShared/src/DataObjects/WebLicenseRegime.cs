using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Licensing regime. Values start at 1, so 0 is not a valid member.
    /// </summary>
    [Serializable]
    public enum WebLicenseRegime
    {
        Rio = 1,
        Avante = 2
    }
}
