using System;
using System.Globalization;
namespace WebAuditReport {
    /// <summary>
    /// Settings of the whole report that every filter formats with: the time zone that UTC times
    /// are shown in and the culture of dates and numbers.
    /// </summary>
    public class OverallReportParams {
        public TimeZoneInfo TimeZone = TimeZoneInfo.Local;
        public CultureInfo Culture = CultureInfo.CurrentCulture;
    }
}
