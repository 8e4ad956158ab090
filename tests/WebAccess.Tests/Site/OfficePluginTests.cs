using System;
using System.IO;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>The Office plug-in's web service (App_Services/OfficeIntegrationService.asmx), called over SOAP as the plug-in calls it.</summary>
    [Collection("Web Access site")]
    public class OfficePluginTests {
        readonly SiteHost m_host;
        readonly WebSite m_site;

        public OfficePluginTests(WebSite site) {
            m_host = site.Host;
            m_site = site;
        }

        Reply Soap(string method, string arguments) {
            return Soap(m_host, method, arguments);
        }

        /// <summary>A call to the Office plug-in's service, as the plug-in makes it.</summary>
        internal static Reply Soap(SiteHost host, string method, string arguments) {
            return Soap(host, "App_Services/OfficeIntegrationService.asmx", "http://www.vendor.example/webservices/webaccess8/", method, arguments);
        }

        static Reply Soap(SiteHost host, string path, string ns, string method, string arguments) {
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap12:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" "
                + "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap12=\"http://www.w3.org/2003/05/soap-envelope\"><soap12:Body>"
                + "<" + method + " xmlns=\"" + ns + "\">" + arguments + "</" + method + "></soap12:Body></soap12:Envelope>";
            Reply reply = host.Service(path, "application/soap+xml; charset=utf-8; action=\"" + ns + method + "\"", envelope);
            Assert.Equal(200, reply.Status);
            return reply;
        }

        // the culture the site gives the requests of a user whose language is British English (Global.asax)
        static CultureInfo s_siteCulture;
        static void British() { s_siteCulture = Thread.CurrentThread.CurrentCulture; Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB"); }
        static void Restore() { Thread.CurrentThread.CurrentCulture = s_siteCulture; }

        [Fact]
        public void ADateThePluginSendsBackAsItReadItKeepsItsDayAndMonthOnADayFirstSite() {
            m_host.LogIn("admin", "admin");
            int document = m_host.Import(m_host.NewProjectFolder("Plug-in " + Guid.NewGuid().ToString("N")), "letter.txt", Encoding.UTF8.GetBytes("Dear"));
            string args = "<repositoryName>Repository</repositoryName><entryId>" + document + "</entryId>";
            m_host.Domain.DoCallBack(British);
            try {
                // the plug-in sends a date back in the form GetEntryMetadata gave it: month first (4 March 2024)
                Reply set = Soap("SetEntryMetadata", args + "<metadata><EmptyTemplate>false</EmptyTemplate><TemplateName>General</TemplateName><FieldValues><OPFieldValue>"
                    + "<FieldName>Document Date</FieldName><FieldType>Date</FieldType><FieldValue><anyType xsi:type=\"xsd:string\">03/04/2024 00:00:00</anyType></FieldValue>"
                    + "</OPFieldValue></FieldValues><Options>Fields Template</Options></metadata>");
                Assert.Contains("<SetEntryMetadataResult><Success>true</Success>", set.Body);
                Reply get = Soap("GetEntryMetadata", args);
                Assert.Equal("03/04/2024 00:00:00", Regex.Match(get.Body, "<FieldName>Document Date</FieldName><FieldType>Date</FieldType><FieldValue><anyType [^>]*>([^<]*)<").Groups[1].Value);
            } finally {
                m_host.Domain.DoCallBack(Restore);
            }
        }

        [Fact]
        public void GivesThePluginTheSigningImageChosenForImports() {
            m_host.LogIn("admin", "admin");
            string image = Path.Combine(Path.GetTempPath(), "signature-" + Guid.NewGuid().ToString("N") + ".png");
            byte[] png = SiteSteps.Png(40, 30);
            File.WriteAllBytes(image, png);
            try {
                Assert.Equal("{\"d\":true}", m_host.Call("SigningService", "SetImportAutoSigningSettings",
                    "{\"repository\":\"Repository\",\"certThumbprint\":\"\",\"signingComment\":\"\",\"signingImagePath\":" + SiteSteps.Q(image) + "}").Body);
                // a small PNG within the size limits is given as it is
                Reply settings = Soap("GetSettings", "<repositoryName>Repository</repositoryName>");
                Assert.Equal(Convert.ToBase64String(png), Regex.Match(settings.Body, "<ImportSigningImage>([^<]*)</ImportSigningImage>").Groups[1].Value);
            } finally {
                File.Delete(image);
            }
        }

        [Fact]
        public void APasswordEncryptedWithAKeyTheSiteNoLongerHoldsFailsTheScanningLoginsAsAWrongPasswordDoes() {
            string config = Path.Combine(m_site.Dir, "Config", "WebAccessConfig.xml");
            XDocument document = XDocument.Load(config);
            // the scanning client sends its password encrypted with the site's public key
            if (document.Root.Element("Scanning") == null) {
                document.Root.Add(new XElement("Scanning", new XAttribute("RsaLogin", "true")));
                document.Save(config);
            }
            m_host.LogIn(null, null);
            const string plugin = "http://www.docvendor.example/webservices/webaccess8/";
            Reply negotiated = Soap(m_host, "PluginService.asmx", plugin, "Negotiate", "<repository>Repository</repository><properties />");
            var siteKey = new RSACryptoServiceProvider();
            siteKey.FromXmlString(WebUtility.HtmlDecode(Regex.Match(negotiated.Body, "<PublicKey>([^<]+)</PublicKey>").Groups[1].Value));
            // the scanning client encrypts the password with the key it was given, or with one it still holds from before
            Func<RSACryptoServiceProvider, string, string> encrypt = (key, password) => Convert.ToBase64String(key.Encrypt(Encoding.UTF8.GetBytes(password), false));
            Func<string, string> errors = body => Regex.Match(body, "<Errors>(.*)</Errors>").Groups[1].Value;
            foreach (var service in new[] { new[] { "PluginService.asmx", plugin }, new[] { "ScanningService.asmx", "http://www.obnevio.com/webservices/webaccess8/" } }) {
                string login = "<repositoryName>Repository</repositoryName><userName>admin</userName><password>{0}</password>";
                Reply wrong = Soap(m_host, service[0], service[1], "Login", string.Format(login, encrypt(siteKey, "wrong")));
                Reply oldKey = Soap(m_host, service[0], service[1], "Login", string.Format(login, encrypt(new RSACryptoServiceProvider(), "admin")));
                Assert.Contains("<Success>false</Success>", wrong.Body);
                Assert.NotEmpty(errors(wrong.Body));
                Assert.Equal(errors(wrong.Body), errors(oldKey.Body));
                Assert.Contains("<Success>true</Success>", Soap(m_host, service[0], service[1], "Login", string.Format(login, encrypt(siteKey, "admin"))).Body);
            }
        }
    }
}
