/*
 * Volume rights: single bits plus three unions of them, which lets code test a combined right
 * against a single one with a mask.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebVolumeRight
    {
        None = 0,
        ReadData = 1,
        WriteData = 2,
        AppendData = 4,
        CreateDocument = 8,
        /// <summary>
        /// Write is 2|4|8, Read is 0x20000|1, and FullControl is the low four bits plus the four
        /// bits from 0x10000 to 0x80000.
        /// </summary>
        Write = 14, // 0x0000000E
        Delete = 65536, // 0x00010000
        ReadPermissions = 131072, // 0x00020000
        Read = 131073, // 0x00020001
        ChangePermissions = 262144, // 0x00040000
        TakeOwnership = 524288, // 0x00080000
        FullControl = 983055 // 0x000F000F
    }
}
