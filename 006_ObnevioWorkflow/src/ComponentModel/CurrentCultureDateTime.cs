namespace Obnevio.Workflow.ComponentModel
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Calculates the current culture date and/or time.
    /// </summary>
    public class CurrentCultureDateTime
    {
        private DateTime value;
        private string localValue = string.Empty;

        /// <summary>
        /// Constructs a culture date helper to calculate the current culture date string for the given invariant date.
        /// </summary>
        /// <param name="invariantDateTimeString">The invariant date preceded by "I:" or "IU:".</param>
        /// <param name="includeDate">Whether to include the date in the output.</param>
        /// <param name="includeTime">Whether to include the time in the output.</param>
        public CurrentCultureDateTime(string invariantDateTimeString, bool includeDate, bool includeTime)
        {
            DateTimeFormatInfo formatInfo = DateTimeFormatInfo.CurrentInfo;

            DateTime current;
            bool isUTCTime = false;
            bool isInvariant = false;
            // "I:" is checked before "IU:"; because the two prefixes differ at the second
            // character, the order does not cause a mismatch. A null input throws here.
            if (invariantDateTimeString.StartsWith("I:"))
            {
                isInvariant = true;
                invariantDateTimeString = invariantDateTimeString.Substring(2);
            }
            else if (invariantDateTimeString.StartsWith("IU:"))
            {
                isInvariant = true;
                isUTCTime = true;
                invariantDateTimeString = invariantDateTimeString.Substring(3);
            }

            if (isInvariant && DateTime.TryParse(invariantDateTimeString, CultureInfo.InvariantCulture, DateTimeStyles.None, out current))
            {
                if (isUTCTime)
                {
                    // Only "IU:" values are shifted from UTC to local time; "I:" values are shown
                    // as stored.
                    current = current.ToLocalTime();
                }

                this.value = current;
                if (includeDate)
                {
                    if (includeTime)
                    {
                        this.localValue = current.ToString(formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern, CultureInfo.CurrentCulture);
                        return;
                    }
                }

                // This is reached for date-only output, or when both flags were set but that
                // branch already returned.
                if (includeDate)
                {
                    this.localValue = current.ToString(formatInfo.ShortDatePattern, CultureInfo.CurrentCulture);
                    return;
                }

                if (includeTime)
                {
                    // Time-only output uses the current culture's long time pattern; with both
                    // flags false, LocalValue stays empty and conversion reports failure.
                    this.localValue = current.ToString(formatInfo.LongTimePattern, CultureInfo.CurrentCulture);
                }
            }
        }

        /// <summary>
        /// Gets whether or not the conversion succeeded.
        /// </summary>
        public bool ConversionSuccessful
        {
            get { return !string.IsNullOrEmpty(this.localValue); }
        }

        /// <summary>
        /// The datetime relative to the current culture.
        /// </summary>
        public DateTime LocalTime
        {
            get { return this.value; }
        }

        /// <summary>
        /// The localized datetime string.
        /// </summary>
        public string LocalValue
        {
            get { return this.localValue; }
        }
    }
}
