using System;
using System.Globalization;
namespace WebAuditReport {
    /// <summary>
    /// A number in hexadecimal, "0x" and eight digits (sixteen for a 64-bit value); a negative
    /// 32-bit value such as an HRESULT shows its unsigned bits. Bytes show as one hex string.
    /// </summary>
    public class HexDisplayFilter : StringDisplayFilter {
        public HexDisplayFilter(DisplayFilterType type) : base(type) {
        }

        protected override string GetText(OverallReportParams param, object data) {
            if (data is byte[]) {
                return "0x" + BitConverter.ToString((byte[])data).Replace("-", string.Empty);
            }
            if (data is long || data is ulong) {
                ulong value = data is long ? unchecked((ulong)(long)data) : (ulong)data;
                return "0x" + value.ToString("X16", CultureInfo.InvariantCulture);
            }
            if (data is int || data is uint || data is short || data is ushort || data is byte || data is sbyte) {
                long value = Convert.ToInt64(data, CultureInfo.InvariantCulture);
                return "0x" + unchecked((uint)value).ToString("X8", CultureInfo.InvariantCulture);
            }
            return base.GetText(param, data);
        }
    }
}
