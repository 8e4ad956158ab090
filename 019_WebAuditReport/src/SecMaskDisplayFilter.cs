using System;
using System.Collections.Generic;
using System.Globalization;
namespace WebAuditReport {
    /// <summary>
    /// An access mask: the names of its generic and standard rights, then the object-specific
    /// rights left over in hexadecimal ("Generic read, Delete, 0x00000003"); 0 is "None".
    /// </summary>
    public class SecMaskDisplayFilter : StringDisplayFilter {
        private static readonly KeyValuePair<uint, string>[] rights = {
            new KeyValuePair<uint, string>(0x80000000, "Generic read"),
            new KeyValuePair<uint, string>(0x40000000, "Generic write"),
            new KeyValuePair<uint, string>(0x20000000, "Generic execute"),
            new KeyValuePair<uint, string>(0x10000000, "Generic all"),
            new KeyValuePair<uint, string>(0x01000000, "Access system security"),
            new KeyValuePair<uint, string>(0x00100000, "Synchronize"),
            new KeyValuePair<uint, string>(0x00080000, "Write owner"),
            new KeyValuePair<uint, string>(0x00040000, "Write DAC"),
            new KeyValuePair<uint, string>(0x00020000, "Read control"),
            new KeyValuePair<uint, string>(0x00010000, "Delete")
        };

        public SecMaskDisplayFilter(DisplayFilterType type) : base(type) {
        }

        /// <summary>
        /// Null and text go to the base filter unchanged, so only numbers are read as masks.
        /// </summary>
        protected override string GetText(OverallReportParams param, object data) {
            if (data == null || data is string) {
                return base.GetText(param, data);
            }
            // Any integer type is accepted. Negative and wider values keep only their low 32 bits,
            // so -1 gives every named right and then 0x0EE00000.
            uint mask = unchecked((uint)Convert.ToInt64(data, CultureInfo.InvariantCulture));
            if (mask == 0) {
                return "None";
            }
            List<string> names = new List<string>();
            foreach (KeyValuePair<uint, string> right in rights) {
                if ((mask & right.Key) != 0) {
                    names.Add(right.Value);
                    // Each named bit is cleared, so that only the unnamed bits remain for the
                    // hexadecimal part.
                    mask &= ~right.Key;
                }
            }
            if (mask != 0) {
                names.Add("0x" + mask.ToString("X8", CultureInfo.InvariantCulture));
            }
            return string.Join(", ", names.ToArray());
        }
    }
}
