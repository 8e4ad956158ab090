using System;
using System.Globalization;
namespace WebAuditReport {
    /// <summary>
    /// A 64-bit count or size: grouped digits in the report, the number itself on a chart, plain
    /// invariant digits in CSV.
    /// </summary>
    public class BigIntFilter : DisplayFilter {
        public BigIntFilter(DisplayFilterType type) : base(type) {
        }

        public override object FormatForReport(OverallReportParams param, object data) {
            return Convert.ToInt64(data, CultureInfo.InvariantCulture).ToString("N0", param.Culture);
        }

        public override object FormatForChart(OverallReportParams param, object data) {
            return Convert.ToInt64(data, CultureInfo.InvariantCulture);
        }

        public override string FormatForCSV(OverallReportParams param, object data) {
            return Convert.ToInt64(data, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
