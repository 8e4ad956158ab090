using System;
namespace WebAuditReport {
    /// <summary>
    /// A calendar date, with no time of day and no time-zone shift: the culture's short date in
    /// the report, "yyyy-MM-dd" in CSV.
    /// </summary>
    public class DateDisplayFilter : DateTimeDisplayFilter {
        public DateDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected override DateTime ToDate(OverallReportParams param, object data) {
            return Convert.ToDateTime(data, param.Culture).Date;
        }

        public override object FormatForReport(OverallReportParams param, object data) {
            return ToDate(param, data).ToString("d", param.Culture);
        }

        public override string FormatForCSV(OverallReportParams param, object data) {
            return ToDate(param, data).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
