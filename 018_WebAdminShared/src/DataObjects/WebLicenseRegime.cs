using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Licensing regime, by the repository server's own number: 0 is the traditional (classic)
    /// regime, as in ServerType.
    /// </summary>
    [Serializable]
    public enum WebLicenseRegime
    {
        Classic = 0,
        Rio = 1,
        Avante = 2
    }
}
