/*
 * Turns a security descriptor's self-relative bytes into SDDL text; the base class then
 * HTML-encodes it for the report or quotes it for CSV.
 */
using System.Security.AccessControl;
namespace WebAuditReport {
    /// <summary>
    /// A security descriptor in SDDL ("O:BAG:BAD:(A;;GA;;;WD)"), from its self-relative binary form.
    /// </summary>
    public class SecurityDescriptorDisplayFilter : StringDisplayFilter {
        public SecurityDescriptorDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected override string GetText(OverallReportParams param, object data) {
            byte[] bytes = data as byte[];
            if (bytes == null || bytes.Length == 0) {
                // A null value shows as an empty string; a value that is not bytes shows its own
                // ToString text.
                return base.GetText(param, data);
            }
            // All puts the owner, group, DACL and SACL in the SDDL.
            return new RawSecurityDescriptor(bytes, 0).GetSddlForm(AccessControlSections.All);
        }
    }
}
