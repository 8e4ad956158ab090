using System;
using System.IO;
using System.Web;
using System.Xml;
using System.Collections.Generic;
using DocusignIntegration;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess
{
    /// <summary>
    /// This is page provides an XML document with the information required for 
    /// Web browsers to add a WebAccess to their search services.
    /// </summary>
    public partial class OpenSearch : System.Web.UI.Page
    {
        /// <summary>
        /// Static, so it is shared by all requests and grows with each validated name; the lock
        /// guards it.
        /// </summary>
        private static HashSet<string> safeRepoNames = new HashSet<string>();
        private static object repoNameLock = new object();

        /// <summary>
        /// Check if requested url is referring to the valid repository name or not.
        /// Throws an exception if the repository name is not found.
        /// </summary>
        private void ValidateRepository()
        {
            string repoName = Request["db"];

            //
            // Verify the repository name
            if (!String.IsNullOrEmpty(repoName))
            {
                //
                // Make sure initial check is really safe

                bool repoNameIsSafe = false;
                lock (repoNameLock)
                {
                    repoNameIsSafe = safeRepoNames.Contains(repoName);
                }

                //
                // Check repo name

                if (!repoNameIsSafe)
                {
                    IConfiguration config = Configuration.GetConfiguration();
                    // Throws for an unknown repository, so only names that pass are cached.
                    config.ValidateRepository(repoName);

                    //
                    // Only store names of repositories that are found
                    lock (repoNameLock)
                    {
                        safeRepoNames.Add(repoName);
                    }
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ValidateRepository();

            XmlDocument document = new XmlDocument();

            //This is the namespace for the OpenSearch standard
            string openSearchNamespace = "http://a9.com/-/spec/opensearch/1.1/";
            string path = Request["path"];
            // path is required. Null fails this check, and a path without "/" makes Substring
            // throw.
            if (!Uri.IsWellFormedUriString(path, UriKind.RelativeOrAbsolute))
            {
                throw new Exception("Path value is not a valid URI string");
            }
            path = path.Substring(0, path.LastIndexOf("/"));

            XmlElement rootElement = document.CreateElement("OpenSearchDescription", openSearchNamespace);
            document.AppendChild(rootElement);

            XmlElement shortNameElement = document.CreateElement("ShortName", openSearchNamespace);
            shortNameElement.InnerText = "Obnevio: " + Request["db"];
            rootElement.AppendChild(shortNameElement);

            rootElement.AppendChild(document.CreateElement("Description", openSearchNamespace));

            XmlElement inputEncodingElement = document.CreateElement("InputEncoding", openSearchNamespace);
            inputEncodingElement.InnerText = "UTF-8";
            rootElement.AppendChild(inputEncodingElement);

            //This section specifies information about favicons.
            XmlElement imageElement = document.CreateElement("Image", openSearchNamespace);
            imageElement.SetAttribute("height", "16");
            imageElement.SetAttribute("width", "16");
            imageElement.SetAttribute("type", "image/x-icon");
            imageElement.InnerText = path + "/favicon16.ico";
            rootElement.AppendChild(imageElement);

            //This section specifies information on how to structure a search.
            XmlElement urlElement = document.CreateElement("Url", openSearchNamespace);
            urlElement.SetAttribute("type", "text/html");
            // SetAttribute escapes the "&" when the document is written. The db value is placed in
            // the URL unencoded.
            string urlTemplate = "{0}/Index.aspx?db={1}&i={2}#quicksearch={2};view=search";
            urlElement.SetAttribute("template", string.Format(urlTemplate, path, Request["db"], "{searchTerms}"));
            rootElement.AppendChild(urlElement);

            //Write the XML into a plaintext MIME type
            Response.ContentType = "text/xml";
            using (XmlWriter writer = XmlWriter.Create(Response.Output))
            {
                document.WriteTo(writer);
                writer.Flush();
            }
            
            // Ends the request so no page markup follows the XML.
            Response.End();
        }
    }
}
