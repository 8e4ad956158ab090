/*
 * Names the value kinds a custom task property can hold.
 */
using System;

namespace Obnevio.Custom.Runtime
{
    internal enum CustomTaskPropertyType
    {
        /// <summary>
        /// Values count from zero in declared order; reordering members shifts them.
        /// </summary>
        String,
        Int16,
        Int32, 
        Int64, 
        UInt16,
        UInt32,
        UInt64,
        Single,
        Double,
        Decimal,
        Boolean,
        Byte,
        Char,
        ByteArray,
        DateTime,
        TimeSpan,
        Guid,
        StringArray,
        AuthenticationInformation,
        EntryInformation,
    }
}
