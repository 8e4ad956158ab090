using System.Globalization;
using System.Threading;
using Obnevio.WebAccess.Resources;
using Xunit;

public class StringTableTests {
    [Fact]
    public void FindsNeutralTextAndReturnsTheIdForAMissingKey() {
        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        Assert.Equal("Polygon Properties", StringTable.GetString("POLYGON_PROPERTIES"));
        Assert.Equal("ltr", StringTable.GetString("_DIRECTION"));
        // Asking for "de" still yields the neutral text when no German text is found.
        Assert.Equal("Polygon Properties", StringTable.GetString("POLYGON_PROPERTIES", "de"));
        // A missing key comes back unchanged, with or without a leading underscore, and from the
        // error table too.
        Assert.Equal("NO_SUCH_KEY", StringTable.GetString("NO_SUCH_KEY"));
        Assert.Equal("_NO_SUCH_KEY", StringTable.GetString("_NO_SUCH_KEY", "en"));
        Assert.Equal("LFERR_NO_SUCH_CODE", StringTable.GetErrorString("LFERR_NO_SUCH_CODE"));
    }
}
