using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Web;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>How the documents of an email travel.</summary>
    public enum EmailAttachmentType
    {
        /// <summary>As links to the documents in Web Access.</summary>
        Links,
        /// <summary>As one attachment per file.</summary>
        Files,
        /// <summary>As one zip attachment.</summary>
        Zip
    }

    /// <summary>The part of a document an attachment carries.</summary>
    public enum AttachmentParts
    {
        None,
        EDoc,
        Image,
        Text
    }

    /// <summary>A document in the email basket.</summary>
    public class EmailAttachmentInfo
    {
        public EmailAttachmentInfo(string repositoryName, int documentId, AttachmentParts parts)
        {
            this.repositoryName = repositoryName;
            documentID = documentId;
            // Exactly one flag is set for EDoc, Image or Text. None sets no flag, and Export then
            // yields no file.
            attachEDoc = parts == AttachmentParts.EDoc;
            attachImage = parts == AttachmentParts.Image;
            attachText = parts == AttachmentParts.Text;
            imagePages = new int[0];
            versions = -1;
        }

        public int attachmentID;
        public string repositoryName;
        public int documentID;
        public string documentName;
        public bool attachEDoc;
        public bool attachImage;
        public bool attachText;
        public int[] imagePages;
        public int pageCount;
        /// <summary>The pages sent, e.g. "1-3,5" (all pages when empty).</summary>
        public string pageRange;
        /// <summary>The version sent (-1: the current document).</summary>
        public int versions;
        public string iconPath;
        /// <summary>Whether the link opens the document in the browser (rather than its electronic file).</summary>
        public bool openBrowser = true;

        /// <summary>How many pages are sent.</summary>
        public int pagesSelected
        {
            get
            {
                // Precedence is the picked image pages, then pageRange, then every page.
                if (imagePages != null && imagePages.Length > 0)
                {
                    return imagePages.Length;
                }
                return string.IsNullOrEmpty(pageRange) ? pageCount : RangeTokenizer.GetPages(pageRange).Count;
            }
        }
    }

    /// <summary>The link an email gives for a document: the page and the part after "#".</summary>
    public class LinkUrlObject
    {
        public string baseUrl;
        public string hashValue;
    }

    public static class EmailHelper
    {
        /// <summary>Whether the mail server and reply address are set (a message can be sent).</summary>
        public static bool IsValidMailSetings(string host, string replyEmail)
        {
            return !string.IsNullOrEmpty(host) && StringUtil.IsValidEmail(replyEmail);
        }
    }
}

namespace Obnevio.WebAccess.Common
{
    /// <summary>
    /// The email basket of a session: the documents collected to be sent, and sending them by
    /// SMTP (or as a message file for the user's own mail program).
    /// </summary>
    public class EmailBasketManager
    {
        /// <summary>
        /// One basket per session. Each list is guarded by a lock on itself.
        /// </summary>
        readonly List<EmailAttachmentInfo> m_attachments = new List<EmailAttachmentInfo>();
        readonly Dictionary<int, MailMessage> m_deferred = new Dictionary<int, MailMessage>();
        /// <summary>
        /// Attachment IDs and deferred-mail tokens both come from this counter through a
        /// pre-increment, so neither is ever 0. SendEmail returns 0 to mean the mail was sent.
        /// </summary>
        int m_nextId;

        public EmailAttachmentType AttachmentType { get; set; }
        public WA_Document_Format DocumentFormat { get; set; }
        public string Password { get; set; }
        /// <summary>The logon profile put into links.</summary>
        public string Profile { get; set; }
        public string AuditReason { get; set; }
        public string AuditComment { get; set; }
        public string SerializedSelectedWatermarks { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }

        public EmailBasketManager()
        {
            DocumentFormat = WA_Document_Format.PDF;
            AttachmentType = EmailAttachmentType.Files;
        }

        public static EmailBasketManager GetManager(HttpSessionState session)
        {
            return WebAccessSession.GetSessionObject(session).EmailBasketManager;
        }

        public ICollection<EmailAttachmentInfo> GetAttachments()
        {
            lock (m_attachments)
            {
                // Returns a copy, so callers can enumerate it without holding the lock.
                return m_attachments.ToList();
            }
        }

        public void AddAttachment(EmailAttachmentInfo attachment)
        {
            lock (m_attachments)
            {
                // An entry with the same document, version and repository (compared
                // case-insensitively) is replaced. The new entry gets a fresh ID, so the old ID
                // stops working.
                m_attachments.RemoveAll(a => a.documentID == attachment.documentID && a.versions == attachment.versions
                    && string.Equals(a.repositoryName, attachment.repositoryName, StringComparison.OrdinalIgnoreCase));
                attachment.attachmentID = ++m_nextId;
                m_attachments.Add(attachment);
            }
        }

        public bool DeleteAttachment(int attachmentId)
        {
            lock (m_attachments)
            {
                return m_attachments.RemoveAll(a => a.attachmentID == attachmentId) > 0;
            }
        }

        public bool ClearAttachments()
        {
            lock (m_attachments)
            {
                m_attachments.Clear();
            }
            return true;
        }

        /// <summary>Sends only the given image pages of an attachment.</summary>
        public bool ModifyRange(int attachmentId, int[] pages)
        {
            lock (m_attachments)
            {
                EmailAttachmentInfo attachment = m_attachments.FirstOrDefault(a => a.attachmentID == attachmentId);
                if (attachment == null)
                {
                    return false;
                }
                // Null clears the picked pages. pageRange is rebuilt from the same list, so both
                // stay in step.
                attachment.imagePages = pages ?? new int[0];
                attachment.pageRange = RangeTokenizer.ConvertListToRange(attachment.imagePages);
                return true;
            }
        }

        /// <summary>Whether an image attachment sends more pages than a PDF may hold.</summary>
        public bool SomeExceededPageLimit()
        {
            // Only image attachments are held to the PDF limit. Electronic files and text are not.
            return GetAttachments().Any(a => a.attachImage && a.pagesSelected > Configuration.PDFPageLimit);
        }

        /// <summary>
        /// Puts documents into the basket: comma-separated IDs, with their page ranges
        /// (";"-separated), whether to send the electronic file, and their versions.
        /// </summary>
        public static void UpdateAttachmentList(string repositoryName, string entryIds, string pageRanges, string isEdoc, string versions, HttpSessionState session)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            LFDatabase database = webAccessSession.ConnectionManager.GetRepositoryByName(repositoryName);
            // Empty IDs are dropped, but the other lists keep their empty items. The lists line up
            // by position with the IDs only when entryIds has no empty items.
            string[] ids = (entryIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Ranges are split on ";" because a single range itself holds commas, as in "1-3,5".
            string[] ranges = (pageRanges ?? "").Split(';');
            string[] edocs = (isEdoc ?? "").Split(',');
            string[] versionList = (versions ?? "").Split(',');
            EmailBasketManager manager = webAccessSession.EmailBasketManager;
            for (int i = 0; i < ids.Length; i++)
            {
                // A non-numeric ID throws. Documents before it have already been added.
                ILFEntry entry = (ILFEntry)database.GetEntryByID(int.Parse(ids[i]));
                if (entry is ILFShortcut)
                {
                    // A shortcut is replaced by the entry it points to, so the target's ID is
                    // stored.
                    entry = (ILFEntry)((ILFShortcut)entry).EntryReferenced;
                }
                LFDocument document = entry as LFDocument;
                if (document == null)
                {
                    // Folders and other non-documents are skipped without notice.
                    continue;
                }
                int version;
                // A missing or non-numeric version means -1, the current document.
                if (i >= versionList.Length || !int.TryParse(versionList[i], out version))
                {
                    version = -1;
                }
                // The electronic file is used only when asked for and present. Otherwise the first
                // available of image, then text, then nothing is used.
                bool edoc = i < edocs.Length && StringUtil.IsYesTrueOrOne(edocs[i]) && !document.ElectFile.IsEmpty;
                LFDocumentPageStats stats = document.PageStats;
                AttachmentParts parts = edoc ? AttachmentParts.EDoc : stats.ImageCount > 0 ? AttachmentParts.Image : stats.TextCount > 0 ? AttachmentParts.Text : AttachmentParts.None;
                EmailAttachmentInfo attachment = new EmailAttachmentInfo(repositoryName, document.ID, parts)
                {
                    documentName = version > 0 ? StringUtil.GetNameWithVersion(document.Name, version) : document.Name,
                    pageCount = stats.PageCount,
                    pageRange = i < ranges.Length ? ranges[i] : null,
                    versions = version
                };
                manager.AddAttachment(attachment);
            }
        }

        /// <summary>The bytes the attachments would send.</summary>
        public static long GetAttachmentSize(HttpSessionState session)
        {
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            long size = 0;
            foreach (EmailAttachmentInfo attachment in GetManager(session).GetAttachments())
            {
                try
                {
                    LFDocument document = (LFDocument)webAccessSession.ConnectionManager.GetRepositoryByName(attachment.repositoryName).GetEntryByID(attachment.documentID);
                    if (attachment.attachEDoc)
                    {
                        // An electronic file counts whole, whatever page range is set.
                        size += document.ElectFile.ReadStream.DataLength;
                        continue;
                    }
                    LFDocumentPages pages = document.Pages;
                    IEnumerable<int> numbers = string.IsNullOrEmpty(attachment.pageRange) ? Enumerable.Range(1, pages.Count) : RangeTokenizer.GetPages(attachment.pageRange);
                    // Page numbers outside 1..Count add nothing.
                    foreach (int number in numbers.Where(n => n >= 1 && n <= pages.Count))
                    {
                        // These are the sizes of the stored pages, not of the exported file.
                        size += attachment.attachImage ? pages[number].ImageSize : pages[number].TextSize;
                    }
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    // a document that cannot be read adds nothing
                }
            }
            return size;
        }

        /// <summary>
        /// Sends the basket. Attachments that cannot be read hold the message back: it is then kept
        /// under the returned token (see <see cref="SendDeferredEmail"/>); 0 means it was sent.
        /// </summary>
        public static int SendEmail(string repositoryName, HttpRequest request, HttpSessionState session, out int notExported)
        {
            EmailBasketManager manager = GetManager(session);
            MailMessage message = manager.Compose(request, session, out notExported);
            // When any attachment failed, the message is held back and the basket kept. The caller
            // decides through SendDeferredEmail or DeleteDeferredEmail.
            if (notExported > 0)
            {
                lock (manager.m_deferred)
                {
                    int token = ++manager.m_nextId;
                    manager.m_deferred[token] = message;
                    return token;
                }
            }
            Send(message);
            // The basket is cleared only after Send returns, so a failed send keeps it.
            manager.ClearAttachments();
            return 0;
        }

        public static bool SendDeferredEmail(int token, HttpSessionState session)
        {
            EmailBasketManager manager = GetManager(session);
            MailMessage message;
            lock (manager.m_deferred)
            {
                if (!manager.m_deferred.TryGetValue(token, out message))
                {
                    return false;
                }
                // The token is removed before sending, so it works only once. If Send then throws,
                // the message is gone but the basket stays.
                manager.m_deferred.Remove(token);
            }
            Send(message);
            manager.ClearAttachments();
            return true;
        }

        public static bool DeleteDeferredEmail(int token, HttpSessionState session)
        {
            EmailBasketManager manager = GetManager(session);
            lock (manager.m_deferred)
            {
                return manager.m_deferred.Remove(token);
            }
        }

        /// <summary>
        /// Writes the basket as a message file (.eml) the user opens in a mail program; returns the
        /// export token it is downloaded with.
        /// </summary>
        public static int GenerateMsgFile(string repositoryName, HttpRequest request, HttpSessionState session, out int missingPages)
        {
            EmailBasketManager manager = GetManager(session);
            // Attachments that fail are left out of the file and only counted. Nothing is
            // deferred, and the basket is kept.
            MailMessage message = manager.Compose(request, session, out missingPages);
            // A fresh directory per call, so Single below finds exactly the file just written.
            string directory = Path.Combine(Configuration.GetTempDirectoryPath(), "mail_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            using (SmtpClient writer = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = directory })
            {
                if (message.From == null)
                {
                    // SmtpClient.Send throws without a sender. This placeholder is used only when
                    // no reply address is configured.
                    message.From = new MailAddress("webaccess@localhost");
                }
                writer.Send(message);
            }
            string file = Directory.GetFiles(directory).Single();
            return ExportServiceManager.Instance.AddFile(file, string.IsNullOrEmpty(message.Subject) ? "Message" : message.Subject, ".eml", "message/rfc822");
        }

        static void Send(MailMessage message)
        {
            MailSettings settings = Configuration.GetConfiguration().MailSettings;
            using (SmtpClient client = new SmtpClient(settings.Host, settings.Port))
            {
                client.Timeout = settings.Timeout;
                // Without a configured user the server is used without credentials.
                if (!string.IsNullOrEmpty(settings.User))
                {
                    client.Credentials = new NetworkCredential(settings.User, settings.Password);
                }
                client.Send(message);
            }
        }

        MailMessage Compose(HttpRequest request, HttpSessionState session, out int notExported)
        {
            MailSettings settings = Configuration.GetConfiguration().MailSettings;
            MailMessage message = new MailMessage();
            if (!string.IsNullOrEmpty(settings.ReplyEmail))
            {
                message.From = new MailAddress(settings.ReplyEmail, settings.ReplyDisplayName);
            }
            // Recipients may be split by ";" or ",". An address MailAddress cannot parse throws
            // before any attachment is read.
            foreach (string address in (To ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                message.To.Add(address.Trim());
            }
            message.Subject = Subject ?? string.Empty;
            // The body is HTML, so the message text is encoded first and its line breaks become
            // <br/>.
            StringBuilder body = new StringBuilder(HttpUtility.HtmlEncode(Message ?? string.Empty).Replace("\n", "<br/>"));
            message.IsBodyHtml = true;
            notExported = 0;
            WebAccessSession webAccessSession = WebAccessSession.GetSessionObject(session);
            List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
            foreach (EmailAttachmentInfo attachment in GetAttachments())
            {
                try
                {
                    // In links mode too the document is loaded, so an unreadable one counts as not
                    // exported.
                    LFDocument document = (LFDocument)webAccessSession.ConnectionManager.GetRepositoryByName(attachment.repositoryName).GetEntryByID(attachment.documentID);
                    if (AttachmentType == EmailAttachmentType.Links)
                    {
                        LinkUrlObject link = MakeLink(request, attachment);
                        // The profile goes before the "#" part so it stays in the query sent to
                        // the server: ".../index.aspx?db=R&profile=P#id=12;view=document".
                        string url = link.baseUrl + (string.IsNullOrEmpty(Profile) ? "" : "&profile=" + HttpUtility.UrlEncode(Profile)) + link.hashValue;
                        body.AppendFormat("<br/><a href=\"{0}\">{1}</a>", HttpUtility.HtmlAttributeEncode(url), HttpUtility.HtmlEncode(attachment.documentName ?? document.Name));
                        continue;
                    }
                    files.AddRange(Export(document, attachment));
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    // A failure skips only this attachment. The rest still go.
                    notExported++;
                }
            }
            message.Body = body.ToString();
            if (AttachmentType == EmailAttachmentType.Zip && files.Count > 0)
            {
                // The stream is not disposed here. The attachment reads it when the message is
                // sent.
                MemoryStream zip = new MemoryStream();
                // leaveOpen keeps the stream usable after the archive is disposed, which writes
                // the zip's central directory.
                using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                {
                    foreach (KeyValuePair<string, byte[]> file in files)
                    {
                        using (Stream entry = archive.CreateEntry(file.Key).Open())
                        {
                            entry.Write(file.Value, 0, file.Value.Length);
                        }
                    }
                }
                // Rewound so the attachment reads from the start.
                zip.Position = 0;
                message.Attachments.Add(new Attachment(zip, "Documents.zip", "application/zip"));
            }
            else
            {
                foreach (KeyValuePair<string, byte[]> file in files)
                {
                    // The MIME type follows the file name's extension.
                    message.Attachments.Add(new Attachment(new MemoryStream(file.Value), file.Key, MimeMapping.GetMimeMapping(file.Key)));
                }
            }
            return message;
        }

        List<KeyValuePair<string, byte[]>> Export(LFDocument document, EmailAttachmentInfo attachment)
        {
            // -1 (the current document) is passed on as version 0.
            int version = Math.Max(0, attachment.versions);
            List<int> pages = attachment.imagePages != null && attachment.imagePages.Length > 0 ? attachment.imagePages.ToList()
                : string.IsNullOrEmpty(attachment.pageRange) ? null : RangeTokenizer.GetPages(attachment.pageRange);
            List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
            if (attachment.attachEDoc)
            {
                KeyValuePair<string, byte[]>? file = DocumentExport.ExportElectronicFile(document, version);
                if (!file.HasValue)
                {
                    // Throwing makes Compose count the document as not exported.
                    throw new InvalidOperationException(document.Name + ": no electronic file.");
                }
                files.Add(file.Value);
            }
            else if (attachment.attachImage)
            {
                files.AddRange(DocumentExport.ExportImages(document, pages, DocumentFormat, version, null));
            }
            else if (attachment.attachText)
            {
                files.Add(new KeyValuePair<string, byte[]>(StringUtil.RemoveIllegalFileNameChar(document.Name) + ".txt",
                    Encoding.UTF8.GetBytes(DocumentExport.ExportText(document, pages, version))));
            }
            return files;
        }

        static LinkUrlObject MakeLink(HttpRequest request, EmailAttachmentInfo attachment)
        {
            string application = request.Url.GetLeftPart(UriPartial.Authority) + request.ApplicationPath.TrimEnd('/');
            return new LinkUrlObject
            {
                baseUrl = string.Format("{0}/index.aspx?db={1}", application, HttpUtility.UrlEncode(attachment.repositoryName)),
                hashValue = string.Format("#id={0};view={1}", attachment.documentID, attachment.openBrowser ? "document" : "edoc")
            };
        }
    }
}
