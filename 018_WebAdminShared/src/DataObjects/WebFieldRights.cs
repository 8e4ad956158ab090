using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Field rights as a bit mask. The value rights use the low bits 1 to 8, and the object rights
    /// use bits 16 to 18 (0x10000 to 0x40000), so the two groups can be split with masks 0xFFFF and
    /// 0xFFFF0000. There is no zero member, so an empty mask has no name when formatted.
    /// </summary>
    [Serializable]
    [Flags]
    public enum WebFieldRights : int
    {
        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFieldRights.FIELD_READ
        /// </summary>
        ReadValue = 1,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFieldRights.FIELD_WRITE
        /// </summary>
        SetValue = 2,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFieldRights.FIELD_WRITE_ONCE
        /// </summary>
        SetValueOnce = 4,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFieldRights.FIELD_MODIFY_DEF
        /// </summary>
        ModifyDefinition = 8,

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFieldRights.FIELD_DELETE
        /// </summary>
        Delete = 65536, // 0x00010000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFieldRights.FIELD_READ_PERMS
        /// </summary>
        ReadPermissions = 131072, // 0x00020000

        /// <summary>
        ///     Corresponds to Obnevio.RepositoryAccess.EFieldRights.FIELD_CHANGE_PERMS
        /// </summary>
        ChangePermissions = 262144, // 0x00040000
    }
}
