using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>What a user of the Light pages does on the way to a job: folders, imports, the actions bar, posting a form back.</summary>
    static class LightSteps {
        public static Dictionary<string, string> Fields(params string[] pairs) {
            var fields = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        /// <summary>A new folder under \Projects, by the actions service.</summary>
        public static int NewProjectFolder(this SiteHost host, string name) {
            return host.NewFolder(name, "\\Projects");
        }

        /// <summary>The ID of the entry of that name in the folder's Light listing, or 0.</summary>
        public static int IdIn(this SiteHost host, int folderId, string name) {
            Match link = Regex.Match(host.Page("Light/FolderListing.aspx", "db=Repository&id=" + folderId, null).Body,
                "id=(\\d+)\">&lrm;" + Regex.Escape(HttpUtility.HtmlEncode(name)) + "&lrm;</a>");
            return link.Success ? int.Parse(link.Groups[1].Value) : 0;
        }

        /// <summary>The folder listing posted with the entry checked and the action chosen in its actions bar: the page that opens.</summary>
        public static Reply Act(this SiteHost host, int folderId, int entryId, string action) {
            string query = "db=Repository&id=" + folderId;
            Dictionary<string, string> form = host.Page("Light/FolderListing.aspx", query, null).Form();
            if (entryId != 0) form["SelectedEntries"] = entryId.ToString();
            form["ActionsBar$ActionsList"] = action;
            form["ActionsBar$ActionButton"] = "Go";
            Reply reply = host.Page("Light/FolderListing.aspx", query, form);
            // the site host's response goes on after a transfer, where the server's ends
            int end = reply.Body.IndexOf("</html>");
            if (end >= 0) reply.Body = reply.Body.Substring(0, end + "</html>".Length);
            return reply;
        }

        /// <summary>The document's electronic file, downloaded by the listing's link to the Light export page.</summary>
        public static byte[] Download(this SiteHost host, int folderId, int documentId) {
            Reply export = host.Page("Light/ExportAction.aspx", "db=Repository&id=" + documentId + "&start=1", null);
            Reply ready = host.Post(export, Fields("ExportType", "4", "DownloadFile", "Download file"));
            Assert.StartsWith("/Dialogs/Export/GetExportFile.aspx?", ready.Location);
            return host.Page("Dialogs/Export/GetExportFile.aspx", ready.Location.Substring(ready.Location.IndexOf('?') + 1), null).Data;
        }

        /// <summary>The page's form posted back where it points, with those fields changed.</summary>
        public static Reply Post(this SiteHost host, Reply page, Dictionary<string, string> fields) {
            string query, path = FormAction(page, out query);
            Dictionary<string, string> form = page.Form();
            foreach (KeyValuePair<string, string> field in fields) form[field.Key] = field.Value;
            return host.Page(path, query, form);
        }

        /// <summary>The site path and query the page's form posts to (a relative action is beside the Light pages).</summary>
        public static string FormAction(Reply page, out string query) {
            string action = HttpUtility.HtmlDecode(Regex.Match(page.Body, "<form method=\"post\" action=\"([^\"]*)\"").Groups[1].Value);
            int mark = action.IndexOf('?');
            query = mark < 0 ? "" : action.Substring(mark + 1);
            string path = mark < 0 ? action : action.Substring(0, mark);
            return path.StartsWith("/") ? path.Substring(1) : "Light/" + path;
        }

        /// <summary>The text of the page's error message, or null.</summary>
        public static string Error(this Reply page) {
            Match error = Regex.Match(page.Body, "<div id=\"ErrorMessage\">([^<]*)</div>");
            return error.Success ? HttpUtility.HtmlDecode(error.Groups[1].Value) : null;
        }
    }
}
