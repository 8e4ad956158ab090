using System;
using System.Globalization;
namespace WebAuditReport {
    /// <summary>
    /// A UTC time (a DateTime, or a FILETIME count) shown in the report's time zone: the culture's
    /// general date and time in the report, the DateTime on a chart, "yyyy-MM-dd HH:mm:ss" in CSV.
    /// </summary>
    public class DateTimeDisplayFilter : DisplayFilter {
        public DateTimeDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected virtual DateTime ToDate(OverallReportParams param, object data) {
            DateTime utc = data is DateTime ? (DateTime)data : DateTime.FromFileTimeUtc(Convert.ToInt64(data, CultureInfo.InvariantCulture));
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), param.TimeZone);
        }

        public override object FormatForReport(OverallReportParams param, object data) {
            return ToDate(param, data).ToString("G", param.Culture);
        }

        public override object FormatForChart(OverallReportParams param, object data) {
            return ToDate(param, data);
        }

        public override string FormatForCSV(OverallReportParams param, object data) {
            return ToDate(param, data).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
