using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>The steps the site's tests share: folders, uploads, imports and listings, as the browser client calls them.</summary>
    public abstract class SiteTestBase {
        protected readonly SiteHost Host;
        static int s_token = new Random().Next(1000, 1000000);

        protected SiteTestBase(WebSite site) {
            Host = site.Host;
        }

        protected static string Q(string text) { return "\"" + HttpUtility.JavaScriptStringEncode(text) + "\""; }

        protected static string Unique(string name) { return name + " " + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>The value of "key" in a JSON reply (a number, or a string's text).</summary>
        protected static string Value(Reply reply, string key) {
            Match m = Regex.Match(reply.Body, "\"" + key + "\":(?:\"((?:[^\"\\\\]|\\\\.)*)\"|(-?\\d+))");
            Assert.True(m.Success, key + " in " + reply.Body);
            return m.Groups[1].Success ? Regex.Unescape(m.Groups[1].Value) : m.Groups[2].Value;
        }

        protected static byte[] Png() {
            using (var bitmap = new System.Drawing.Bitmap(40, 30))
            using (var stream = new System.IO.MemoryStream()) {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        protected int NewFolder(string parentPath, string name) {
            Reply created = Host.Call("ActionsWebService", "CreateNewFolder",
                "{\"repoName\":\"Repository\",\"parentFolderPath\":" + Q(parentPath) + ",\"newFolderName\":" + Q(name) + ",\"templateName\":\"\"}");
            return int.Parse(Value(created, "Id"));
        }

        /// <summary>Uploads a file as the drop-in dialog does (Dialogs/DropInFile.aspx, under a token the browser picks); returns the token.</summary>
        protected string Upload(string fileName, byte[] data) {
            string token = Interlocked.Increment(ref s_token).ToString();
            Reply page = Host.Upload("Dialogs/DropInFile.aspx", "db=Repository&t=" + token, new Dictionary<string, string>(), "MyUploadCtrl", fileName, data);
            Assert.Contains("value=\"UPLOAD_SUCCESS\"", page.Body);
            return token;
        }

        /// <summary>Waits for an import of the import service to end; its progress.</summary>
        protected Reply WaitForImport(string importToken) {
            for (int i = 0; i < 200; i++) {
                Reply progress = Host.Call("ImportService", "CheckCompletionStatus", "{\"importToken\":" + Q(importToken) + "}");
                if (!progress.Body.Contains("\"importState\":0")) return progress;
                Thread.Sleep(25);
            }
            throw new TimeoutException(importToken);
        }

        /// <summary>Imports the upload into the folder as a drop does (ImportFileAuto); the new document's ID.</summary>
        protected int ImportAuto(int folderId, string uploadToken) {
            Reply started = Host.Call("ImportService", "ImportFileAuto", "{\"repoName\":\"Repository\",\"token\":" + Q(uploadToken) + ",\"folderId\":" + folderId + ",\"isMsgAttachment\":false}");
            return int.Parse(Value(WaitForImport(Value(started, "d")), "entryId"));
        }

        protected int ImportFile(int folderId, string fileName, byte[] data) { return ImportAuto(folderId, Upload(fileName, data)); }

        /// <summary>The rows of the folder's listing (ListingsService), each cell by the name the listing gives its column.</summary>
        protected List<Dictionary<string, string>> Rows(int folderId) {
            Reply listing = Host.Call("ListingsService", "ELC_Callback", "{\"arguments\":{\"dbname\":\"Repository\",\"id\":\"" + folderId + "\",\"count\":100}}");
            Assert.Equal(200, listing.Status);
            var columns = new Dictionary<string, int>();
            foreach (string index in new[] { "idIndex", "nameIndex", "typeIndex", "extIndex" })
                columns[index.Replace("Index", "")] = int.Parse(Regex.Match(listing.Body, "\"" + index + "\":(\\d+)").Groups[1].Value);
            string result = Regex.Match(listing.Body, "\"result\":\\[(.*?\\])\\]").Groups[1].Value;
            return Regex.Matches(result, "\\[(.*?)\\]").Cast<Match>()
                .Select(row => Regex.Matches(row.Groups[1].Value, "\"((?:[^\"\\\\]|\\\\.)*)\"").Cast<Match>().Select(c => Regex.Unescape(c.Groups[1].Value)).ToArray())
                .Select(cells => columns.ToDictionary(c => c.Key, c => cells[c.Value]))
                .ToList();
        }
    }
}
