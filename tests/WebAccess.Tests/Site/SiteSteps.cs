using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>Steps a user takes through the site before the job a test is about: a folder, a document, a listing.</summary>
    static class SiteSteps {
        public static string Q(string text) { return "\"" + HttpUtility.JavaScriptStringEncode(text) + "\""; }

        /// <summary>A folder made by the actions service under \Documents (or the folder of that path).</summary>
        public static int NewFolder(this SiteHost host, string name, string parentPath = "\\Documents") {
            Reply created = host.Call("ActionsWebService", "CreateNewFolder",
                "{\"repoName\":\"Repository\",\"parentFolderPath\":" + Q(parentPath) + ",\"newFolderName\":" + Q(name) + ",\"templateName\":\"\"}");
            Assert.Equal(200, created.Status);
            return int.Parse(Regex.Match(created.Body, "\"Id\":(\\d+)").Groups[1].Value);
        }

        /// <summary>The folder listing's rows: name and ID of each entry, in the order listed.</summary>
        public static List<KeyValuePair<string, int>> Listed(this SiteHost host, int folderId, string sort) {
            Reply listing = host.Call("ListingsService", "ELC_Callback", "{\"arguments\":{\"dbname\":\"Repository\",\"id\":\"" + folderId + "\",\"count\":100" + sort + "}}");
            Assert.Equal(200, listing.Status);
            int idIndex = int.Parse(Regex.Match(listing.Body, "\"idIndex\":(\\d+)").Groups[1].Value);
            return Regex.Matches(Regex.Match(listing.Body, "\"result\":\\[(.*?\\])\\]").Groups[1].Value, "\\[(.*?)\\]").Cast<Match>()
                .Select(row => Regex.Matches(row.Groups[1].Value, "\"((?:[^\"\\\\]|\\\\.)*)\"").Cast<Match>().Select(c => Regex.Unescape(c.Groups[1].Value)).ToArray())
                .Select(cells => new KeyValuePair<string, int>(cells[0], int.Parse(cells[idIndex]))).ToList();
        }

        /// <summary>Imports a file into the folder through Light/ImportAction.aspx, as its form posts it; the new document's ID.</summary>
        public static int Import(this SiteHost host, int folderId, string fileName, byte[] data) {
            string query = "db=Repository&id=" + folderId;
            Dictionary<string, string> form = host.Page("Light/ImportAction.aspx", query, null).Form();
            form["Import"] = "Import";
            Assert.Equal(302, host.Upload("Light/ImportAction.aspx", query, form, "NewFile", fileName, data).Status);
            return host.Listed(folderId, "").Single(e => e.Key == fileName).Value;
        }

        public static byte[] Png(int width, int height) {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream()) {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
