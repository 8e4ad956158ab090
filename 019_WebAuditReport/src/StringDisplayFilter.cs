using System.Web;
namespace WebAuditReport {
    /// <summary>
    /// Text: HTML-encoded in the report, plain on a chart, quoted for CSV when it holds a comma,
    /// a quote or a line break. A null value is an empty string.
    /// </summary>
    public class StringDisplayFilter : DisplayFilter {
        public StringDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected virtual string GetText(OverallReportParams param, object data) {
            return data == null ? string.Empty : data.ToString();
        }

        public override object FormatForReport(OverallReportParams param, object data) {
            return HttpUtility.HtmlEncode(GetText(param, data));
        }

        public override object FormatForChart(OverallReportParams param, object data) {
            return GetText(param, data);
        }

        public override string FormatForCSV(OverallReportParams param, object data) {
            string text = GetText(param, data);
            if (text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) {
                return text;
            }
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
