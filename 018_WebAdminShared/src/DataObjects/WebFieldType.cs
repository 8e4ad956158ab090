using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Field type codes. Each value is the ASCII code of the letter in its trailing comment, for
    /// example String = 83 = 'S'. Time = 84 follows the same scheme ('T').
    /// </summary>
    [Serializable]
    public enum WebFieldType
    {
        DateTime = 65, // 'A'
        Blob = 66, // 'B'
        Date = 68, // 'D'
        ShortInteger = 72, // 'H'
        LongInteger = 73, // 'I'
        List = 76, // 'L'
        Number = 78, // 'N'
        String = 83, // 'S'
        Time = 84
    }
}
