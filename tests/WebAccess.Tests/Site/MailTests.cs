using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Obnevio.WebAccess.Resources;
using Xunit;
using static WebAccess.Tests.SiteJobs.LightSteps;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>
    /// The SMTP sink ./build.sh start webaccess runs (Debian's python3-aiosmtpd), on a free port of this machine that the
    /// site's mail settings are pointed at; it keeps each message as a file.
    /// </summary>
    public sealed class MailSink : IDisposable {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "WebAccessMail-" + Guid.NewGuid().ToString("N"));
        public readonly int Port;
        readonly Process m_sink;

        public MailSink() {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 asks the system for a free port, which is released again so the sink can bind
            // it.
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The Mailbox handler keeps the messages as a maildir in Folder, so new messages land
            // under its "new" folder.
            m_sink = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + Port + " -c aiosmtpd.handlers.Mailbox " + Folder) { UseShellExecute = false });
            // Waits up to 100 tries of 100 ms, about 10 seconds, for the sink to accept a
            // connection; if it never does, the constructor returns anyway.
            for (int i = 0; i < 100 && !Listening(); i++) Thread.Sleep(100);
        }

        bool Listening() {
            try {
                using (var client = new TcpClient()) { client.Connect(IPAddress.Loopback, Port); return true; }
            } catch (SocketException) {
                return false;
            }
        }

        /// <summary>The messages received so far whose text holds that subject.</summary>
        public string[] Messages(string subject) {
            string received = Path.Combine(Folder, "new");
            // "new" does not exist until a message arrives, so nothing received yet gives an empty
            // array.
            return Directory.Exists(received) ? Directory.GetFiles(received).Select(File.ReadAllText).Where(m => m.Contains("Subject: " + subject)).ToArray() : new string[0];
        }

        public void Dispose() {
            m_sink.Kill();
            m_sink.WaitForExit(5000);
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>Email from the Light page and from the full client's email basket.</summary>
    [Collection("Web Access site")]
    public class MailTests : IClassFixture<MailSink> {
        readonly SiteHost m_host;
        readonly MailSink m_sink;

        public MailTests(WebSite site, MailSink sink) {
            m_host = site.Host;
            m_sink = sink;
            // the site's mail settings, as they ship, with this sink's port
            string config = Path.Combine(site.Dir, "Config", "WebAccessConfig.xml");
            XDocument document = XDocument.Load(config);
            // The config file is written only when its port differs, so it is rewritten once per
            // sink, not once per test.
            if ((string)document.Root.Element("MailSettings").Attribute("Port") != sink.Port.ToString()) {
                // The port is changed only when the configured host is localhost, where the sink
                // listens.
                Assert.Equal("localhost", (string)document.Root.Element("MailSettings").Attribute("Host"));
                document.Root.Element("MailSettings").SetAttributeValue("Port", sink.Port);
                document.Save(config);
            }
        }

        [Fact]
        public void SendsTheCheckedDocumentWithItsFileFromTheLightPage() {
            m_host.LogIn("jdoe", "jdoe");
            string subject = "Figures " + Guid.NewGuid().ToString("N");
            int folder = m_host.NewProjectFolder("Mail " + Guid.NewGuid().ToString("N")), document = m_host.Import(folder, "figures.csv", Encoding.UTF8.GetBytes("a,b\n1,2\n"));

            Reply email = m_host.Act(folder, document, "EmailAction");
            Assert.Contains("type=\"radio\" name=\"SendType\" checked=\"checked\"", email.Body);
            Reply sent = m_host.Post(email, Fields("hfTo", "boss@example.com", "hfSubject", subject, "SendType", "SendFiles", "SendEmail", "Send"));
            Assert.Contains(StringTable.GetString("EMAIL_SUCCESSFULLY_SENT"), sent.Body);

            // The GUID in the subject means exactly one message can match.
            string message = m_sink.Messages(subject).Single();
            Assert.Contains("To: boss@example.com", message);
            Assert.Contains("filename=figures.csv", message);
            // The attachment is in the message base64-encoded.
            Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("a,b\n1,2\n")), message);
        }

        [Fact]
        public void RefusesAnAddressThatIsNone() {
            m_host.LogIn("jdoe", "jdoe");
            int folder = m_host.NewProjectFolder("Mail " + Guid.NewGuid().ToString("N")), document = m_host.Import(folder, "notes.txt", Encoding.UTF8.GetBytes("notes"));

            // "nobody" is not an address, so the send is refused and nothing reaches the sink.
            Reply refused = m_host.Post(m_host.Act(folder, document, "EmailAction"), Fields("hfTo", "nobody", "hfSubject", "Never sent", "SendEmail", "Send"));
            Assert.Equal(string.Format(StringTable.GetString("EMAIL_SEND_FAILED_FORMATTER"),
                StringTable.GetString("VALID_DATA_IN_X_FIELDS_REQUIRED") + " '" + StringTable.GetString("TO_PROMPT") + "'"), refused.Error());
            Assert.Empty(m_sink.Messages("Never sent"));
        }

        [Fact]
        public void SendsTheEmailBasketThroughTheSite() {
            m_host.LogIn("jdoe", "jdoe");
            string subject = "Basket " + Guid.NewGuid().ToString("N");
            int document = m_host.Import(m_host.NewProjectFolder("Mail " + Guid.NewGuid().ToString("N")), "letter.txt", Encoding.UTF8.GetBytes("Dear customer"));
            // The document goes into the email basket through its web service, with no page
            // ranges, file or version choices.
            m_host.Call("EmailBasketService", "UpdateEmailBasket", "{\"repoName\":\"Repository\",\"entryIds\":\"" + document + "\",\"pageRangeListString\":\"\",\"isEdocString\":\"\",\"versionString\":\"\"}");

            Reply basket = m_host.Page("Dialogs/EmailBasket.aspx", "r=Repository", null);
            Assert.DoesNotContain(StringTable.GetString("WEB_ACCESS_NOT_CONFIGURED_SEND_EMAIL"), basket.Body);
            var form = basket.Form();
            // The fields are set on the page's own form, so its hidden fields are posted with
            // them.
            foreach (var field in Fields("AttachmentType", "filesRadio", "MailClient", "DoNotUseOutlook", "hfTo", "boss@example.com", "hfSubject", subject, "hfMessage", "see attached", "SubmitButton", "Send"))
                form[field.Key] = field.Value;
            Reply sent = m_host.Page("Dialogs/EmailBasket.aspx", "r=Repository", form);
            Assert.Contains(StringTable.GetString("EMAIL_SUCCESSFULLY_SENT"), sent.Body);
            Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("Dear customer")), m_sink.Messages(subject).Single());
        }
    }
}
