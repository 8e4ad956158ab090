/*
 * Lets a signed-in user email one or more repository documents in one of three ways: as links back
 * to the web viewer, as exported files attached to the message, or as one zip of those files.
 * OnLoad resolves the repository, keeps the selected entry IDs and the return address in view
 * state, and fills the format, profile, watermark, subject and body fields on the first request.
 * It also rebuilds one checkbox per entry on every request. SendEmail_Click gathers the checked
 * entries into the session's email basket, can pause for a PDF page-limit confirmation, exports
 * each document for the chosen mode and sends the message over SMTP. ConfirmDownload_Click sets
 * m_confirmed and runs the send again; the typed password is carried across that round trip in
 * session state.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using System.IO;
using System.Collections.Generic;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using DocumentProcessor91;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Light
{
    /// <summary>
    /// Summary description for EmailAction.
    /// </summary>
    public class EmailAction : WebAccessPage
    {
        /// <summary>
        /// Specifies the type of Notes Attachment.
        /// </summary>
        public enum EmailAttachmentType
        {
            /// <summary>
            /// Send images and/or text/annotations as seperate files in the email.
            /// </summary>
            FILES = 0,
            /// <summary>
            /// Zip the images and/or text/annotations that will be seperate files in the email.
            /// </summary>
            ZIP,
            /// <summary>
            /// Hyper links to the documents.
            /// </summary>
            LINKS
        }

        /// <summary>
        /// Delivery mode for the current request. GetAttachmentType overwrites it at the start of
        /// each send, so the LINKS default applies only until then.
        /// </summary>
        private EmailAttachmentType m_attachmentType = EmailAttachmentType.LINKS;
        /// <summary>
        /// Rebuilt from the localized string on each read. It names both the zip file in the temp
        /// folder and the attachment the recipient sees.
        /// </summary>
        private string m_ZipFileName { get { return (StringTable.GetString("DOCUMENTS") + ".zip"); } }
        /// <summary>
        /// Set from the format dropdown just before each image export and passed to the exporter in
        /// that same call.
        /// </summary>
        private Obnevio.WebAccess.Common.WA_Document_Format m_DocumentFormat;

        /// <summary>
        /// PageLimit
        /// This is the value from Configuration.
        /// </summary>
        protected int PageLimit
        {
            // Used only to word the confirmation message. The check itself is made by the basket
            // manager's SomeExceededPageLimit.
            get { return Common.Configuration.PDFPageLimit; }
        }

        /// <summary>
        /// SomeExceededPageLimit
        /// This is used in the initialization of the Email Form.
        /// </summary>
        public bool SomeExceededPageLimit
        {
            get
            {
                // Delegates to the email basket kept in session. The answer only reflects the
                // current send after SendEmail_Click has refilled the basket.
                return EmailBasketManager.GetManager(Session).SomeExceededPageLimit();
            }
        }

        /// <summary>
        /// RepositoryName - get/set the repository of this object.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                // The first read resolves a name and stores it in view state. Later reads, in this
                // request and on postbacks, return that stored name without asking the connection
                // manager again.
                if (ViewState["RepositoryName"] != null)
                {
                    return (string)ViewState["RepositoryName"];
                }

                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                string databaseName = cm.GetLoggedInRepositoryName();

                // if they have not logged in to Light
                if (String.IsNullOrEmpty(databaseName) || !ConnectionManager.IsLoggedIn(databaseName, Session))
                {
                    // Falls back to the default repository when no logged-in name is recorded, or
                    // when that name no longer has a live login in this session.
                    databaseName = cm.GetDefaultRepositoryName();
                }

                ViewState["RepositoryName"] = databaseName;
                return databaseName;
            }

            set
            {
                // A null assignment is ignored, so setting it from a query string that has no db
                // value keeps the name already cached.
                if (value != null)
                {
                    ViewState["RepositoryName"] = value;
                }
            }
        }

        /// <summary>
        /// Entries - The selected entries that this manager will be doing the action on.
        /// </summary>
        public string[] Entries
        {
            get
            {
                // Null until OnLoad stores the selection on the first request.
                return (string[])ViewState["Entries"];
            }

            set
            {
                // Write-once: a value is stored only while the slot is empty. Because of this,
                // OnLoad can assign the posted list and then, if that came back null, assign a
                // one-element array in its place.
                if (ViewState["Entries"] == null)
                {
                    ViewState["Entries"] = value;
                }
            }
        }

        /// <summary>
        /// ReturnAddress - Where this manager was called from.
        /// </summary>
        public string ReturnAddress
        {
            get
            {
                return (string)ViewState["ReturnAddress"];
            }

            set
            {
                // Write-once like Entries, so only the address captured on the first request is
                // kept.
                if (ViewState["ReturnAddress"] == null)
                {
                    ViewState["ReturnAddress"] = value;
                }
            }
        }

        /// <summary>
        /// Holds "right" for right-to-left languages and "left" otherwise. OnLoad uses it as the
        /// CSS property name for the 90px offset of the input fields.
        /// </summary>
        protected string hDirection;
        /// <summary>
        /// Web Forms binds these protected fields to the controls in the page markup whose IDs
        /// match the field names.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Obnevio.WebAccess.Light.Header MainHeader;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected System.Web.UI.HtmlControls.HtmlGenericControl EmailSection;
        protected System.Web.UI.HtmlControls.HtmlGenericControl EmailTitle;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ItemsToBeEmailed;
        /// <summary>
        /// Recipient list typed by the user. The send splits it on semicolons and commas.
        /// </summary>
        protected HtmlInputText hfTo;
        protected HtmlInputText hfSubject;
        protected HtmlTextArea TextArea1;
        protected HtmlGenericControl profileRow;
        protected DropDownList ProfileDropDown;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton SendURL;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ExportSendTypes;
        protected System.Web.UI.HtmlControls.HtmlInputRadioButton SendFiles;
        protected System.Web.UI.WebControls.DropDownList ImageFormatSelect;
        protected System.Web.UI.HtmlControls.HtmlGenericControl WatermarkSection;
        protected System.Web.UI.WebControls.DropDownList SelectWatermark;
        /// <summary>
        /// Only consulted when SendFiles is checked; it switches file delivery from separate
        /// attachments to one zip.
        /// </summary>
        protected HtmlInputCheckBox SendZip;
        /// <summary>
        /// In file mode the value is handed to the image exporter. In zip mode it becomes the zip
        /// password instead.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputPassword TBPassword;
        protected System.Web.UI.WebControls.Button SendEmail;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MessageDiv;
        /// <summary>
        /// Shown in place of EmailSection while the user is asked to confirm the PDF page limit.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl ConfirmSection;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PDFExceededMessage;
        protected Button ConfirmDownload;
        protected Button DenyDownload;
        protected System.Web.UI.HtmlControls.HtmlAnchor ReturnLink;

        /// <summary>
        /// Writes the contents of a stream to strings.
        /// </summary>		
        /// <param name="readStream">stream to write to file.</param>		
        /// <param name="writeStream">stream to write to file.</param>
        private void WriteToStream(Stream readStream, Stream writeStream)
        {
            //go ahead and write the file
            const int bufferSize = 262144;
            // The initial value only sizes the 262144-byte buffer. The loop copies until Read
            // returns 0 and leaves both streams open, so callers close them.
            int currRead = bufferSize;
            byte[] buffer = new byte[currRead];
            currRead = readStream.Read(buffer, 0, bufferSize);
            while (currRead > 0)
            {
                writeStream.Write(buffer, 0, currRead);
                currRead = readStream.Read(buffer, 0, bufferSize);
            }
        }

        /// <summary>
        /// Gets the SmtpClient for this action.
        /// </summary>
        /// <returns>
        /// The SmtpClient that this action should be using.
        /// </returns>
        protected System.Net.Mail.SmtpClient GetSmtpClient()
        {
            // Starts from a default SmtpClient, then applies each configured setting only when it
            // is set. For example, a Port of 0 keeps the client's own port, and an empty Host
            // keeps its own host.
            System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient();

            MailSettings mailSettings = Configuration.GetConfiguration().MailSettings;
            if (!string.IsNullOrEmpty(mailSettings.Host))
            {
                smtpClient.Host = mailSettings.Host;
            }

            if (mailSettings.Port != 0)
            {
                smtpClient.Port = mailSettings.Port;
            }

            if (mailSettings.Timeout != 0)
            {
                smtpClient.Timeout = mailSettings.Timeout;
            }

            // Default credentials are switched off before explicit credentials are assigned, and
            // only when a user name is configured. With no user the client keeps its default
            // authentication.
            if (!string.IsNullOrEmpty(mailSettings.User))
            {
                smtpClient.UseDefaultCredentials = false;
                smtpClient.Credentials = new System.Net.NetworkCredential(mailSettings.User, mailSettings.Password);
            }

            return smtpClient;
        }

        private string ReplaceWithAnchor(System.Text.RegularExpressions.Match m)
        {
            string foundValue = m.Groups[0].Value;
            if (m.Groups.Count >= 3)
            {
                string match2 = m.Groups[2].Value;
                string match1 = m.Groups[1].Value;
                foundValue = string.Format("<a href=\"{0}\">{1}</a>", match2, match1);
            }

            return foundValue;
        }

        private string GetLinkRegEx(EmailAttachmentInfo ea, LFDocument doc)
        {
            LinkUrlObject url = GetLinkUrlObject(ea, doc);

            // Produces the shape \[(.*):(URL)\]. The ? after the page name is escaped so it
            // matches literally, and an optional (&profile=...) group sits between the base URL
            // and the hash. The pattern therefore matches links built with or without a profile,
            // and the profile part becomes group 3.
            string pattern = string.Format(@"{1}[(.*):({0}){1}]",
                url.baseUrl.Replace("?", "\\?") + @"(&profile=.*)?" + url.hashValue, @"\");

            return pattern;
        }

        /// <summary>
        /// Chooses the link target and, as a side effect, sets ea.openBrowser. Documents sent as an
        /// electronic file that has content get a direct ElectronicFile.aspx link. All others get
        /// an Index.aspx viewer link whose hash names the document and view. The repository name is
        /// URL-encoded, for example "My Repo" becomes "My+Repo".
        /// </summary>
        private LinkUrlObject GetLinkUrlObject(EmailAttachmentInfo ea, LFDocument doc)
        {
            LinkUrlObject linkObject = new LinkUrlObject();
            string subLocation = string.Empty;
            string databaseName = HttpUtility.UrlEncode(ea.repositoryName);
            int documentId = ea.documentID;
            ILFElectFile ilfElectFile = ((ILFDocument)doc).ElectFile;
            ILFDocumentPageStats ilfPageStats = ((ILFDocument)doc).PageStats;

            if (ea.attachEDoc && !ilfElectFile.IsEmpty)
            {
                //always download e-doc.
                ea.openBrowser = false;
            }
            else
            {
                // Any document without a requested, non-empty electronic file opens in the viewer,
                // whatever parts it has.
                ea.openBrowser = true;
            }

            if (ea.openBrowser)
            {
                subLocation = "Index.aspx";
                linkObject.baseUrl = string.Format(@"{3}://{0}{1}?db={2}", GetBasePath(),
                      subLocation, databaseName, Request.Url.Scheme);
                linkObject.hashValue = string.Format("#id={0};view=pages", documentId);

                //we only add page number if user has pageranges and the starting page is not
                //the first page.
                int pageNum = 1;
                if (ea.pageRange != null)
                {
                    // The range is split on dashes and commas and only the first number is used.
                    // For "3-5,8" the link gets ";page=3", so the hash reads
                    // "#id=42;view=pages;page=3" for document 42. A first piece that does not
                    // parse leaves pageNum at 0, and page 1 adds nothing, so both open at the
                    // start.
                    string[] pageRanges = ea.pageRange.Split(@"-,".ToCharArray());
                    if (pageRanges.Length > 0 && int.TryParse(pageRanges[0], out pageNum))
                    {
                        if (pageNum > 1)
                        {
                            linkObject.hashValue += string.Format(";page={0}", pageNum);
                        }
                    }
                }
            }
            else
            {
                //electronic or image/text file.
                if (ea.attachEDoc && !ilfElectFile.IsEmpty)
                {
                    // This branch is reached only when openBrowser was set false above, which
                    // needs the same condition, so the target here is always ElectronicFile.aspx.
                    subLocation = "ElectronicFile.aspx";
                }

                linkObject.baseUrl = string.Format(@"{4}://{0}{1}?db={2}&id={3}", GetBasePath(),
                    subLocation, databaseName, documentId, Request.Url.Scheme);
            }

            return linkObject;
        }

        private string GetBasePath()
        {
            // Authority carries the host plus any non-default port, and ApplicationPath is "/" at
            // the site root. For example "server:8080" + "/app" becomes "server:8080/app/", so
            // page names can be appended directly.
            string basePath = Request.Url.Authority + Request.ApplicationPath;

            if (!basePath.EndsWith(@"/"))
            {
                basePath += @"/";
            }

            return basePath;
        }

        private Common.WA_Document_Format getSelectedDocumentFormat()
        {
            // The dropdown values are the enum's integer values written as strings. If the value
            // does not parse, TryParse sets it to 0, so the result is the format whose numeric
            // value is 0.
            Common.WA_Document_Format docformat = Common.WA_Document_Format.PDF;
            int docformatValue = (int)docformat;
            int.TryParse(ImageFormatSelect.SelectedValue, out docformatValue);

            docformat = (Common.WA_Document_Format)docformatValue;

            return docformat;
        }


        protected override void OnLoad(EventArgs e)
        {
            // The base page load runs first, before any of this page's controls or session lookups
            // are used.
            base.OnLoad(e);

            hDirection = (StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left");
            this.hfTo.Style[hDirection] = "90px";
            this.hfSubject.Style[hDirection] = "90px";
            this.TextArea1.Style[hDirection] = "90px";
            this.ProfileDropDown.Style[hDirection] = "90px";

            // Hidden at the start of every request; it reappears only if this load or a later send
            // sets it visible again.
            this.ErrorMessage.Visible = false;
            WebAccessSession session = WebAccessSession.GetSessionObject();
            // The first read of RepositoryName happens here and caches a name. The later
            // assignment from the query string replaces it only when db is present.
            LFSO91Lib.LFDatabase repository = session.ConnectionManager.GetRepositoryByName(RepositoryName);
            Obnevio.WebAccess.Common.UserSettings.UserSettings userSettings = session.ConnectionManager.GetUserSettings(repository);
            ConfirmDownload.Text = StringTable.GetString("YES");
            DenyDownload.Text = StringTable.GetString("NO");
            // Handlers are attached on every request because they are not kept between requests.
            // Postback events are raised after Load, so the Yes and No clicks still reach them.
            ConfirmDownload.Click += new EventHandler(ConfirmDownload_Click);
            DenyDownload.Click += new EventHandler(DenyDownload_Click);

            // When the connection check fails, the rest of loading is skipped.
            if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
            {
                return;
            }

            if (!((ILFConnection)repository.CurrentConnection).get_HasFeatureRight(Feature_Right.Export_Content))
            {
                // Without the export-content right, only the link option remains visible.
                this.ExportSendTypes.Visible = false;
            }

            try
            {
                if (!this.IsPostBack)
                {
                    Uri url = Request.Url;
                    // Keeps the last path segment plus the query, so
                    // "/app/Light/EmailAction.aspx?db=R&id=5" gives "EmailAction.aspx?db=R&id=5".
                    this.ReturnAddress = url.Segments[url.Segments.Length - 1] + url.Query;
                    this.ReturnLink.HRef = this.ReturnAddress;
                    // A multi-selection arrives as posted SelectedEntries values; a single
                    // document arrives as the id request value.
                    this.Entries = Request.Form.GetValues("SelectedEntries");
                    if (this.Entries == null)
                    {
                        //single entry
                        this.Entries = new string[] { Request["id"] };
                    }
                    this.RepositoryName = Request["db"];

                    this.SendEmail.Text = StringTable.GetString("SEND");
                    // PDF is added first, so it is the item the dropdown starts on.
                    this.ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_PDF"), ((int)Common.WA_Document_Format.PDF).ToString(), true));
                    this.ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFLZW"), ((int)Common.WA_Document_Format.TIFFLZW).ToString()));
                    this.ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFG4"), ((int)Common.WA_Document_Format.TIFFG4).ToString()));
                    this.ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_BMP"), ((int)Common.WA_Document_Format.BMP).ToString()));
                    this.ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_PNG"), ((int)Common.WA_Document_Format.PNG).ToString()));
                    this.ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_2_COLOR_PNG"), ((int)Common.WA_Document_Format.Two_Color_PNG).ToString()));
                    this.ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_JPEG"), ((int)Common.WA_Document_Format.JPEG).ToString()));
                    this.ImageFormatSelect.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFJPEG"), ((int)Common.WA_Document_Format.TIFFJPEG).ToString()));

                    //Default attachment method is links.
                    this.SendURL.Checked = true;

                    //Populate profiles
                    Common.IRepositoryConfiguration repositoryConfig = ConnectionManager.GetRepositoryConfiguration(RepositoryName);
                    // With no profiles configured the row is hidden. Otherwise an empty-valued
                    // prompt comes first, and an empty selection later means the link gets no
                    // profile parameter.
                    if (repositoryConfig.Profiles == null || repositoryConfig.Profiles.Count == 0)
                    {
                        this.profileRow.Visible = false;
                    }
                    else
                    {
                        this.profileRow.Visible = true;
                        this.ProfileDropDown.Items.Add(new ListItem(StringTable.GetString("SELECT_A_PROFILE"), string.Empty));
                        foreach (IAutoLogon autoLogonEntry in repositoryConfig.Profiles)
                        {
                            this.ProfileDropDown.Items.Add(new ListItem(autoLogonEntry.ProfileName));
                        }
                    }

                }

                // This block runs on every request, postbacks included. It recreates the entry
                // checkboxes with the same IDs so SendEmail_Click can find them with FindControl
                // and read their posted state.
                string docName = null;
                string loggedInUser = ((ILFConnection)repository.CurrentConnection).UserName;
                bool hasRedaction = false;

                foreach (string entryID in this.Entries)
                {
                    // A non-numeric id makes Parse throw, which the surrounding catch reports as a
                    // load failure. Shortcuts are swapped for the entry they reference.
                    ILFEntry selectedEntry = (ILFEntry)repository.GetEntryByID(Int32.Parse(entryID));
                    if (selectedEntry.IsShortcut)
                    {
                        selectedEntry = (ILFEntry)((LFShortcut)selectedEntry).EntryReferenced;
                    }

                    if (this.ItemsToBeEmailed.Controls.Count != 0)
                    {
                        // A line break is added before every item except the first.
                        this.ItemsToBeEmailed.Controls.Add(new LiteralControl("<br />"));
                    }

                    // check if selected entries have image or not
                    if (!hasRedaction && (int)selectedEntry.EntryType == (int)EntryType.EntryTypeDocument)
                    {
                        // hasRedaction turns true once any selected document has at least one
                        // image page. After that the short-circuit skips the page-stats lookup for
                        // the remaining entries.
                        ILFDocument ilfDoc = selectedEntry as ILFDocument;
                        if (ilfDoc.PageStats.ImageCount > 0)
                        {
                            hasRedaction = true;
                        }
                    }

                    if (docName == null)
                    {
                        // Only the first entry's name is kept; it is used in the default subject.
                        docName = selectedEntry.Name;
                    }

                    HtmlInputCheckBox chkbox = new HtmlInputCheckBox();
                    chkbox.Value = "{1}";
                    chkbox.Checked = true;
                    // The ID "I" plus the entry id is the key SendEmail_Click looks up.
                    chkbox.ID = "I" + entryID;
                    this.ItemsToBeEmailed.Controls.Add(chkbox);
                    // The entry name is HTML-encoded before it is shown as text beside its box.
                    ItemsToBeEmailed.Controls.Add(new LiteralControl(Server.HtmlEncode(selectedEntry.Name)));
                }

                if (!IsPostBack)
                {
                    // use the default email body text from user setting or general setting.
                    string savedBodyMessage = userSettings["[SETTINGS]DefaultEmailMessage"] == null ?
                        StringTable.GetString("DEFAULT_EMAIL_MESSAGE_MULTIPLE_WITH_TOKEN") : userSettings["[SETTINGS]DefaultEmailMessage"];

                    // Subject and body defaults are filled only on the first request, so text the
                    // user edits survives postbacks.
                    if (this.Entries.Length == 1)
                    {
                        hfSubject.Value = string.Format(StringTable.GetString("DEFAULT_EMAIL_SUBJECT_SINGLE"), docName);
                    }
                    else
                    {
                        hfSubject.Value = string.Format(StringTable.GetString("DEFAULT_EMAIL_SUBJECT_MULTIPLE"), docName);
                    }

                    try
                    {
                        // If token removal throws, the body falls back to the localized single or
                        // multiple message, formatted with the logged-in user's name.
                        this.TextArea1.Value = SystemTokenReplacer.RemoveSystemTokens(repository, savedBodyMessage);
                    }
                    catch (System.Exception)
                    {
                        this.TextArea1.Value = string.Format((this.Entries.Length == 1 ? StringTable.GetString("DEFAULT_EMAIL_MESSAGE_SINGLE") : StringTable.GetString("DEFAULT_EMAIL_MESSAGE_MULTIPLE")), loggedInUser);
                    }

                    //build watermark list
                    LFSO91Lib.LFGroupWatermarks gwms = ((ILFConnection)repository.CurrentConnection).GetEffectiveWatermarks();

                    // if the effective policy has no watermark or we don't have a document that's
                    // been fully processed, don't display watermark section
                    if (gwms.Count < 1 || !hasRedaction)
                    {
                        // The section is hidden when the effective policy offers no watermark or
                        // when no selected document has image pages.
                        this.WatermarkSection.Visible = false;
                    }
                    else
                    {
                        foreach (string entry in gwms)
                        {
                            this.SelectWatermark.Items.Add(new ListItem(entry));
                        }

                        // When the list has more than one entry, the first one is selected
                        // explicitly.
                        if (this.SelectWatermark.Items.Count > 1)
                        {
                            this.SelectWatermark.SelectedIndex = 0;
                        }
                    }

                }
            }
            catch (System.Exception ex)
            {
                // Any failure while loading or building the list shows the standardized error text
                // and hides the whole email form.
                string errorMessage = String.Format(StringTable.GetString("EMAIL_ACTION_LOAD_FAIL_FORMATTER"), ErrorHandler.Standardize(ex).Message);
                this.ErrorMessage.InnerText = errorMessage;

                this.ErrorMessage.Visible = true;
                this.EmailSection.Visible = false;
            }
        }

        /// <summary>
        /// Creates EmailAttachmentInfo based on given LFEntry.
        /// </summary>
        /// <param name="en">ILFEntry to use.</param>
        /// <returns>the attachmentInfo.</returns>
        protected EmailAttachmentInfo SetupEmailAttachmentInfo(ILFEntry en)
        {
            // The cast assumes a document entry. The attached part is picked in priority order:
            // electronic file with data, then images, then text, and otherwise None.
            LFDocument doc = (LFDocument)en;
            ILFElectFile edoc = doc.ElectFile;
            LFDocumentPageStats pageStats = doc.PageStats;
            EmailAttachmentInfo attachmentInfo;
            if (edoc != null && !edoc.IsEmpty && edoc.ReadStream.DataLength > 0)
            {
                attachmentInfo = new EmailAttachmentInfo(en.Database.Name, en.ID, AttachmentParts.EDoc);
            }
            else if (pageStats != null && pageStats.ImageCount > 0)
            {
                attachmentInfo = new EmailAttachmentInfo(en.Database.Name, en.ID, AttachmentParts.Image);
            }
            else if (pageStats != null && pageStats.TextCount > 0)
            {
                attachmentInfo = new EmailAttachmentInfo(en.Database.Name, en.ID, AttachmentParts.Text);
            }
            else
            {
                attachmentInfo = new EmailAttachmentInfo(en.Database.Name, en.ID, AttachmentParts.None);
            }

            attachmentInfo.documentName = en.Name;
            attachmentInfo.imagePages = new int[] { };
            // The page count comes from the image count when images are attached, and from the
            // text count otherwise.
            attachmentInfo.pageCount = attachmentInfo.attachImage ? pageStats.ImageCount : pageStats.TextCount;

            return attachmentInfo;
        }

        /// <summary>
        /// Processes attachments and sends email.
        /// </summary>
        /// <param name="sender">sender of event.</param>
        /// <param name="e">event args.</param>
        protected void SendEmail_Click(object sender, System.EventArgs e)
        {
            // The send runs in this order: read the mode, refill the basket, run the page-limit
            // and attachability checks, validate addresses, build the body and attachments per
            // mode, add the footer, zip the files, send, clean up. Any exception in these steps is
            // reported in ErrorMessage.
            WebAccessSession session = WebAccessSession.GetSessionObject();
            bool errorOccurred = false;

            try
            {
                // This must run first, because the attachability and page-limit checks below
                // depend on m_attachmentType.
                GetAttachmentType();
                LFDatabase databaseObject = session.ConnectionManager.GetRepositoryByName(RepositoryName);

                List<string> emailErrors = new List<string>();

                // Emptying the basket first ensures it holds only the entries checked in this
                // request.
                EmailBasketManager.GetManager(Session).ClearAttachments();
                foreach (string entryId in this.Entries)
                {
                    HtmlInputCheckBox checkbox = (HtmlInputCheckBox)this.FindControl("I" + entryId.ToString());
                    if (checkbox.Checked)
                    {
                        ILFEntry selectedEntry = (ILFEntry)databaseObject.GetEntryByID(Int32.Parse(entryId));
                        if (selectedEntry.IsShortcut)
                        {
                            selectedEntry = (ILFEntry)((LFShortcut)selectedEntry).EntryReferenced;
                        }

                        EmailAttachmentInfo info = SetupEmailAttachmentInfo(selectedEntry);
                        // File and zip modes need at least one exportable part. Entries with none
                        // are collected by display name and skipped, while link mode still links
                        // every checked document.
                        if (info == null || (m_attachmentType != EmailAttachmentType.LINKS && !info.attachEDoc && !info.attachImage && !info.attachText))
                        {
                            //something happened. this entry can't be export or send links.
                            emailErrors.Add(selectedEntry.DisplayName);
                            continue;
                        }

                        EmailBasketManager.GetManager(Session).AddAttachment(info);
                    }
                }

                //now we check for any page limit flags
                if (!m_confirmed && m_attachmentType == EmailAttachmentType.FILES && this.getSelectedDocumentFormat() == Common.WA_Document_Format.PDF && SomeExceededPageLimit)
                {
                    // The confirmation is asked only before confirmation, in separate-file mode
                    // (not zip), with PDF selected, and when the basket reports a document over
                    // the limit. Only CSS display is switched, so both sections stay in the page.
                    string pdfPageExceededMessage = StringTable.GetString("EMAIL_EXCEED_PDF_PAGE_LIMIT_FORMATTER");
                    string pageLimitNotice = string.Format("{0} {1}", PageLimit, StringTable.GetString((PageLimit == 1) ? "PAGE_LOWERCASE" : "PAGES_LOWERCASE"));
                    // hide OK button and show Yes No buttons to confirm
                    this.EmailSection.Style["display"] = "none";
                    this.ConfirmSection.Style["display"] = "";
                    PDFExceededMessage.InnerText = String.Format(pdfPageExceededMessage, pageLimitNotice);
                    // A password input does not render its value back to the browser, so the typed
                    // password is held in session until the Yes postback restores it.
                    Session["EmailActionPassword"] = TBPassword.Value;
                    return;
                }
                // warn user if we cannot append some documents
                else if (emailErrors.Count > 0)
                {
                    // This is reached only when no confirmation is pending. The skipped names are
                    // joined with newlines, and the error display turns those into line breaks.
                    throw new System.Exception(StringTable.GetString("EMAIL_ERROR_COULD_NOT_ATTACH_DOCS") + "\n" + string.Join("\n", emailErrors.ToArray()));
                }
                if (m_confirmed && string.IsNullOrEmpty(TBPassword.Value))
                {
                    // The stored password is used only when the user confirmed and the field came
                    // back empty. The session copy is removed either way.
                    TBPassword.Value = Session["EmailActionPassword"] as string ?? "";
                }
                Session.Remove("EmailActionPassword");

                Common.ConnectionManager manager = session.ConnectionManager;
                if (string.IsNullOrEmpty(RepositoryName))
                {
                    RepositoryName = Request.QueryString["db"];
                }

                LFDatabase repository = manager.GetRepositoryByName(RepositoryName, false);
                Obnevio.WebAccess.Common.UserSettings.UserSettings userSettings = session.ConnectionManager.GetUserSettings(repository);

                //The primary reference document
                string databaseName = RepositoryName.ToLower();
                // The lowercased name tracks which repository is open, so each attachment from
                // another repository switches it, compared case-insensitively.
                LFDocument workDocument;
                DocumentProcessor91.IDocumentExporter wdExporter;

                // Collects the labels of invalid address fields so that one error can name all of
                // them.
                string invalidFields = "";

                MailMessage msg = new MailMessage();
                try
                {
                    MailSettings mailsettings = Configuration.GetConfiguration().MailSettings;
                    msg.From = new System.Net.Mail.MailAddress(mailsettings.ReplyEmail, string.IsNullOrEmpty(mailsettings.ReplyDisplayName) ? StringTable.GetString("WA_FROM_DISPLAY_NAME") : mailsettings.ReplyDisplayName);
                }
                catch
                {
                    // A configured reply address that MailAddress rejects, such as an empty one,
                    // marks the From field as invalid.
                    invalidFields = StringTable.GetString("FROM_PROMPT");
                }

                string[] toAddr = this.hfTo.Value.Split(";,".ToCharArray());
                foreach (string s in toAddr)
                {
                    try
                    {
                        msg.To.Add(new System.Net.Mail.MailAddress(s));
                    }
                    catch
                    {
                        if (invalidFields != "")
                        {
                            invalidFields += ", ";
                        }
                        invalidFields += StringTable.GetString("TO_PROMPT");
                        break;
                    }
                }


                if (invalidFields != "")
                {
                    throw new Exception(StringTable.GetString("VALID_DATA_IN_X_FIELDS_REQUIRED") + " '" + invalidFields + "'");
                }

                msg.SubjectEncoding = System.Text.Encoding.UTF8;
                msg.Subject = hfSubject.Value;
                msg.Body = TextArea1.Value;

                ICollection<EmailAttachmentInfo> eas = EmailBasketManager.GetManager(Session).GetAttachments();
                // This is empty when every entry checkbox was cleared.
                if (eas.Count == 0)
                {
                    throw new Exception(StringTable.GetString("PLEASE_SELECT_DOCUMENTS_TO_EMAIL"));
                }

                // A random folder name keeps concurrent sends apart. The folder is created only in
                // zip mode, and CreateDirectory does nothing once it exists.
                String tempFolderName = Path.GetRandomFileName();
                string tempFolderFullPath = Path.Combine(Configuration.GetTempDirectoryPath(), tempFolderName);
                List<string> lFilesToZip = new List<string>();
                lFilesToZip.Clear();
                foreach (EmailAttachmentInfo ea in eas)
                {
                    string docName = string.Empty;

                    if (!ea.repositoryName.ToLower().Equals(databaseName))
                    {
                        repository = manager.GetRepositoryByName(ea.repositoryName, false);
                        databaseName = ea.repositoryName.ToLower();
                    }

                    workDocument = (LFDocument)repository.GetEntryByID(ea.documentID);
                    ILFElectFile edoc = ((ILFDocument)workDocument).ElectFile;
                    LFDocumentPageStats pageStats = (LFDocumentPageStats)((ILFDocument)workDocument).PageStats;

                    // A fresh exporter is created per document; its source is set only in the file
                    // and zip branches.
                    wdExporter = new DocumentExporterClass();
                    switch (m_attachmentType)
                    {
                        case EmailAttachmentType.FILES:
                            // export to mailmessage stream
                            wdExporter.SourceDocument = workDocument;

                            // export a version of the image if appropriate
                            if (ea.attachImage && ((ILFDocumentPageStats)pageStats).ImageCount != 0)
                            {
                                // In file mode, the exporter callbacks add each produced stream
                                // straight to the message. Text produced with the images is
                                // renamed to .txt. An exception here leaves out only the image
                                // part of this document.
                                try
                                {
                                    this.m_DocumentFormat = this.getSelectedDocumentFormat();
                                    Dictionary<string, object> miscParams = new Dictionary<string, object>();
                                    // The selected watermark is passed to the image exporter
                                    // through this parameter dictionary.
                                    miscParams["selectedGroupWatermark"] = SelectWatermark.SelectedValue;

                                    TextExporter.FillTextStream textFileStream = new TextExporter.FillTextStream(
                                        delegate(System.IO.Stream stream, string name)
                                        {
                                            msg.Attachments.Add(new Attachment(stream, Path.ChangeExtension(name, ".txt")));
                                        }
                                    );

                                    ImageExporter.FillImageStream imageFileStream = new ImageExporter.FillImageStream(
                                        delegate(System.IO.Stream stream, string name, string extension)
                                        {
                                            msg.Attachments.Add(new Attachment(stream, name));
                                        }
                                     );

                                    (new ImageExporter()).FillDocumentImageStream(workDocument, null, pageStats, m_DocumentFormat, TBPassword.Value, miscParams, imageFileStream, textFileStream, System.Web.HttpContext.Current.Session, 0);
                                }
                                catch (System.Exception)
                                {
                                }
                            }

                            // export the e-doc if appropriate
                            if (ea.attachEDoc && !edoc.IsEmpty)
                            {
                                // Characters not allowed in file names are removed, and the
                                // extension is replaced by the electronic file's extension.
                                // ChangeExtension supplies the dot, so "Q3 report" with "pdf"
                                // becomes "Q3 report.pdf".
                                docName = System.IO.Path.ChangeExtension(String.Format("{0}", StringUtil.RemoveIllegalFileNameChar(((ILFDocument)workDocument).Name)), edoc.Extension);

                                try
                                {
                                    wdExporter.Format = Document_Format.ElectronicDocument;
                                    byte[] data = null;
                                    data = (byte[])wdExporter.Export();
                                    // An export that returns no bytes adds no attachment.
                                    if (data.Length > 0)
                                    {
                                        System.IO.MemoryStream ms = new MemoryStream(data);
                                        msg.Attachments.Add(new Attachment(ms, docName));
                                    }
                                }
                                catch (System.Exception)
                                { //not a fatal idea to not being able to attach the e-doc
                                }
                            }

                            // export an annotations file if appropriate
                            if (ea.attachText && (pageStats).TextCount > 0)
                            {
                                try
                                {
                                    TextExporter.FillTextStream textFileStream = new TextExporter.FillTextStream(
                                        delegate(Stream stream, string name)
                                        {
                                            // .txt
                                            if (Path.GetExtension(name) != ".txt")
                                            {
                                                // Names without an extension get .txt, and names
                                                // with another extension get .txt appended. So
                                                // "page1" becomes "page1.txt" and "notes.dat"
                                                // becomes "notes.dat.txt".
                                                if (String.IsNullOrEmpty(Path.GetExtension(name)))
                                                {
                                                    name = Path.ChangeExtension(name, ".txt");
                                                }
                                                else
                                                {
                                                    name += ".txt";
                                                }
                                            }
                                            msg.Attachments.Add(new Attachment(stream, name));
                                        }
                                    );

                                    Common.TextExporter.FillDocumentTextStream(workDocument, null, textFileStream, System.Web.HttpContext.Current.Session, false, 0);
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                            break;
                        case EmailAttachmentType.LINKS:
                            // The body is HTML-encoded only before the first link, because
                            // IsBodyHtml is set true below and later documents skip this step.
                            if (!msg.IsBodyHtml)
                            {
                                msg.Body = Server.HtmlEncode(msg.Body);
                            }
                            msg.Body += "<br/>";
                            LinkUrlObject url = GetLinkUrlObject(ea, workDocument);
                            string baseUrl = url.baseUrl + "{0}" + url.hashValue;

                            string fullLink = String.Format(baseUrl,
                                string.IsNullOrEmpty(this.ProfileDropDown.SelectedValue) ? "" : string.Format("&profile={0}", HttpUtility.UrlEncode(ProfileDropDown.SelectedValue)));

                            msg.Body += string.Format("<a href=\"{0}\">{1}</a>", Server.HtmlEncode(fullLink), Server.HtmlEncode(((ILFDocument)workDocument).DisplayName));
                            // Both newline forms are turned into <br/>. Repeating this for each
                            // document has no further effect, because the earlier text no longer
                            // contains newlines.
                            msg.Body = msg.Body.Replace("\r\n", "<br/>");
                            msg.Body = msg.Body.Replace("\n", "<br/>");

                            msg.IsBodyHtml = true;
                            break;
                        case EmailAttachmentType.ZIP:
                            // In zip mode each part is written to a new file in the temp folder
                            // and its path is recorded in lFilesToZip; the zip is built after all
                            // documents are processed.
                            System.IO.Directory.CreateDirectory(tempFolderFullPath);
                            wdExporter.SourceDocument = workDocument;
                            if (ea.attachImage && ((ILFDocumentPageStats)pageStats).ImageCount != 0)
                            {
                                this.m_DocumentFormat = this.getSelectedDocumentFormat();
                                try
                                {
                                    Dictionary<string, object> miscParams = new Dictionary<string, object>();
                                    miscParams["selectedGroupWatermark"] = SelectWatermark.SelectedValue;

                                    // Each callback copies the stream into a new file created with
                                    // CreateNew, which requires that the name is not already
                                    // taken. It then closes both streams and records the path.
                                    TextExporter.FillTextStream textFileStream = new TextExporter.FillTextStream(
                                       delegate(System.IO.Stream stream, string name)
                                       {
                                           string txtPath = System.IO.Path.Combine(tempFolderFullPath, name);
                                           txtPath = System.IO.Path.ChangeExtension(txtPath, ".txt");
                                           System.IO.FileStream destFS = new System.IO.FileStream(txtPath, System.IO.FileMode.CreateNew);
                                           WriteToStream(stream, destFS);
                                           stream.Close();
                                           destFS.Close();
                                           lFilesToZip.Add(txtPath);
                                       }
                                    );

                                    ImageExporter.FillImageStream imageFileStream = new ImageExporter.FillImageStream(
                                        delegate(Stream stream, string name, string extension)
                                        {
                                            string imgPath = System.IO.Path.Combine(tempFolderFullPath, name);
                                            System.IO.FileStream destFS = new System.IO.FileStream(imgPath, System.IO.FileMode.CreateNew);
                                            WriteToStream(stream, destFS);
                                            stream.Close();
                                            destFS.Close();
                                            lFilesToZip.Add(imgPath);
                                        }
                                    );

                                    ImageExporter ie = new ImageExporter();
                                    // A null password is passed here; in zip mode the password
                                    // protects the zip instead.
                                    ie.FillDocumentImageStream(workDocument, null, pageStats, m_DocumentFormat, null, miscParams, imageFileStream, textFileStream, System.Web.HttpContext.Current.Session, 0);
                                }
                                catch (System.Exception)
                                {
                                }
                            }

                            if (ea.attachEDoc && !edoc.IsEmpty)
                            {
                                docName = System.IO.Path.ChangeExtension(String.Format("{0}", StringUtil.RemoveIllegalFileNameChar(((ILFDocument)workDocument).Name)), edoc.Extension);

                                try
                                {
                                    wdExporter.Format = Document_Format.ElectronicDocument;
                                    string filename = System.IO.Path.Combine(tempFolderFullPath, docName);
                                    // The electronic file is written straight to disk rather than
                                    // read into memory as bytes.
                                    wdExporter.ExportToFile(filename);
                                    lFilesToZip.Add(filename);
                                }
                                catch (System.Exception)
                                {
                                }
                            }

                            if (ea.attachText && (pageStats).TextCount > 0)
                            {
                                try
                                {
                                    TextExporter.FillTextStream textFileStream = new TextExporter.FillTextStream(
                                        delegate(Stream stream, string name)
                                        {
                                            // Uses the same extension rule as file mode, applied
                                            // to the full temp path before the file is created.
                                            string txtPath = System.IO.Path.Combine(tempFolderFullPath, name);
                                            if (Path.GetExtension(txtPath) != ".txt")
                                            {
                                                if (String.IsNullOrEmpty(Path.GetExtension(txtPath)))
                                                {
                                                    txtPath = Path.ChangeExtension(txtPath, ".txt");
                                                }
                                                else
                                                {
                                                    txtPath += ".txt";
                                                }
                                            }
                                            System.IO.FileStream destFS = new System.IO.FileStream(txtPath, System.IO.FileMode.CreateNew);
                                            WriteToStream(stream, destFS);
                                            stream.Close();
                                            destFS.Close();
                                            lFilesToZip.Add(txtPath);
                                        }
                                    );

                                    Common.TextExporter.FillDocumentTextStream(workDocument, null, textFileStream, System.Web.HttpContext.Current.Session, false, 0);
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                            break;
                    }
                }
                //append footer.
                string footerMessage = null;
                // The footer uses the user's saved footer or the localized default, with system
                // tokens removed.
                footerMessage = userSettings["[SETTINGS]DefaultEmailFooter"] ?? StringTable.GetString("DEFAULT_EMAIL_MESSAGE_MULTIPLE_WITH_TOKEN");
                footerMessage = SystemTokenReplacer.RemoveSystemTokens(repository, footerMessage);
                // HTML bodies get the footer HTML-encoded. The dashed separator then becomes <hr/>
                // and the remaining newlines become <br/>; plain-text bodies keep their newlines.
                msg.Body += "\n\n------------\n\n" + (msg.IsBodyHtml ? Server.HtmlEncode(footerMessage) : footerMessage);
                if (msg.IsBodyHtml)
                {
                    msg.Body = msg.Body.Replace("------------\n", "<hr/>");
                    msg.Body = msg.Body.Replace("\n", "<br/>");
                }

                // Only zip mode adds paths, so this block runs only for zip sends that produced at
                // least one file.
                if (lFilesToZip.Count > 0)
                {
                    string AZip = System.IO.Path.Combine(tempFolderFullPath, m_ZipFileName);
                    System.IO.FileStream fsOut = System.IO.File.Create(AZip);
                    ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipOut = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fsOut);

                    // SharpZipLib takes levels from 0 to 9. Setting a password makes the entries
                    // encrypted.
                    zipOut.SetLevel(5);
                    if (!string.IsNullOrEmpty(TBPassword.Value))
                    {
                        zipOut.Password = this.TBPassword.Value;
                    }

                    // we will use this to number duplicate files
                    int numAdded = 0;

                    // add the numbered zip entries
                    foreach (string sfile in lFilesToZip)
                    {
                        // Each file is read fully into memory before being written as a zip entry,
                        // and its entry size is taken from the file length.
                        System.IO.FileStream tempFile = System.IO.File.OpenRead(sfile);
                        byte[] buffer = new byte[tempFile.Length];
                        tempFile.Read(buffer, 0, buffer.Length);

                        // numAdded is passed by reference so the helper can number entries whose
                        // names would repeat.
                        string entryName = StringUtil.GetSanitizedZipName(sfile, ref numAdded);

                        ICSharpCode.SharpZipLib.Zip.ZipEntry newEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(entryName);
                        newEntry.DateTime = DateTime.Now;
                        newEntry.Size = tempFile.Length;
                        tempFile.Close();
                        zipOut.PutNextEntry(newEntry);
                        zipOut.Write(buffer, 0, buffer.Length);
                    }

                    // Finish writes the zip directory before the streams are closed, and the zip
                    // is attached only after that.
                    zipOut.Finish();
                    zipOut.Close();
                    fsOut.Close();

                    msg.Attachments.Add(new Attachment(AZip));
                }

                System.Net.Mail.SmtpClient mailClient = GetSmtpClient();
                try
                {
                    mailClient.Send(msg);
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The basket is cleared whether or not sending succeeded. Disposing the
                    // message before deleting the folder releases the attachment streams,
                    // including the one on the zip file.
                    EmailBasketManager.GetManager(Session).ClearAttachments();
                    msg.Dispose();

                    if (lFilesToZip.Count > 0)
                    {
                        try
                        {
                            // Failure to delete the temp folder is ignored and does not turn a
                            // sent email into an error.
                            System.IO.Directory.Delete(tempFolderFullPath, true);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Display an error message as 'sending email' step.
                errorOccurred = true;
                // Setting InnerText encodes the message, and the newline replacement then shows
                // multi-line errors, such as the list of documents that could not be attached, one
                // per line.
                string emailErrorMessage = String.Format(StringTable.GetString("EMAIL_SEND_FAILED_FORMATTER"), ErrorHandler.Standardize(ex).Message);
                
                this.ErrorMessage.InnerText = emailErrorMessage;
                this.ErrorMessage.InnerHtml = this.ErrorMessage.InnerHtml.Replace("\n", "<br/>");
                this.ErrorMessage.Visible = true;
            }

            // The success message replaces the form only when no exception reached the outer
            // catch.
            if (!errorOccurred)
            {
                this.EmailSection.Visible = false;
                this.MessageDiv.Visible = true;
                this.MessageDiv.InnerText = StringTable.GetString("EMAIL_SUCCESSFULLY_SENT");
            }
        }

        /// <summary>
        /// Determines which attachment type was selected by the user.
        /// </summary>
        protected void GetAttachmentType()
        {
            // If SendFiles is checked, the mode is ZIP when SendZip is also checked and FILES
            // otherwise. In every other case the mode is LINKS.
            if (this.SendFiles.Checked)
            {
                m_attachmentType = (this.SendZip.Checked ? EmailAttachmentType.ZIP : EmailAttachmentType.FILES);
                return;
            }
            // default send documents as link.
            m_attachmentType = EmailAttachmentType.LINKS;
        } //GetAttachmentType

        /// <summary>
        /// Each request starts with this false; only ConfirmDownload_Click sets it before
        /// re-running the send, which lets the page-limit check be passed.
        /// </summary>
        bool m_confirmed = false;
        protected void DenyDownload_Click(object sender, System.EventArgs e)
        {
            // Declining sends nothing and just brings back the form. The stored password stays in
            // session until the next send removes it.
            this.EmailSection.Style["display"] = "";
            this.ConfirmSection.Style["display"] = "none";
        } //DenyDownload_Click

        protected void ConfirmDownload_Click(object sender, System.EventArgs e)
        {
            m_confirmed = true;
            this.EmailSection.Style["display"] = "";
            this.ConfirmSection.Style["display"] = "none";
            // The whole send is re-run: the basket is rebuilt from the posted checkboxes before
            // the message goes out.
            SendEmail_Click(sender, e);
        } //ConfirmDownload_Click
    }
}
