using System;
using System.Globalization;
using System.Security.AccessControl;
using System.Security.Principal;
using WebAuditReport;
using Xunit;

public class DisplayFilterTests {
    /// <summary>
    /// A fixed UTC+2 zone without daylight saving keeps the time shifts exact. The invariant
    /// culture fixes the number and date formats.
    /// </summary>
    private readonly OverallReportParams param = new OverallReportParams {
        TimeZone = TimeZoneInfo.CreateCustomTimeZone("UTC+2", TimeSpan.FromHours(2), "UTC+2", "UTC+2"),
        Culture = CultureInfo.InvariantCulture
    };

    /// <summary>
    /// The filter shows a member name as words, so ANN_STICKY_NOTE gives "Sticky note".
    /// </summary>
    private enum AnnotationKind { ANN_HIGHLIGHT, ANN_STICKY_NOTE }

    [Fact]
    public void EachTypeFormatsItsValueForReportChartAndCsv() {
        foreach (DisplayFilterType type in Enum.GetValues(typeof(DisplayFilterType))) {
            DisplayFilter filter = DisplayFilter.GetFilter(type);
            // NULL maps to no filter, and every other type to a filter of that type.
            Assert.True(type == DisplayFilterType.NULL ? filter == null : filter.type == type, type.ToString());
        }
        DisplayFilter text = DisplayFilter.GetFilter(DisplayFilterType.STRING);
        // Report output is HTML-encoded, and chart output is left raw.
        Assert.Equal("a &lt;b&gt;, c", text.FormatForReport(param, "a <b>, c"));
        Assert.Equal("a <b>, c", text.FormatForChart(param, "a <b>, c"));
        // CSV quotes a field that holds a comma and doubles its inner quotes. A null value gives
        // an empty field.
        Assert.Equal("\"say \"\"hi\"\", c\"", text.FormatForCSV(param, "say \"hi\", c"));
        Assert.Equal("", text.FormatForCSV(param, null));
        DisplayFilter big = DisplayFilter.GetFilter(DisplayFilterType.BIG_INT);
        Assert.Equal("1,234,567", big.FormatForReport(param, 1234567L));
        // The chart gets a number widened to long, not text.
        Assert.Equal(1234567L, big.FormatForChart(param, 1234567));
        Assert.Equal("Sticky note", DisplayFilter.GetFilter(DisplayFilterType.ANNOTATION_TYPE).FormatForReport(param, AnnotationKind.ANN_STICKY_NOTE));
        // An empty path shows as the root backslash.
        Assert.Equal("\\", DisplayFilter.GetFilter(DisplayFilterType.PATH).FormatForReport(param, ""));
        // Error code 0 shows as nothing.
        Assert.Equal("", DisplayFilter.GetFilter(DisplayFilterType.LSFO_ERROR).FormatForReport(param, 0));
    }

    [Fact]
    public void HexShowsUnsignedBitsAndWidthOfTheValue() {
        DisplayFilter hex = DisplayFilter.GetFilter(DisplayFilterType.HEX);
        // The width follows the value's type: 8 digits for an int, 16 for a long, two per byte.
        Assert.Equal("0x0000002A", hex.FormatForReport(param, 42));
        // A negative value prints its unsigned bits rather than a minus sign.
        Assert.Equal("0x80004005", hex.FormatForCSV(param, unchecked((int)0x80004005)));
        Assert.Equal("0xFFFFFFFFFFFFFFFF", hex.FormatForReport(param, -1L));
        Assert.Equal("0x0AFF", hex.FormatForReport(param, new byte[] { 0x0A, 0xFF }));
        Assert.Equal("0A FF", DisplayFilter.GetFilter(DisplayFilterType.BIN).FormatForReport(param, new byte[] { 0x0A, 0xFF }));
        // Named bits are listed first and the unnamed bits follow as one hex value, so 0x80010003
        // gives two names and 0x00000003.
        Assert.Equal("Generic read, Delete, 0x00000003", DisplayFilter.GetFilter(DisplayFilterType.SEC_MASK).FormatForReport(param, unchecked((int)0x80010003)));
        // A mask with no bits set reads "None".
        Assert.Equal("None", DisplayFilter.GetFilter(DisplayFilterType.SEC_MASK).FormatForReport(param, 0));
    }

    [Fact]
    public void SidAndSecurityDescriptorComeFromTheirBinaryForm() {
        var sid = new SecurityIdentifier("S-1-5-21-1004336348-1177238915-682003330-512");
        var sidBytes = new byte[sid.BinaryLength];
        sid.GetBinaryForm(sidBytes, 0);
        Assert.Equal(sid.Value, DisplayFilter.GetFilter(DisplayFilterType.SID).FormatForReport(param, sidBytes));
        var sd = new RawSecurityDescriptor("O:BAG:BAD:(A;;GA;;;WD)");
        var sdBytes = new byte[sd.BinaryLength];
        sd.GetBinaryForm(sdBytes, 0);
        Assert.Equal("O:BAG:BAD:(A;;GA;;;WD)", DisplayFilter.GetFilter(DisplayFilterType.SECDESC).FormatForCSV(param, sdBytes));
        // Bytes that don't form a SID throw ArgumentException.
        Assert.Throws<ArgumentException>(() => DisplayFilter.GetFilter(DisplayFilterType.SID).FormatForReport(param, new byte[] { 9, 9 }));
    }

    [Fact]
    public void TimesShiftToTheReportTimeZoneAndDatesDoNot() {
        var utc = new DateTime(2026, 12, 31, 23, 30, 0, DateTimeKind.Utc);
        DisplayFilter time = DisplayFilter.GetFilter(DisplayFilterType.UTC_TIME);
        // Adding two hours moves 23:30 UTC past midnight into the next day and year.
        Assert.Equal("2027-01-01 01:30:00", time.FormatForCSV(param, utc));
        // A FILETIME long formats the same as the DateTime.
        Assert.Equal("2027-01-01 01:30:00", time.FormatForCSV(param, utc.ToFileTimeUtc()));
        Assert.Equal(new DateTime(2027, 1, 1, 1, 30, 0), time.FormatForChart(param, utc));
        // Dates are not shifted, so the UTC calendar day is kept.
        DisplayFilter date = DisplayFilter.GetFilter(DisplayFilterType.DATE);
        Assert.Equal("2026-12-31", date.FormatForCSV(param, utc));
        // The report uses the culture's short date, while CSV uses yyyy-MM-dd.
        Assert.Equal("12/31/2026", date.FormatForReport(param, utc));
    }
}
