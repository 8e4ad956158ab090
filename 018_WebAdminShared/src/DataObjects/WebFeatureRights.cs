using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Feature rights as a bit mask. Most members are single bits, but AllTagFeatureRights is 6
    /// (Export | Print), so testing a value against it with equality rather than a bitwise AND
    /// misses partial matches. All is 0x7FFFFFFF, every bit except the sign bit, so it also covers
    /// bits with no named member. None = 0 lets an empty mask round-trip.
    /// </summary>
    [Serializable]
    [Flags]
    public enum WebFeatureRights
    {
        /// <summary>
        /// Empty mask. HasFlag(None) is always true, so test for no rights with equality.
        /// </summary>
        None = 0,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_SCAN
        /// </summary>
        Scan = 1,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_EXPORT
        /// </summary>
        Export = 2,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_PRINT
        /// </summary>
        Print = 4,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.TAGS_ALL_FEATURE_RIGHTS
        /// </summary>
        AllTagFeatureRights = 6,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_SEARCH
        /// </summary>
        Search = 8,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_DELETE
        /// </summary>
        Delete = 16, // 0x00000010

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_IMPORT
        /// </summary>
        Import = 32, // 0x00000020

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_ADD_FOLDER_TEMPLATE
        /// </summary>
        AddTemplate = 64, // 0x00000040

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_ADD_SUB_VOL
        /// </summary>
        AddVolume = 128, // 0x00000080

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_MOVE
        /// </summary>
        Move = 256, // 0x00000100

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_PROCESS
        /// </summary>
        Process = 512, // 0x00000200

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_EDIT
        /// </summary>
        Edit = 1024, // 0x00000400

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_ASSIGN_TEMPLATE
        /// </summary>
        AssignTemplate = 2048, // 0x00000800

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_MIGRATE
        /// </summary>
        Migrate = 4096, // 0x00001000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_GET_INFO
        /// </summary>
        GetInformation = 8192, // 0x00002000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.TAGS_APPLY_WATERMARKS
        /// </summary>
        ApplyWatermarks = 536870912, // 0x20000000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFeatureRights.FEATURE_ALL
        /// </summary>
        All = 2147483647 // 0x7FFFFFFF
    }
}
