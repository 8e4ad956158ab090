namespace Obnevio.Workflow.ComponentModel
{
    using System.Globalization;
    using System;

    /// <summary>
    /// Calculates the invariant culture date and/or time.
    /// </summary>
    public class InvariantCultureDateTime
    {
        /// <summary>
        /// Constructs a culture date helper to calculate the invariant culture date string for the given current culture date.
        /// </summary>
        /// <param name="currentCultureDateString">The date in the current culture.</param>
        /// <param name="includeDate">Whether to include the date in the output.</param>
        /// <param name="includeTime">Whether to include the time in the output.</param>
        public InvariantCultureDateTime(string currentCultureDateString, bool includeDate, bool includeTime)
            : this(currentCultureDateString, includeDate, includeTime, true)
        {
        }

        private string invariantValue = string.Empty;
        private DateTime value;

        /// <summary>
        /// Constructs a culture date helper to calculate the invariant culture date string for the given current culture date.
        /// </summary>
        /// <param name="currentCultureDateString">The date in the current culture.</param>
        /// <param name="includeDate">Whether to include the date in the output.</param>
        /// <param name="includeTime">Whether to include the time in the output.</param>
        /// <param name="adjustToUniversal">Whether to normalize the time to universal.</param> 
        public InvariantCultureDateTime(string currentCultureDateString, bool includeDate, bool includeTime, bool adjustToUniversal)
        {
            DateTimeFormatInfo formatInfo = DateTimeFormatInfo.InvariantInfo;

            DateTime localTime;
            DateTimeStyles dateTimeStyles = DateTimeStyles.None;
            // The input is parsed in the user's culture, with no assumption of universal or local
            // kind.
            if (DateTime.TryParse(currentCultureDateString, CultureInfo.CurrentCulture, dateTimeStyles, out localTime))
            {
                this.value = localTime;

                if (includeTime)
                {
                    if (adjustToUniversal)
                    {
                        // Conversion to UTC happens only when a time is kept, and the "IU:" prefix
                        // tells CurrentCultureDateTime to convert it back to local time.
                        localTime = localTime.ToUniversalTime();
                        // The invariant pattern is "MM/dd/yyyy HH:mm:ss", so 5 March 2024 at
                        // 14:07:09 UTC becomes "IU:03/05/2024 14:07:09".
                        this.invariantValue = "IU:" + localTime.ToString(formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        this.invariantValue = "I:" + localTime.ToString(formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern, CultureInfo.InvariantCulture);
                    }

                    // includeTime always writes date and time together; includeDate only matters
                    // when includeTime is false, and with both false the conversion reports
                    // failure.
                    return;
                }

                if (includeDate)
                {
                    // Date-only output is never shifted to UTC, so the stored calendar day is the
                    // one the user typed.
                    this.invariantValue = "I:" + localTime.ToString(formatInfo.ShortDatePattern, CultureInfo.InvariantCulture);
                    return;
                }
            }
        }

        /// <summary>
        /// Gets whether or not the conversion succeeded.
        /// </summary>
        public bool ConversionSuccessful
        {
            get { return !string.IsNullOrEmpty(this.invariantValue); }
        }

        /// <summary>
        /// The invariant datetime represeted by this object.
        /// </summary>
        public DateTime InvariantDateTime
        {
            get { return this.value; }
        }

        /// <summary>
        /// The invariant datetime represeted by this object.
        /// </summary>
        public string InvariantValue
        {
            get { return this.invariantValue; }
            set { this.invariantValue = value; }
        }

        /// <summary>
        /// Formats an invariant time of today in the invariant long time pattern, preceded by "IU:" or "I:" depending on the inUTCTime flag.
        /// </summary>
        /// <param name="hours">The hours</param>
        /// <param name="minutes">The minutes</param>
        /// <param name="seconds">The seconds</param>
        /// <param name="inUTCTime">The inUTCTime flag</param>
        /// <returns>An invariant time.</returns>
        public static string FormatInvariantTime(int hours, int minutes, int seconds, bool inUTCTime)
        {
            string invariantString = inUTCTime ? "IU:" : "I:";
            // Today's local date is used only to build a valid DateTime; only the time part is
            // written.
            DateTime now = DateTime.Now;
            // Out-of-range hours, minutes or seconds throw ArgumentOutOfRangeException.
            return invariantString + new DateTime(now.Year, now.Month, now.Day, hours, minutes, seconds).ToString(
                DateTimeFormatInfo.InvariantInfo.LongTimePattern, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats an invariant date in the invariant short date pattern.
        /// </summary>
        /// <param name="year">The year</param>
        /// <param name="month">The month</param>
        /// <param name="day">The day</param>
        /// <returns>An invariant date.</returns>
        public static string FormatInvariantDate(int year, int month, int day)
        {
            // Unlike the other formatters, this adds no "I:" prefix.
            return new DateTime(year, month, day).ToString(
                DateTimeFormatInfo.InvariantInfo.ShortDatePattern, CultureInfo.InvariantCulture);
        }
    }
}
