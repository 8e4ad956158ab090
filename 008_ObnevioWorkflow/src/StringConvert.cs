/*
 * Turns numbers, enums, booleans, dates, time spans, byte counts, day numbers and task-scheduler
 * flag values into the text the designer shows, mostly in the current culture. Each method stands
 * alone, with no shared state and no required call order. The day and month methods read flag
 * values by their lowest set bit, and the week and size methods use fixed English words.
 */
using System;
using System.Globalization;
using Obnevio.Project.TaskScheduler;

namespace Obnevio.Workflow
{
    /// <summary>
    /// Values written as the designer shows them: in the current culture, enums by their display
    /// names.
    /// </summary>
    public static class StringConvert
    {
        public static string GetString(int value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        public static string GetString(long value)
        {
            return value.ToString(CultureInfo.CurrentCulture);
        }

        public static string GetString(Enum value)
        {
            return AttributeHelper.GetEnumDisplayName(value);
        }

        public static string GetYesNoString(bool value)
        {
            return value ? CommonWorkflowStrings.Yes : CommonWorkflowStrings.No;
        }

        public static string GetDateTimeString(DateTime value)
        {
            // The "G" pattern includes seconds, while "g" below is the same short pattern without
            // them and "t" gives the short time only.
            return value.ToString("G", CultureInfo.CurrentCulture);
        }

        public static string GetShortDateTimeString(DateTime value)
        {
            return value.ToString("g", CultureInfo.CurrentCulture);
        }

        public static string GetShortDateTimeStringWithSeconds(DateTime value, CultureInfo culture)
        {
            return value.GetShortDateTimeStringWithSeconds(culture);
        }

        public static string GetTimeString(DateTime value)
        {
            return value.ToString("t", CultureInfo.CurrentCulture);
        }

        public static string ConvertTimeSpanToLongString(TimeSpan value)
        {
            return CommonWorkflowSR.Convert.ConvertTimeSpanToLongString(value, 4, false);
        }

        /// <summary>
        /// A file size in bytes, KB, MB or GB, for example "1.5 MB".
        /// </summary>
        public static string GetSizeString(long bytes)
        {
            string[] units = { "bytes", "KB", "MB", "GB", "TB" };
            double size = bytes;
            int unit = 0;
            // Each pass divides by 1024 and moves up one unit, stopping at TB. For example,
            // 1572864 becomes 1536 KB, then 1.5 MB. Zero or negative counts skip the loop and stay
            // in bytes.
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            // Bytes are shown without decimals, and larger units with at most one decimal. Because
            // "0.#" drops a zero fraction, 1024 shows as "1 KB".
            return string.Format(CultureInfo.CurrentCulture, unit == 0 ? "{0:0} {1}" : "{0:0.#} {1}", size, units[unit]);
        }

        /// <summary>
        /// The day of the month as an ordinal: "1st", "2nd", "3rd", "4th"...
        /// </summary>
        public static string GetDayOfMonth(int day)
        {
            string suffix = "th";
            // Days ending in 11 to 13 keep "th": 112 has 12 as its last two digits, so it gives
            // "112th", while 21 gives "21st".
            if (day % 100 < 11 || day % 100 > 13)
            {
                switch (day % 10)
                {
                    case 1: suffix = "st"; break;
                    case 2: suffix = "nd"; break;
                    case 3: suffix = "rd"; break;
                }
            }
            return day.ToString(CultureInfo.CurrentCulture) + suffix;
        }

        /// <summary>
        /// The name of the (first) day in the value, in the current culture.
        /// </summary>
        public static string GetDayOfTheWeekString(DaysOfTheWeek day)
        {
            // Bit i is read as DayOfWeek i, with Sunday as 0. Value 6 sets bits 1 and 2 and
            // returns Monday. A value with none of the low seven bits set returns an empty string.
            for (int i = 0; i < 7; i++)
            {
                if (((int)day & (1 << i)) != 0)
                {
                    return CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)i);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The name of the (first) month in the value, in the current culture.
        /// </summary>
        public static string GetMonthString(MonthsOfTheYear month)
        {
            // Bit i names month i + 1, so value 4 (bit 2) gives March. Bits above the twelfth are
            // ignored.
            for (int i = 0; i < 12; i++)
            {
                if (((int)month & (1 << i)) != 0)
                {
                    return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(i + 1);
                }
            }
            return string.Empty;
        }

        public static string GetWhichWeekString(WhichWeek week)
        {
            switch (week)
            {
                case WhichWeek.FirstWeek: return "First";
                case WhichWeek.SecondWeek: return "Second";
                case WhichWeek.ThirdWeek: return "Third";
                case WhichWeek.FourthWeek: return "Fourth";
                // Any other value, including a combination of flags, reads "Last".
                default: return "Last";
            }
        }
    }
}
