namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Reads Guids written in any of their usual forms.
    /// </summary>
    public static class GuidConverter
    {
        /// <summary>
        /// Parses the text as a Guid (with or without braces or dashes); false when it is not one.
        /// </summary>
        public static bool TryParseGuid(string value, out Guid result)
        {
            return Guid.TryParse((value ?? string.Empty).Trim(), out result);
        }
    }

    /// <summary>
    /// The types of repository fields.
    /// </summary>
    public enum FieldType
    {
        String,
        LongInteger,
        ShortInteger,
        Number,
        Date,
        Time,
        DateTime,
        List,
        Blob,
    }
}
