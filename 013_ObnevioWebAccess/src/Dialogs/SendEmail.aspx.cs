/*
 * Builds the send-by-e-mail dialog. OnLoad reads the repository, the document IDs, page ranges,
 * e-document flags, versions, attachment mode and image format from the query string. It stores
 * those documents in the session's e-mail basket through EmailBasketManager, then calls
 * loadPanels, which reads the same basket back. In file or zip mode, loadPanels adds one row per
 * attachment file or a zip label, then sizes the layout and fills the subject and message. In
 * links mode, the message also gets one link per document from GetPreviewLinkUrls. Each link is
 * built by GetLinkUrlObject from GetBasePath and the index or electronic-file page name.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class SendEmail : DialogPage
    {
        private const string LINK_PREVIEW_FORMAT = "[{0}:{1}]\n\r";
        /// <summary>
        /// Gives the document name, then two indented lines: the labelled web link and the labelled
        /// lfmobile link.
        /// </summary>
        private const string MOBILE_LINK_PREVIEW_FORMAT = "[{0}: \n\r\t{1}-[{2}]\n\r\t{3}-[{4}]]\n\r";
        /// <summary>
        /// Used here only as the number inserted into the maximum-characters warning text.
        /// </summary>
        public const int MAX_LENGTH = 9000;

        /// <summary>
        /// Stays Links unless the "attType" query string value parses as an integer.
        /// </summary>
        private EmailAttachmentType m_attachmentType = EmailAttachmentType.Links;
        private string m_RepositoryName;
        private string m_ClientIdList;
        private string m_ClientPageRangeList;
        private string m_ClientIsEdocList;
        private string m_ClientVersionList;
        private string m_profile;
        private WA_Document_Format m_DocumentFormat;

        protected string hDirection;
        protected string opposite_hDirection;

        public string RepositoryName 
        { 
            get
            {
                return m_RepositoryName;
            }
            set
            {
                m_RepositoryName = value;
            }
        }

        public string ClientPageRangeList
        {
            get
            {
                return m_ClientPageRangeList;
            }

            set
            {
                m_ClientPageRangeList = value;
            }
        }

        /// <summary>
        /// The localized "DOCUMENTS" text plus ".zip", shown as the single attachment name in zip
        /// mode.
        /// </summary>
        private string m_ZipFileName
        {
            get
            {
                return StringTable.GetString("DOCUMENTS") + ".zip";
            }
        }

        /// <summary>
        /// The "{0}" format passes the document name through unchanged to addPanel.
        /// </summary>
        private string m_attachNameFormatter 
        { 
            get
            {
                return "{0}";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The localized "_DIRECTION" string picks the left/right values used by the page for
            // right-to-left languages.
            if (StringTable.GetString("_DIRECTION") == "rtl")
            {
                hDirection = "right";
                opposite_hDirection = "left";
            }
            
            else
            {
                hDirection = "left";
                opposite_hDirection = "right";
            }

            OKFunc = "OKClick";
            OKName = StringTable.GetString("SEND");
            HelpFile = Common.Configuration.GetHelpUrl("#Sending%20Documents%20via%20E-mail.htm");

            base.OnLoad(e);

            RepositoryName = Request.QueryString["db"];

            // Skipped on postbacks and callbacks, so the basket is updated and the panels built
            // only on the initial request.
            if (!IsPostBack && !IsCallback)
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName, false);
                UserSettings settings = session.ConnectionManager.GetUserSettings(db);

                m_ClientIdList = Request.QueryString["i"];
                ClientPageRangeList = Request.QueryString["pageRange"];
                m_ClientIsEdocList = Request.QueryString["e"];
                m_ClientVersionList = Request.QueryString["v"];

                // int.TryParse overwrites this initial value either way. The enum is assigned only
                // on success, so an absent or non-numeric value keeps the Links default.
                int tmpAttachType = ((int)EmailAttachmentType.Links);
                if (int.TryParse(Request.QueryString["attType"], out tmpAttachType))
                {
                    m_attachmentType = ((EmailAttachmentType)tmpAttachType);
                }

                // The user's saved export format is the default; a numeric "docFormat" query value
                // overrides it.
                m_DocumentFormat = getDefaultDocumentFormat(settings);
                int tmpDocFormat = (int)m_DocumentFormat;
                if (int.TryParse(Request.QueryString["docFormat"], out tmpDocFormat))
                {
                    m_DocumentFormat = ((WA_Document_Format)tmpDocFormat);
                }

                m_profile = Request.QueryString["profile"];

                // Must run before loadPanels, which reads the attachments back from this session's
                // basket rather than from the query string values.
                EmailBasketManager.UpdateAttachmentList(RepositoryName, 
                                                        m_ClientIdList, 
                                                        ClientPageRangeList, 
                                                        m_ClientIsEdocList, 
                                                        m_ClientVersionList, 
                                                        Session);
                
                loadPanels();

                MaxCharsWarning.InnerHtml = string.Format(StringTable.GetString("EMAIL_MAXIMUM_CHARACTERS_WARNING_FORMAT"), MAX_LENGTH);
            }
        }

        /// Makes PREVIEW format URL for all attachments
        private string GetPreviewLinkUrls()
        {
            ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
            ICollection<EmailAttachmentInfo> attachments = EmailBasketManager.GetManager(Session).GetAttachments();
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

            // Each basket entry adds one link line to the message; entry order follows the
            // basket's collection.
            foreach (EmailAttachmentInfo tmpAttachment in attachments)
            {
                // Pull document
                LFDatabase tmpDb = cm.GetRepositoryByName(tmpAttachment.repositoryName, false);
                LFDocument tmpDoc = (LFDocument)tmpDb.GetEntryByID(tmpAttachment.documentID);
                LFDocumentPageStats tmpPager = tmpDoc.PageStats;
                
                LinkUrlObject linkUrlObj = GetLinkUrlObject(tmpAttachment, tmpDoc, tmpPager);

                string tmpHashAttachDocName = tmpAttachment.documentName;
                string tmpHashAttachDocUrl = linkUrlObj.baseUrl;

                // The profile is URL-encoded so spaces and '&' cannot break the query. It goes
                // before the hash because text after '#' is not sent to the server.
                if (!String.IsNullOrEmpty(m_profile))
                {
                    tmpHashAttachDocUrl += "&profile=" + HttpUtility.UrlEncode(m_profile);
                }

                tmpHashAttachDocUrl += linkUrlObj.hashValue;

                if (WebServerUtil.isLFMobileInstalled())
                {
                    // The url is currently pointing to web access in body text so we need to make a seperate url for lf mobile
                    // For all intents and purposes, the original http or https of the url is changed to lfmobile                    
                    string mobileDocUrl = "lfmobile://" + tmpHashAttachDocUrl;
                    if (tmpHashAttachDocUrl.IndexOf("://") > 0)
                        mobileDocUrl = "lfmobile" + tmpHashAttachDocUrl.Substring(tmpHashAttachDocUrl.IndexOf("://"));

                    strBuilder.AppendFormat(MOBILE_LINK_PREVIEW_FORMAT,
                                            tmpHashAttachDocName,
                                            StringTable.GetString("OBNEVIO_WEB_ACCESS"),
                                            tmpHashAttachDocUrl,
                                            StringTable.GetString("OBNEVIO_MOBILE"),
                                            mobileDocUrl
                        );
                }
                else
                {
                    strBuilder.AppendFormat(LINK_PREVIEW_FORMAT, tmpHashAttachDocName, tmpHashAttachDocUrl);
                }
            }

            return strBuilder.ToString();
        }

        private LinkUrlObject GetLinkUrlObject(EmailAttachmentInfo ea, LFDocument doc, LFDocumentPageStats ps)
        {
            LinkUrlObject linkUrlObj = new LinkUrlObject();

            string tmpFilename = String.Empty; // Index.aspx or Index.htm

            string tmpRepoName = HttpUtility.UrlEncode(ea.repositoryName);
            int tmpDocId = ea.documentID;

            ILFElectFile tmpElectFile = doc.ElectFile;
            // Sets openBrowser on the attachment object itself, so the choice is visible to
            // anything else holding this attachment.
            if (ea.attachEDoc && !tmpElectFile.IsEmpty)
            {
                //if the attachment is E-copy and an E-copy exists, open the E-copy instead
                ea.openBrowser = false;
            }
            else
            {
                //this attachment is an image file or a document generated from image file
                ea.openBrowser = true; // redirect to document viewer              
            }

            // Non-Element e-copy links
            if (ea.openBrowser)
            {
                tmpFilename = GetIndexPageName(Request);
                linkUrlObj.baseUrl = String.Format("{0}{1}?db={2}", GetBasePath(), tmpFilename, tmpRepoName);
                linkUrlObj.hashValue = String.Format("#id={0};view=pages", tmpDocId);

                int startPage = 1;
                // Only the first number in the range counts. For "3-5,8" the first part is "3", so
                // ";page=3" is appended. For "1-2", or for an empty or non-numeric range, no page
                // part is added and the viewer opens at its default.
                string[] tmpPageSplit = ea.pageRange.Split("-,".ToCharArray());
                if (tmpPageSplit.Length > 0 && int.TryParse(tmpPageSplit[0], out startPage))
                {
                    if (startPage > 1)
                        linkUrlObj.hashValue += String.Format(";page={0}", startPage);
                }
            }

            // Element e-copy links
            else
            {
                // This branch is reached only when openBrowser was set false, which happens only
                // under this same condition.
                if (ea.attachEDoc && !tmpElectFile.IsEmpty)
                {
                    tmpFilename = GetElectPageName(Request);
                }

                linkUrlObj.baseUrl = String.Format("{0}{1}?db={2}&id={3}", GetBasePath(), tmpFilename, tmpRepoName, tmpDocId);
            }

            return linkUrlObj;
        }

        private static string GetIndexPageName(HttpRequest request)
        {
            // The .htm page is chosen only when the page was opened from this host with "is";
            // GetElectPageName and GetBasePath use the same test, so links stay consistent.
            return !IsOpenedFromSameHost(request)
                 ? "Index.aspx"
                 : "Index.htm";
        }

        /// <summary>
        /// Uses the same host test as GetIndexPageName, choosing the .htm page only when
        /// IsOpenedFromSameHost is true.
        /// </summary>
        private static string GetElectPageName(HttpRequest request)
        {
            return !IsOpenedFromSameHost(request)
                ? "ElectronicFile.aspx"
                : "ElectronicFile.htm";
        }

        /// create the panel of email attachment list
        private void loadPanels()
        {
            string from = null;
            string attachmentMessage = null;
            string subjectAttachment = null;

            ICollection<EmailAttachmentInfo> attachments = EmailBasketManager.GetManager(Session).GetAttachments();

            // set up zipFile, if needed
            if (m_attachmentType != EmailAttachmentType.Links)
            {
                foreach (EmailAttachmentInfo attachment in attachments)
                {
                    ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                    Repository tmpRepo = cm.GetRepositoryByNameEx(attachment.repositoryName, false);
                    LFDatabase tmpDb = tmpRepo.DB;
                    LFConnection tmpConn = tmpRepo.Conn;

                    ILFEntry entry = null;
                    try
                    {
                        // An entry that cannot be read or is missing is skipped without a row. It
                        // still counts in attachments.Count for the zip label and layout below.
                        entry = (ILFEntry)tmpDb.GetEntryByID(attachment.documentID);
                    }
                    catch (Exception)
                    {
                        continue; // proceed to next attachment				
                    }

                    if (entry == null)
                    {
                        continue; // proceed to next attachment	
                    }


                    // The sender is the user name of the first readable entry's connection; it is
                    // used only in the fallback message.
                    if (from == null)
                    {
                        from = tmpConn.UserName;
                    }
                    if (subjectAttachment == null)
                    {
                        subjectAttachment = entry.Name;
                    }

                    // Only documents get rows. Each can add up to three rows (image, electronic
                    // file, text) depending on its flags and content.
                    if (entry.EntryType == EntryType.FPTYPE_DOCUMENT)
                    {
                        LFDocument tmpDoc = (LFDocument)entry;
                        ILFElectFile tmpElectFile = tmpDoc.ElectFile;
                        LFDocumentPageStats tmpPageStats = tmpDoc.PageStats;
                        
                        UserSettings settings = cm.GetUserSettings(tmpDb);

                        // Add image attachment
                        if (attachment.attachImage && tmpPageStats.ImageCount != 0)
                        {
                            string ext = string.Empty; string mimeType = string.Empty;
                            // GetMimeType fills its second out parameter with the extension, which
                            // lands in mimeType here and is shown as the extension label. It is
                            // null for formats outside the switch, so ?? passes an empty string,
                            // which addPanel needs to call ToLower.
                            GetMimeType(m_DocumentFormat, out ext, out mimeType);
                            // True lets the image extension be marked ImageExt, the only row type
                            // marked that way.
                            addPanel(string.Format(m_attachNameFormatter, tmpDoc.Name), mimeType ?? string.Empty, true);
                        }

                        // Add electronic attachment
                        if (attachment.attachEDoc && !tmpElectFile.IsEmpty)
                        {
                            addPanel(string.Format(m_attachNameFormatter, tmpDoc.Name), tmpElectFile.Extension, false);
                            ILFReadStream tmpElectReadStream = tmpElectFile.ReadStream;
                        }

                        // Add text attachment
                        if (attachment.attachText && tmpPageStats.TextCount > 0)
                        {
							string ext = Common.TextExporter.GetDocumentTextExtension(tmpDoc);
                            addPanel(string.Format(m_attachNameFormatter, tmpDoc.Name), ext, false);
                        }
                    }

                }

                // Shows one zip icon and name when the basket has any attachments, even if every
                // entry was skipped above.
                if (attachments.Count > 0)
                {
                    Label filenameLabel = new Label();
                    filenameLabel.Text = m_ZipFileName;
                    Image extImage = new Image();
                    extImage.AlternateText = "AttachIcon";
                    extImage.ImageUrl = "~/Assets/images/annotations/attach.png";
                    
                    zipDiv.Controls.Add(extImage);
                    zipDiv.Controls.Add(filenameLabel);
                }
            }

            //This section was added to accomodate screen needs for additional functionality.
            //To add a new Email attachment type, look towards the .aspx page and accomodate its placement.
            switch (m_attachmentType)
            {
                case EmailAttachmentType.Files:
                    attachDiv.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "";
                    zipDiv.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "none";
                    // With fewer than 4 attachments, the panel grows 20px per row and the text
                    // area shrinks by the same amount. For 2 attachments that gives a 40px panel
                    // and a 205px text area. With 4 or more, the sizes from the markup stay
                    // unchanged.
                    if (attachments.Count < 4)
                    {
                        AttachmentPanel.Height = Unit.Pixel(20 * attachments.Count);
                        TextAreaDiv.Style[System.Web.UI.HtmlTextWriterStyle.Height] = (245 - attachments.Count * 20).ToString() + "px";
                        TextArea1.Style[System.Web.UI.HtmlTextWriterStyle.Height] = (245 - attachments.Count * 20).ToString() + "px";
                    }
                    break;
                case EmailAttachmentType.Links:
                    AttachmentRow.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "none";
                    // With the attachment row hidden, the text area takes its full 260px height.
                    TextAreaDiv.Style[System.Web.UI.HtmlTextWriterStyle.Height] = "260px";
                    TextArea1.Style[System.Web.UI.HtmlTextWriterStyle.Height] = "260px";
                    break;
                case EmailAttachmentType.Zip:
                    attachDiv.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "none";
                    zipDiv.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "";
                    // Zip mode always shows one line, so the panel is fixed at 24px and the text
                    // area at 231px (255px total, close to the 245px + 20px of a one-file layout).
                    AttachmentPanel.Height = Unit.Pixel(24);
                    TextAreaDiv.Style[System.Web.UI.HtmlTextWriterStyle.Height] = "231px";
                    TextArea1.Style[System.Web.UI.HtmlTextWriterStyle.Height] = "231px";
                    break;
            }

            // Set subject
            if (subjectAttachment == null && m_attachmentType == EmailAttachmentType.Links)
            {
                // Takes only the first basket entry, then breaks.
                foreach (EmailAttachmentInfo attachment in attachments)
                {
                    subjectAttachment = attachment.documentName;
                    break;
                }
            }
            if (attachments.Count == 1)
            {
                // The subject is built in every mode; in Links mode subjectAttachment is taken
                // from the first attachment's document name.
                TextBoxSubject.Value = string.Format(StringTable.GetString("DEFAULT_EMAIL_SUBJECT_SINGLE"), subjectAttachment);
            }
            else
            {
                // Also used when the basket is empty, with a null name in the format.
                TextBoxSubject.Value = string.Format(StringTable.GetString("DEFAULT_EMAIL_SUBJECT_MULTIPLE"), subjectAttachment);
            }

            // Set message
            string token = null;
            try
            {
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                LFDatabase db = cm.GetRepositoryByName(RepositoryName);
                UserSettings settings = cm.GetUserSettings(db);

                // A saved default message takes precedence over the localized default. Any text
                // (even empty) counts, as only null selects the default.
                token = settings["[SETTINGS]DefaultEmailMessage"] == null ? StringTable.GetString("DEFAULT_EMAIL_MESSAGE_MULTIPLE_WITH_TOKEN") : settings["[SETTINGS]DefaultEmailMessage"];
                TextArea1.Value = SystemTokenReplacer.RemoveSystemTokens(db, token);

                if (m_attachmentType == EmailAttachmentType.Links)
                {
                    // A non-empty message is separated from the links by "\n\r".
                    if (!string.IsNullOrEmpty(TextArea1.Value))
                        TextArea1.Value += "\n\r";

                    TextArea1.Value += GetPreviewLinkUrls();
                }
            }
            catch (Exception)
            {
                TextArea1.Value = string.Format(attachments.Count == 1
                    ? StringTable.GetString("DEFAULT_EMAIL_MESSAGE_SINGLE")
                    : StringTable.GetString("DEFAULT_EMAIL_MESSAGE_MULTIPLE"),
                    from);
            }
        }

        /// create a panel with icon and a filename label
        private void addPanel(string attachmentFileName, string attachmentExtension, bool allowModify)
        {
            Panel p = new Panel();
            Label nameLabel = new Label();
            Label periodLabel = new Label();
            Label extLabel = new Label();
            Image agi = new Image();
            agi.AlternateText = "AttachIcon";
            agi.ImageUrl = "~/Assets/images/annotations/attach.png";

            // Illegal file-name characters are removed first, so the extension check runs on the
            // cleaned name.
            string attFileName = StringUtil.RemoveIllegalFileNameChar(attachmentFileName);
            // Drops a matching extension without regard to case, so "Report.PDF" with "pdf" shows
            // as "Report" "." "pdf" rather than repeating the extension.
            if (attFileName.ToLower().EndsWith("." + attachmentExtension.ToLower()))
            {
                attFileName = attFileName.Substring(0, attFileName.Length - attachmentExtension.Length - 1);
            }

            nameLabel.Text = attFileName;
            nameLabel.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "inline";

            periodLabel.Text = ".";
            periodLabel.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "inline";

            // Only image rows get the extra ImageExt class; other rows get "Extension " with a
            // trailing space.
            extLabel.CssClass = "Extension " + (allowModify ? "ImageExt" : "");
            extLabel.Text = attachmentExtension;
            extLabel.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "inline";

            //image goes in the front
            p.Controls.Add(agi);
            p.Controls.Add(nameLabel);
            p.Controls.Add(periodLabel);
            p.Controls.Add(extLabel);
            p.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "block";

            attachDiv.Controls.Add(p);
        }

        // return the MIME type and extension for a document type in WA_Document_Format
        protected void GetMimeType(WA_Document_Format format, out string mime, out string extension)
        {
            // Formats not listed keep these defaults: octet-stream and a null extension.
            mime = "application/octet-stream";
            extension = null;
            switch (format)
            {
                case WA_Document_Format.PDF:
                    mime = "application/pdf";
                    extension = "pdf";
                    break;
                // All four TIFF variants share one MIME type and the "tif" extension; both PNG
                // variants below share "png".
                case WA_Document_Format.TIFFJPEG:
                case WA_Document_Format.TIFFG3:
                case WA_Document_Format.TIFFG4:
                case WA_Document_Format.TIFFLZW:
                    mime = "image/tiff";
                    extension = "tif";
                    break;
                case WA_Document_Format.BMP:
                    mime = "image/bmp";
                    extension = "bmp";
                    break;
                case WA_Document_Format.DIB:
                    mime = "image/dib";
                    extension = "dib";
                    break;
                case WA_Document_Format.GIF:
                    mime = "image/gif";
                    extension = "gif";
                    break;
                case WA_Document_Format.PNG:
                case WA_Document_Format.Two_Color_PNG:
                    mime = "image/png";
                    extension = "png";
                    break;
                case WA_Document_Format.JPEG:
                    mime = "image/jpeg";
                    extension = "jpg";
                    break;
            }
        }

        private WA_Document_Format getDefaultDocumentFormat(UserSettings settings)
        {
            string formatNameSetting = settings["[SETTINGS]ExportImageFormat"];
            WA_Document_Format format = WA_Document_Format.PDF;
            int opt = (int)format;
            // If the setting is missing or not a number, TryParse sets opt to 0, so the result is
            // the enum value 0 and the PDF start value does not survive.
            int.TryParse(formatNameSetting, out opt);
            format = (WA_Document_Format)opt;
            return format;
        }

        private string GetBasePath()
        {
            string path;
            if (!IsOpenedFromSameHost(Request))
            {
                path = Request.Url.Scheme + "://" + Request.Url.Authority + Request.ApplicationPath;
            }
            else
            {
                path = PATH_TO_WA_BASE;
            }

            if (!path.EndsWith("/"))
            {
                path += "/";
            }

            return path;
        }
    }
}
