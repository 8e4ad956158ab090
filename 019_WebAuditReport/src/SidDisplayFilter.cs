using System.Security.Principal;
namespace WebAuditReport {
    /// <summary>
    /// A security identifier in its string form ("S-1-5-21-..."), from its binary form.
    /// </summary>
    public class SidDisplayFilter : StringDisplayFilter {
        public SidDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected override string GetText(OverallReportParams param, object data) {
            byte[] bytes = data as byte[];
            if (bytes != null) {
                return bytes.Length == 0 ? string.Empty : new SecurityIdentifier(bytes, 0).Value;
            }
            SecurityIdentifier sid = data as SecurityIdentifier;
            return sid != null ? sid.Value : base.GetText(param, data);
        }
    }
}
