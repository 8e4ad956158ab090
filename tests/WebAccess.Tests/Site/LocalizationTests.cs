using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Obnevio.WebAccess.Resources;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>The localized strings the site gives the browser's script.</summary>
    [Collection("Web Access site")]
    public class LocalizationTests {
        readonly SiteHost m_host;

        public LocalizationTests(WebSite site) {
            m_host = site.Host;
        }

        [Fact]
        public void SendsTheBrowserTheWholeStringTableAsAScript() {
            m_host.LogIn("admin", "admin");
            Reply script = m_host.Page("JavascriptStrings.aspx", "", null);
            Assert.Equal("application/javascript", script.ContentType);
            string body = script.Body.Trim();
            Assert.StartsWith("var StringTable = {", body);
            Assert.EndsWith("};", body);

            // one "key":"text" a line
            const string text = "\"((?:[^\"\\\\]|\\\\.)*)\"";
            // A key and a text are each a quoted string with backslash escapes, which
            // Regex.Unescape turns back; \r? allows CRLF line ends, and the comma is optional for
            // the last entry.
            Dictionary<string, string> strings = Regex.Matches(body, "^" + text + ":" + text + ",?\r?$", RegexOptions.Multiline).Cast<Match>()
                .ToDictionary(m => Regex.Unescape(m.Groups[1].Value), m => Regex.Unescape(m.Groups[2].Value));
            IEnumerable<string> keys = StringTable.GetEnglishResource().Cast<DictionaryEntry>().Concat(StringTable.GetEnglishResourceNoTranslate().Cast<DictionaryEntry>())
                .Select(e => (string)e.Key);
            // The script's keys must be exactly the keys of both English tables together, with
            // duplicates counted once.
            Assert.Equal(keys.Distinct().OrderBy(k => k), strings.Keys.OrderBy(k => k));
            Assert.Equal(StringTable.GetString("RECYCLE_BIN"), strings["RECYCLE_BIN"]);
            Assert.Equal(StringTable.GetString("_DIRECTION"), strings["_DIRECTION"]);
        }
    }
}
