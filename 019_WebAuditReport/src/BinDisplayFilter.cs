using System;
namespace WebAuditReport {
    /// <summary>
    /// Binary data as hexadecimal bytes ("0A 1B 2C").
    /// </summary>
    public class BinDisplayFilter : StringDisplayFilter {
        public BinDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected override string GetText(OverallReportParams param, object data) {
            byte[] bytes = data as byte[];
            return bytes != null ? BitConverter.ToString(bytes).Replace('-', ' ') : base.GetText(param, data);
        }
    }
}
