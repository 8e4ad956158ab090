/*
 * Streams one volume's checksum report as a downloadable CSV file. ProcessRequest reads server,
 * repository, field, guid and id from the request and sets the UI culture from the session's
 * profile language. It asks GetContentVerfication which checks to export, then gets the volume
 * object through the session's connection cache. It puts a header row above the volume's
 * additional info when there is any, appends the report for the chosen checks, and writes the
 * result after a byte order mark.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;

namespace WebAdmin.HttpHandler
{
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [WebService(Namespace = "http://tempuri.org/")]
    public class ExportVolumeContentVerification : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Looks up the session's cached connection for this server and repository, and returns
        /// that connection's volume object.
        /// </summary>
        private IVolume GetVolumeHandler(string serverName, string repoName, HttpSessionState session)
        {
            IRepositoryConnection connection = ConnectionCache.GetCurrent(session).GetConnection(serverName, repoName, session);
            return connection.Volume();
        }

        public void ProcessRequest(HttpContext context)
        {
            string serverName = context.Request["server"];
            string repoName = context.Request["repository"];
            string field = context.Request["field"];
            string guid = context.Request["guid"];
            // int.Parse throws on a missing or non-numeric id, before any response header is set.
            int volumeId = int.Parse(context.Request["id"]);

            Thread.CurrentThread.CurrentUICulture = new CultureInfo(new SessionCache(context.Session).GetProfileHelper().Language);
            context.Response.ContentType = "application/octet-stream";
            context.Response.Charset = "utf-8";

            // An empty or missing field selects all nine checks, and a known key selects one. A
            // field matching no key gives an empty array, and indexing it on the next line then
            // throws. Several checks name the file after the generic checksum title; a single
            // check names it after its own title.
            WebVolumeContentVerfication[] verifications = GetContentVerfication(field);
            string fileName = verifications.Length > 1 ? WebAdminResources.Properties.Resources.STR_CALCULATE_DATA_CHECKSUMS : verifications[0].Title;
            fileName += ".csv";
            // older IE versions need an url encoded file name
            if (context.Request.UserAgent.ToLower().IndexOf("msie") > -1)
            {
                // UrlEncode turns spaces into '+', which the header line turns back into spaces:
                // "Image Files.csv" becomes "Image+Files.csv" and then "Image Files.csv" again.
                fileName = HttpUtility.UrlEncode(fileName);
            }
            context.Response.AddHeader("Content-Disposition", "attachment;filename=\"" + fileName.Replace("+", " ") + "\"");

            // The cast gives access to the two report methods; any other IVolume implementation
            // makes it throw InvalidCastException.
            RepAccessInterface.VolumeHandler volumeHandler = (RepAccessInterface.VolumeHandler)GetVolumeHandler(serverName, repoName, context.Session);
            string report = volumeHandler.GetChecksumReportAddtionInfo(volumeId);
            // The five-column header row is added only when additional info exists; without it,
            // the file starts directly with the checksum report.
            if (!string.IsNullOrEmpty(report))
            {
                List<string> headers = new List<string>();
                headers.Add(WebAdminResources.Properties.Resources.STR_SERVER);
                headers.Add(WebAdminResources.Properties.Resources.STR_VERSION);
                headers.Add(WebAdminResources.Properties.Resources.STR_REPOSITORY);
                headers.Add(WebAdminResources.Properties.Resources.STR_VOLUME);
                headers.Add(WebAdminResources.Properties.Resources.STR_DATE);
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(string.Join(",", headers.ToArray()));
                report = builder.ToString() + report;
            }
            report += volumeHandler.GetChecksumReport(guid, verifications);

            // byte order mark so spreadsheet applications detect the encoding
            context.Response.Write('\uFEFF');
            context.Response.Write(report);
        }

        /// <summary>
        /// Each table row pairs a property name with its localized title. Keys match by exact,
        /// case-sensitive equality, and results keep table order: "ImageFilesMissingData" yields
        /// one entry, while null or "" yields all nine.
        /// </summary>
        private WebVolumeContentVerfication[] GetContentVerfication(string key)
        {
            string[,] properties = new string[,]
            {
                { "ElectronicFileMismatches", WebAdminResources.Properties.Resources.STR_ELECTRONIC_FILES_MISMATCHES },
                { "ElectronicFilesMissingChecksum", WebAdminResources.Properties.Resources.STR_ELECTRONIC_FILES_MISSING_CHECKSUM },
                { "ElectronicFilesMissingData", WebAdminResources.Properties.Resources.STR_ELECTRONIC_FILES_MISSING_DATA },
                { "ImageFileMismatches", WebAdminResources.Properties.Resources.STR_IMAGE_FILES_MISMATCHES },
                { "ImageFilesMissingChecksum", WebAdminResources.Properties.Resources.STR_IMAGE_FILES_MISSING_CHECKSUM },
                { "ImageFilesMissingData", WebAdminResources.Properties.Resources.STR_IMAGE_FILES_MISSING_DATA },
                { "AttachmentFileMismatches", WebAdminResources.Properties.Resources.STR_ATTACHMENT_FILES_MISMATCHES },
                { "AttachmentFilesMissingChecksum", WebAdminResources.Properties.Resources.STR_ATTACHMENT_FILES_MISSING_CHECKSUM },
                { "AttachmentFilesMissingData", WebAdminResources.Properties.Resources.STR_ATTACHMENT_FILES_MISSING_DATA }
            };

            List<WebVolumeContentVerfication> result = new List<WebVolumeContentVerfication>();
            for (int i = 0; i < properties.GetLength(0); i++)
            {
                // an empty key exports all the checks
                if (string.IsNullOrEmpty(key) || properties[i, 0] == key)
                {
                    result.Add(new WebVolumeContentVerfication() { PropertyName = properties[i, 0], Title = properties[i, 1] });
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// False makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
