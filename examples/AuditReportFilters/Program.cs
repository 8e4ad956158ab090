// Formats a few audit values of each kind through DisplayFilter.GetFilter and prints the report,
// chart and CSV forms.
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using WebAuditReport;

class Program {
    static void Main() {
        // A null domain SID is accepted for a builtin SID such as this one.
        var sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
        var sidBytes = new byte[sid.BinaryLength];
        sid.GetBinaryForm(sidBytes, 0);
        // The SID and SECDESC filters receive the binary forms written here, not the objects.
        var sd = new RawSecurityDescriptor("O:BAG:SYD:(A;;FA;;;BA)(A;;FR;;;WD)");
        var sdBytes = new byte[sd.BinaryLength];
        sd.GetBinaryForm(sdBytes, 0);
        // Each row pairs a filter type with the value given to all three of its format methods.
        var samples = new object[][] {
            new object[] { DisplayFilterType.EVENT_TYPE, DayOfWeek.Monday },
            new object[] { DisplayFilterType.HEX, unchecked((int)0x80070005) },
            new object[] { DisplayFilterType.STRING, "Smith, \"Jo\" <admin>" },
            new object[] { DisplayFilterType.LSFO_ERROR, 9013 },
            new object[] { DisplayFilterType.SID, sidBytes },
            new object[] { DisplayFilterType.SECDESC, sdBytes },
            new object[] { DisplayFilterType.BIN, new byte[] { 0xDE, 0xAD, 0xBE, 0xEF } },
            new object[] { DisplayFilterType.SEC_MASK, 0x00130003 },
            new object[] { DisplayFilterType.PATH, "\\Projects\\2026\\Plan" },
            new object[] { DisplayFilterType.ANNOTATION_TYPE, AttributeTargets.ReturnValue },
            new object[] { DisplayFilterType.FIELD_TYPE, TypeCode.DateTime },
            new object[] { DisplayFilterType.UTC_TIME, DateTime.UtcNow },
            new object[] { DisplayFilterType.DATE, DateTime.Today },
            new object[] { DisplayFilterType.CUSTOM_DATA, System.Text.Encoding.UTF8.GetBytes("custom, data") },
            new object[] { DisplayFilterType.AUTH_EVENT_SUBTYPE, StringSplitOptions.RemoveEmptyEntries },
            new object[] { DisplayFilterType.PAGE_PART, "Text" },
            new object[] { DisplayFilterType.BIG_INT, 12345678901L },
            new object[] { DisplayFilterType.DIRECTION, ConsoleKey.UpArrow },
            new object[] { DisplayFilterType.ACCESS_TYPE, System.IO.FileAccess.ReadWrite },
            new object[] { DisplayFilterType.WATERMARK, "CONFIDENTIAL" },
        };
        // One default parameter object serves every call.
        var param = new OverallReportParams();
        Console.WriteLine("type | report | chart | CSV");
        foreach (object[] sample in samples) {
            // sample[0] unboxes to DisplayFilterType only because each row's first cell holds one.
            DisplayFilter filter = DisplayFilter.GetFilter((DisplayFilterType)sample[0]);
            Console.WriteLine("{0} | {1} | {2} | {3}", sample[0], filter.FormatForReport(param, sample[1]),
                filter.FormatForChart(param, sample[1]), filter.FormatForCSV(param, sample[1]));
        }
    }
}
