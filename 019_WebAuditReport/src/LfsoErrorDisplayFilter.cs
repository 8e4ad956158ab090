using System;
using System.Globalization;
namespace WebAuditReport {
    /// <summary>
    /// The repository error code an audited operation ended with; 0 means it succeeded and shows
    /// nothing.
    /// </summary>
    public class LfsoErrorDisplayFilter : StringDisplayFilter {
        public LfsoErrorDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected override string GetText(OverallReportParams param, object data) {
            if (data == null || data is string) {
                return base.GetText(param, data);
            }
            long code = Convert.ToInt64(data, CultureInfo.InvariantCulture);
            return code == 0 ? string.Empty : "Error " + code.ToString(CultureInfo.InvariantCulture);
        }
    }
}
