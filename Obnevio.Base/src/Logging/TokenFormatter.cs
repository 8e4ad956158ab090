namespace Obnevio.Logging
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Applies a token's format to its value: a .NET format string applied to the value read as
    /// a number or else as a date, or a composite format such as "Total: {0:N2}".
    /// </summary>
    public class TokenFormatter
    {
        private static readonly TokenFormatter defaultFormatter = new TokenFormatter();
        private static readonly HashSet<string> specialFormats = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static TokenFormatter DefaultFormatter
        {
            get { return defaultFormatter; }
        }

        /// <summary>
        /// Format names that the caller handles itself; TryFormatValue leaves them alone.
        /// </summary>
        public static ICollection<string> SpecialFormats
        {
            get { return specialFormats; }
        }

        /// <summary>
        /// Formats the value with the current culture: a number or date as it is, any other
        /// value read from its text as a number or else a date. Returns false, leaving the value
        /// to the caller, for a special or empty format or a value that is neither.
        /// </summary>
        public virtual bool TryFormatValue(TokenParserMatch match, object value, string format, out string formattedValue)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            string text = Convert.ToString(value, culture);
            formattedValue = text;
            if (string.IsNullOrEmpty(format) || specialFormats.Contains(format))
            {
                return false;
            }
            object typed = value is IFormattable && !(value is Enum) ? value : null;
            decimal number;
            DateTime date;
            if (typed == null && decimal.TryParse(text, NumberStyles.Any, culture, out number))
            {
                typed = number;
            }
            else if (typed == null && DateTime.TryParse(text, culture, DateTimeStyles.None, out date))
            {
                typed = date;
            }

            if (format.IndexOf("{0", StringComparison.Ordinal) >= 0)
            {
                formattedValue = string.Format(culture, format, typed ?? text);
                return true;
            }
            if (typed == null)
            {
                return false;
            }
            formattedValue = ((IFormattable)typed).ToString(format, culture);
            return true;
        }
    }
}
