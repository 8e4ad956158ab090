using System.Globalization;
using System.Threading;
using WebAdmin.HttpHandler;
using Xunit;

public class LocalizationScriptTests {
    [Fact]
    public void TheStringsScriptHoldsEveryStringEscapedForScript() {
        // The UI culture is restored in finally, so a change made while handling lang does not
        // reach later tests on this thread.
        CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
        try {
            var context = Web.Request("http://localhost/HttpHandler/LocalizationScript.ashx", "lang=en-US");
            new LocalizationScript().ProcessRequest(context);
            string script = Web.Output(context);
            Assert.StartsWith("var JSStrings = {", script);
            Assert.Contains("'STR_CANNOT_FIND_SERVICE_METHOD':'Cannot find the service method.'", script);
            // Values are single-quoted in the script, so an apostrophe must carry a backslash.
            Assert.Contains("'STR_DOESNT_CONTAIN':'Doesn\\'t Contain'", script);
        } finally {
            Thread.CurrentThread.CurrentUICulture = culture;
        }
    }
}
