using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Disposition kind. Values start at 1, so a default-initialized field holds 0, which matches
    /// no member. None is 3, not 0.
    /// </summary>
    [Serializable]
    public enum WebDispositionType
    {
        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EDispositionTypes.ACCESSION
        /// </summary>
        Accession = 1,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EDispositionTypes.DESTROY
        /// </summary>
        Destroy = 2,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EDispositionTypes.NONE
        /// </summary>
        None = 3
    }
}
