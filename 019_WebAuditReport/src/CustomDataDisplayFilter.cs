using System.Text;
namespace WebAuditReport {
    /// <summary>
    /// Custom data that an application wrote into the audit log: text, or UTF-8 bytes.
    /// </summary>
    public class CustomDataDisplayFilter : StringDisplayFilter {
        public CustomDataDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected override string GetText(OverallReportParams param, object data) {
            byte[] bytes = data as byte[];
            return bytes != null ? Encoding.UTF8.GetString(bytes).TrimEnd('\0') : base.GetText(param, data);
        }
    }
}
