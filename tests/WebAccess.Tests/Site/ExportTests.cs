using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>Exports as ExportDisplay.aspx starts them (with the audit reason the seed defines) and briefcases imported again.</summary>
    [Collection("Web Access site")]
    public class ExportTests : SiteTestBase {
        readonly WebSite m_site;

        public ExportTests(WebSite site) : base(site) { m_site = site; }

        /// <summary>Starts the export, gives it the seed's first export reason and waits; the token.</summary>
        string Export(string query) {
            string token = Regex.Match(Host.Page("ExportDisplay.aspx", "dialog=myDialog&r=Repository&" + query, null).Body, "exportToken = (\\d+);").Groups[1].Value;
            Assert.Contains("\"State\":1", Host.Call("ExportService", "GetExportStatus", "{\"token\":" + token + "}").Body);
            Assert.Equal("{\"d\":true}", Host.Call("ExportService", "SetAuditReason", "{\"token\":" + token + ",\"auditReasonId\":1,\"reasonComment\":\"for the auditor\"}").Body);
            for (int i = 0; i < 200 && Host.Call("ExportService", "GetExportStatus", "{\"token\":" + token + "}").Body.Contains("\"State\":2"); i++)
                Thread.Sleep(25);
            return token;
        }

        string BriefcaseOptions(bool password) {
            return Value(Host.Call("ExportService", "SetBriefcaseExportOptions", "{\"dbname\":\"Repository\",\"downloadName\":\"case\",\"applyPassword\":" + (password ? "true" : "false")
                + ",\"passwordString\":\"secret\",\"signAfterExport\":false,\"browserCanSign\":false}"), "d");
        }

        /// <summary>Uploads the briefcase and imports it into a new folder; the import's token.</summary>
        string ImportBriefcase(byte[] briefcase) {
            string target = Unique("Imported");
            NewFolder("\\Projects", target);
            return Value(Host.Call("ImportService", "ImportBriefcase", "{\"repoName\":\"Repository\",\"token\":" + Q(Upload("case.lfb", briefcase))
                + ",\"entryFolder\":" + Q("\\Projects\\" + target) + ",\"volumeId\":-1,\"autoRename\":true,\"folderConflictCheck\":-1}"), "d");
        }

        [Fact]
        public void ExportsAPdfOnceGivenAnAuditReason() {
            Host.LogIn("admin", "admin");
            int document = ImportFile(NewFolder("\\Projects", Unique("Print")), "scan.png", Png());
            Reply file = Host.Page("Dialogs/Export/GetExportFile.aspx", "token=" + Export("t=PDF&i=" + document), null);
            Assert.Equal("application/pdf", file.ContentType);
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(file.Data, 0, 4));
        }

        [Fact]
        public void ExportsAFolderAsABriefcaseAndImportsItAgain() {
            Host.LogIn("admin", "admin");
            string name = Unique("Case");
            int folder = NewFolder("\\Projects", name);
            ImportFile(folder, "scan.png", Png());
            int report = ImportFile(folder, "report.pdf", Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n"));
            string template = Regex.Match(Host.Call("MetadataService", "GetTemplates", "{\"repoName\":\"Repository\"}").Body, "\"id\":(\\d+),\"name\":\"General\"").Groups[1].Value;
            string subject = Regex.Match(Host.Call("MetadataService", "GetTemplateFields", "{\"repoName\":\"Repository\",\"templateId\":" + template + ",\"excludeFields\":[]}").Body,
                "\"id\":(\\d+),\"name\":\"Subject\"").Groups[1].Value;
            Host.Call("MetadataService", "UpdateMetadata", "{\"repoName\":\"Repository\",\"entryIds\":[" + report + "],\"changes\":{\"templateChanged\":true,\"templateId\":" + template
                + ",\"fieldChanges\":[{\"fieldId\":" + subject + ",\"values\":[\"Quarterly figures\"],\"remove\":false}]}}");

            Reply briefcase = Host.Page("Dialogs/Export/GetExportFile.aspx", "token=" + Export("t=Briefcase&i=" + folder + "&optToken=" + BriefcaseOptions(false)), null);
            Assert.Equal("application/octet-stream", briefcase.ContentType);
            string upload = Upload("case.lfb", briefcase.Data);
            Assert.Contains("<input type=\"text\" value=\"case\" name=\"InputNameTextBox\"", Host.Page("Dialogs/ImportBriefcase.aspx",
                "RepositoryName=Repository&FullPathID=" + folder + "&FileToken=" + upload + "&CurImport=1&TotalNumImport=1", null).Body);

            Reply imported = WaitForImport(ImportBriefcase(briefcase.Data));
            Assert.Contains("\"importState\":1", imported.Body);
            Assert.Equal(name, Value(imported, "entryName"));
            var rows = Rows(int.Parse(Value(imported, "entryId")));
            Assert.Equal(new[] { "report.pdf|pdf", "scan|" }, rows.Select(r => r["name"] + "|" + r["ext"]).OrderBy(n => n));
            Assert.Matches("\"templateName\":\"General\".*\"name\":\"Subject\",[^}]*\"value\":\"Quarterly figures\"", Host.Call("MetadataService", "GetMetadata",
                "{\"repoName\":\"Repository\",\"entryIds\":[" + rows.Single(r => r["ext"] == "pdf")["id"] + "],\"metadataFlags\":1}").Body);
        }

        [Fact]
        public void ABriefcaseTemplateTheRepositoryLacksWaitsForTheMatchAndIsLeftOut() {
            Host.LogIn("admin", "admin");
            var data = new MemoryStream();
            using (var zip = new ZipArchive(data, ZipArchiveMode.Create, true))
            using (var manifest = new StreamWriter(zip.CreateEntry("briefcase.xml").Open()))
                manifest.Write("<briefcase><document name=\"" + Unique("Lease") + "\" comment=\"\" template=\"Leases\"><page text=\"rent\" /></document></briefcase>");
            string token = ImportBriefcase(data.ToArray());

            Reply request = Host.Call("ImportService", "TemplateMatchRequested", "{\"token\":" + Q(token) + "}");
            for (int i = 0; i < 200 && !request.Body.Contains("Leases"); i++) {
                Thread.Sleep(25);
                request = Host.Call("ImportService", "TemplateMatchRequested", "{\"token\":" + Q(token) + "}");
            }
            Assert.Equal("{\"d\":{\"ignoreAll\":false,\"templates\":[\"Leases\"]}}", request.Body);
            Assert.Equal("{\"d\":true}", Host.Call("ImportService", "ResumeImportBriefcase", "{\"resumeToken\":" + Q(token) + ",\"configureList\":{\"ignoreAll\":true}}").Body);
            int lease = int.Parse(Value(WaitForImport(token), "entryId"));
            Assert.Contains("\"templateId\":0", Host.Call("MetadataService", "GetMetadata", "{\"repoName\":\"Repository\",\"entryIds\":[" + lease + "],\"metadataFlags\":1}").Body);
        }

        [Fact]
        public void ABriefcaseAskedForWithAPasswordIsNotMade() {
            Host.LogIn("admin", "admin");
            int folder = NewFolder("\\Projects", Unique("Secret"));
            string token = Export("t=Briefcase&i=" + folder + "&optToken=" + BriefcaseOptions(true));
            Assert.Contains("\"State\":4,\"FailMsg\":\"Briefcases are not protected with a password here.\"", Host.Call("ExportService", "GetExportStatus", "{\"token\":" + token + "}").Body);
        }

        [Fact]
        public void DownloadsTheExportedMetadataXmlAndDeletesItsTempFile() {
            Host.LogIn("admin", "admin");
            string file = Path.Combine(m_site.Dir, "temp", "4711.xml");
            File.WriteAllText(file, "<metadata />");
            Reply xml = Host.PageToItsEnd("Dialogs/Export/DownloadXMLSettings.aspx", "token=4711");
            Assert.Equal("text/xml", xml.ContentType);
            Assert.Equal("<metadata />", Encoding.UTF8.GetString(xml.Data));
            Assert.False(File.Exists(file));
        }
    }
}
