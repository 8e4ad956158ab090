/*
 * This page exports a single repository document as page images, page text or its stored
 * electronic file. On the first request, OnLoad resolves the document, following a shortcut to its
 * target. It then enables or disables each export kind from the document's image and text page
 * counts and its electronic flag, fills the watermark, audit reason and image format lists, and
 * picks a default kind. On postback, Download_Click runs after PageRangeValidate has passed and
 * builds the page list. For a PDF over the configured page limit it first shows a confirmation;
 * ConfirmDownload_Click then re-enters it with m_confirmed set. Otherwise it starts the export,
 * records the audit reason, polls until the export ends and redirects to the download page, while
 * RepositoryName, EntryID and ReturnAddress carry state between requests through ViewState.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;
using System.Text.RegularExpressions;
using Obnevio.DocumentServices;
using System.Threading;

namespace Obnevio.WebAccess.Light
{
    /// <summary>
    /// Download options page for one document; the controls below are filled from the page markup
    /// by ID.
    /// </summary>
    public class ExportAction : WebAccessPage
    {
        /// <summary>
        /// True when the request URL itself names ExportAction.aspx; set only during the first
        /// request and used there to force the electronic file option.
        /// </summary>
        protected bool m_DirectLaunch;
        /// <summary>
        /// Set only by ConfirmDownload_Click; as a plain field it is false again on every later
        /// request, so it lets just that one confirmed postback skip the PDF page limit check.
        /// </summary>
        protected bool m_confirmed;

        /// <summary>
        /// Read from configuration on each access; Download_Click compares the number of exported
        /// pages with it only when the format is PDF.
        /// </summary>
        protected int PageLimit
        {
            get 
            {
                return Obnevio.WebAccess.Common.Configuration.PDFPageLimit;
            }
        }

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Obnevio.WebAccess.Light.Header MainHeader;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl ExportSection;
        protected HtmlGenericControl ExportTitle;
        protected HtmlGenericControl OptionExportSection;
        protected HtmlGenericControl PageSelectionSection;
        protected HtmlInputRadioButton Quantity1;
        protected HtmlInputRadioButton Quantity2;
        protected HtmlInputText PageRange;
        protected CustomValidator PageRangeValidator;
        protected HtmlGenericControl ImageSection;
        protected HtmlInputRadioButton ImageSelect;
        protected DropDownList HowImageExport;
        protected HtmlInputPassword pdfpassword;
        protected HtmlGenericControl WatermarkSection;
        protected DropDownList SelectWatermark;
        protected HtmlGenericControl TextSection;
        protected HtmlInputRadioButton TextSelect;
        protected HtmlGenericControl ElectronicSection;
        protected HtmlInputRadioButton ElectronicSelect;
        protected HtmlGenericControl ElectFileDescription;
        protected HtmlGenericControl ExportReasonSection;
        protected DropDownList SelectExportReason;
        protected HtmlTextArea CommentTB;
        protected Button DownloadFile;
        protected HtmlGenericControl ConfirmSection;
        protected HtmlGenericControl PDFExceededMessage;
        protected Button ConfirmDownload;
        protected Button DenyDownload;
        protected HtmlAnchor ReturnLink;
        protected ExportStatus m_status = new ExportStatus();
        protected string m_filePath = string.Empty;
        protected string m_name = string.Empty;
        protected string m_extension = string.Empty;
        protected string m_mimeType = string.Empty;
        protected int m_reason = -1;
        protected string m_exportComment = string.Empty;

        /// <summary>
        /// All setup of choices and defaults happens on the first request only; postbacks keep the
        /// control state and only need the texts and click handlers set up again here.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Points the description label's "for" attribute at the electronic radio button's
            // client ID, so clicking the text selects that option.
            ElectFileDescription.Attributes["for"] = ElectronicSelect.ClientID;
            DownloadFile.Text = StringTable.GetString("DOWNLOAD_FILE");
            ConfirmDownload.Text = StringTable.GetString("YES");
            DenyDownload.Text = StringTable.GetString("NO");
            // The handlers are attached on every request, postbacks included, because ASP.NET
            // dispatches button click events only after load and needs them wired by then.
            ConfirmDownload.Click += new EventHandler(ConfirmDownload_Click);
            DenyDownload.Click += new EventHandler(DenyDownload_Click);

            if (!IsPostBack)
            {
                Uri url = Request.Url;

                // If the query string has no db, the setter ignores the null and the getter later
                // falls back to the logged-in or default repository.
                RepositoryName = Request["db"];
               
                try
                {
                    WebAccessSession session = WebAccessSession.GetSessionObject();
                    LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);
                    ILFEntry entry, parent;

                    // direct action
                    if (url.Segments[url.Segments.Length - 1].IndexOf("ExportAction.aspx") != -1)
                    {
                        // A direct launch offers only the electronic file, so the option section
                        // is hidden further down and the choice is forced.
                        m_DirectLaunch = true;
                       
                        // A missing or non-numeric id makes int.Parse throw, which the catch below
                        // turns into the page's error message with the export section hidden.
                        EntryID = int.Parse(Request["id"]);
                        entry = db.GetEntryByID(EntryID);
                        parent = entry.ParentFolder;
                        
                        // in case this came from the search results, include search results info in the return 
                        // address since these query string variables will not be preserved outside this method.
                        if (string.IsNullOrEmpty(Request["handle"]))
                        {
                            // The return address is built here because the start, listing and
                            // handle values exist only in this first request's query string;
                            // ReturnAddress is write-once, so later sets are ignored.
                            ReturnAddress = string.Format("FolderListing.aspx?db={0}&id={1}&start={2}", RepositoryName, parent.ID, Request["start"]);
                        }
                        else
                        {
                            ReturnAddress = string.Format("SearchResults.aspx?db={0}&start={1}&listing={2}&handle={3}", RepositoryName, Request["start"], Request["listing"], Request["handle"]);
                        }
                        
                        // Hides the option section, so the forced electronic export on a direct
                        // launch cannot be changed.
                        OptionExportSection.Visible = false;
                    }
                    else
                    {
                        // indirect action from a post
                        string[] entries = Request.Form.GetValues("SelectedEntries");
                        if (entries != null)
                        {
                            // When entries were posted, only the first selected entry is exported;
                            // any others in SelectedEntries are ignored.
                            EntryID = int.Parse(entries[0]);
                        }
                        else
                        {
                            EntryID = int.Parse(Request["id"]);
                        }
                        entry = db.GetEntryByID(EntryID);

                        // go back to export source
                        ReturnAddress = url.Segments[url.Segments.Length - 1] + url.Query;
                    }
                    // In the posted case the return target is the requesting page's last URL
                    // segment plus its query, e.g. "Browse.aspx?db=x&id=5" keeps its parameters.
                    ReturnLink.HRef = ReturnAddress;

                    // On a false result the method returns at once, leaving the error area and the
                    // option controls in their markup state.
                    if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                    {
                        return;
                    }
                    ErrorMessage.Visible = false;

                    // use referenced document if entry is shortcut
                    if (entry.EntryType == EntryType.SHORTCUT)
                    {
                        // The shortcut entry is disposed and replaced by its target, so every
                        // later read of page stats, flags and name describes the referenced
                        // document.
                        ILFEntry referencedEntry = ((LFShortcut)entry).EntryReferenced;
                        entry.Dispose();
                        entry = referencedEntry;
                    }

                    // An entry that is not a document fails this cast and ends in the catch block
                    // with the standardized error message.
                    LFDocument doc = (LFDocument)entry;
                    string filename = doc.DisplayName;
                    LFDocumentPageStats docuPageStats = doc.PageStats;
                    int docuPageImgCount = docuPageStats.ImageCount;
                    int docuPageTextCount = docuPageStats.TextCount;
                    string mimeType = "";
                    string extension = "";

                    // check for electronic file
                    if ((doc.Flags & (int)LFDocFlags.ELECTRONIC) != 0)
                    {
                        // MIME type and extension are read only when the ELECTRONIC flag bit is
                        // set; an empty MIME type below is what disables the electronic option.
                        ILFElectFile electfile = doc.ElectFile;
                        mimeType = electfile.MimeType;
                        extension = electfile.Extension;
                    }
                    // The entry is disposed once its counts, name and electronic details have been
                    // copied into locals; nothing after this reads it.
                    entry.Dispose();

                    // check the number of pages in the document, and enable or disable export options accordingly
                    if (docuPageImgCount == 0)
                    {
                        // With no image pages the whole image block is disabled, including format
                        // and PDF password. The image section's Disabled state is checked again
                        // later to disable watermarks as well.
                        ImageSection.Attributes["class"] = "Disabled";
                        ImageSection.Disabled = true;
                        ImageSelect.Disabled = true;
                        HowImageExport.Enabled = false;
                        pdfpassword.Disabled = true;
                        ImageSelect.Checked = false;
                    }
                    else
                    {
                        ImageSelect.Checked = true;
                    }

                    if (docuPageTextCount == 0)
                    {
                        TextSection.Attributes["class"] = "Disabled";
                        TextSection.Disabled = true;
                        TextSelect.Disabled = true;
                    }
                    else
                    {
                        // Default choice order is image, then text, then electronic. For example,
                        // 0 image pages and 3 text pages leaves image unchecked, so text becomes
                        // checked.
                        TextSelect.Checked = !ImageSelect.Checked;
                    }

                    // check for electronic file
                    if (mimeType == "")
                    {
                        // An empty MIME type disables the electronic option and shows the generic
                        // label instead of one that includes the extension.
                        ElectronicSection.Disabled = true;
                        ElectronicSection.Attributes["class"] = "Disabled";
                        ElectronicSelect.Disabled = true;
                        ElectFileDescription.InnerText = StringTable.GetString("ELECTRONIC_FILE");
                    }
                    else
                    {
                        // Electronic becomes the default only when neither image nor text was
                        // checked, e.g. a document with no image and no text pages but a stored
                        // file.
                        ElectronicSelect.Checked = ! (TextSelect.Checked || ImageSelect.Checked);
                        ElectFileDescription.InnerText = string.Format(StringTable.GetString("ELEC_FILE_FORMATTER"), extension);
                    }

                    // direct export only has electronic file
                    if (m_DirectLaunch)
                    {
                        // Overrides the defaults above; electronic is checked even when the
                        // document has no electronic file and that option was disabled.
                        ElectronicSelect.Checked = true;
                        ImageSelect.Checked = false;
                        TextSelect.Checked = false;
                    }

                    // Whole document is the default page selection, which also makes
                    // PageRangeValidate accept without checking the range field.
                    Quantity1.Checked = true;

                    if (ElectronicSelect.Checked)
                    {
                        // Page selection does not apply to an electronic file, so the quantity
                        // choices and range field are disabled when it is the chosen kind.
                        PageSelectionSection.Attributes["class"] = "Disabled";
                        PageSelectionSection.Disabled = true;
                        Quantity1.Disabled = true;
                        Quantity2.Disabled = true;
                        PageRange.Disabled = true;
                    }

                    // retrieve options for watermark and export reason
                    LFConnection cnx = db.CurrentConnection;
                    
                    // disable watermark options if image is unavailable
                    if (ImageSection.Disabled)
                    {
                        // Watermarks only apply to image exports, so they are disabled along with
                        // the image section.
                        WatermarkSection.Disabled = true;
                        WatermarkSection.Attributes["class"] = "Disabled";
                        SelectWatermark.Enabled = false;
                    }

                    LFGroupWatermarks gwm = cnx.GetEffectiveWatermarks();
                    if (gwm.Count < 1)
                    {
                        // With no effective watermarks the section is hidden; Download_Click then
                        // sees an empty list and passes an empty watermark.
                        WatermarkSection.Visible = false;
                    }
                    else
                    {
                        foreach(string wmName in gwm)
                        {
                            SelectWatermark.Items.Add(new ListItem(wmName));
                        }

                        // A dropdown with items already selects its first one by default, so
                        // setting index 0 here only restates that choice.
                        if (SelectWatermark.Items.Count > 1)
                        {
                            SelectWatermark.SelectedIndex = 0;
                        }
                    }

                    ILFCollection reasonColl = cnx.GetAvailableAuditReasons(Audit_Event.DOC_EXPORTED);
                    foreach (LFAuditReason reason in reasonColl)
                    {
                        // Each reason's ID is stored as the item value; Download_Click parses
                        // SelectedValue back to an int for the audit record.
                        SelectExportReason.Items.Add(new ListItem(reason.ReasonText, reason.ID.ToString(), true));
                    }

                    if (SelectExportReason.Items.Count > 0)
                    {
                        SelectExportReason.SelectedIndex = 0;
                    }
                    else
                    {
                        // Hiding this section is also the signal that Download_Click uses to skip
                        // recording an export reason.
                        ExportReasonSection.Visible = false;
                    }
                    
                    ExportTitle.InnerText = string.Format(StringTable.GetString("DOWNLOAD_FORMATTER"), filename);

                    // add the available image export formats
                    HowImageExport.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_PDF"), ((int)FileFormat.FF_PDF).ToString(), true));
                    // Item values are FileFormat numbers as strings. PDF is added first and so is
                    // the default selection; "PNG" maps to FF_COLOR_PNG and "2 color PNG" to
                    // FF_PNG.
                    HowImageExport.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFLZW"), ((int)FileFormat.FF_TIFFLZW).ToString()));
                    HowImageExport.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_JPEG"), ((int)FileFormat.FF_JPEG).ToString()));
                    HowImageExport.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_PNG"), ((int)FileFormat.FF_COLOR_PNG).ToString()));
                    HowImageExport.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_2_COLOR_PNG"), ((int)FileFormat.FF_PNG).ToString()));
                    HowImageExport.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFG4"), ((int)FileFormat.FF_TIFFG4).ToString()));
                    HowImageExport.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_BMP"), ((int)FileFormat.FF_BMP).ToString()));
                    HowImageExport.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFJPEG"), ((int)FileFormat.FF_TIFFJPEG).ToString()));
                }
                catch (Exception ex)
                {
                    // Any failure during setup replaces the whole export section with the
                    // standardized error message.
                    ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                    ErrorMessage.Visible = true;
                    ExportSection.Visible = false;
                }
            }
        }

        /// <summary>
        /// Declining the PDF page limit prompt returns to the option view without exporting; the
        /// password kept in Session stays there until a later PDF export runs.
        /// </summary>
        protected void DenyDownload_Click(object sender, EventArgs e)
        {
            this.ExportSection.Style["display"] = "";
            this.ConfirmSection.Style["display"] = "none";
        }
        
        protected void ConfirmDownload_Click(object sender, EventArgs e)
        {
            // Marks this request as confirmed so Download_Click skips the page limit prompt and
            // may use the password saved in Session.
            this.m_confirmed = true;
            this.ExportSection.Style["display"] = "";
            this.ConfirmSection.Style["display"] = "none";

            Download_Click(sender, e);
        }

        /// <summary>
        /// Runs on postback. It stops unless the page range validator passed, and it reaches the
        /// database only after the connection check succeeds.
        /// </summary>
        protected void Download_Click(object sender, EventArgs e)
        {
            if (!PageRangeValidator.IsValid)
            {
                return;
            }

            // verify connection is still available
            try
            {
                // The connection is checked again because the session may have ended since the
                // options were shown.
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                {
                    return;
                }

                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);

                // Each radio's Value is parsed as an ExportType; image wins if checked, then text,
                // otherwise electronic is used even if it is unchecked.
                Obnevio.WebAccess.Common.ExportType type = (Obnevio.WebAccess.Common.ExportType)int.Parse(ImageSelect.Checked ? ImageSelect.Value : TextSelect.Checked ? TextSelect.Value : ElectronicSelect.Value);
                string[] entries = new string[] { EntryID.ToString() };

                ErrorMessage.Visible = false;

                // use referenced document if entry is shortcut
                ILFEntry entry = db.GetEntryByID(EntryID);
                // Follows a shortcut to its target, as OnLoad does, so page counts and the audit
                // record use the real document.
                if (entry.EntryType == EntryType.SHORTCUT)
                {
                    entry = (entry as LFShortcut).EntryReferenced;
                }

                LFDocument doc = (LFDocument)entry;
                int pagecount = doc.Pages.Count;
                List<int> pages;

                // A null page list means the whole document, also when "selected pages" is chosen
                // but the range field is empty.
                if (Quantity1.Checked || string.IsNullOrEmpty(PageRange.Value))
                {
                    pages = null;
                }
                else
                {
                    string range = PageRange.Value;
                    // Whitespace is removed before the character check, so "1 - 3, 5" is tested as
                    // "1-3,5".
                    range = System.Text.RegularExpressions.Regex.Replace(range, @"\s+", string.Empty);

                    // Any character matched by this negated class rejects the range with
                    // PAGE_RANGE_INVALID before it is tokenized.
                    if (System.Text.RegularExpressions.Regex.IsMatch(range, @"[^(\d|\,|\-)]"))
                    {
                        throw new Exception(StringTable.GetString("PAGE_RANGE_INVALID"));
                    }
                    pages = RangeTokenizer.GetPages(range);

                }
                // The export call takes one page list per entry, and entries holds just this
                // document, so the array has one slot.
                List<int>[] pagerange = new List<int>[1];

                for (int i = 0; i < pagerange.Length; i++)
                {
                    // Only the first element of the parsed list is compared with the page count.
                    // For example, "12-14" on a 10 page document throws with the count 10 in the
                    // message.
                    if ((pages != null) && (pages.Count > 0) && (pages[0] > pagecount))
                    {
                        throw new Exception(string.Format(StringTable.GetString("PAGE_RANGE_EXCEEDED"), pagecount));
                    }

                    pagerange[i] = pages;
                }

                // A watermark is passed only for image exports when the list has entries; text and
                // electronic exports get an empty string.
                string watermark = SelectWatermark.Items.Count > 0 && type == Obnevio.WebAccess.Common.ExportType.Image ? SelectWatermark.SelectedValue : "";

                int exportId = 0;

                // The PDF path takes the options dictionary; every other image format and the text
                // and electronic kinds go through StartExport with the page array.
                if (type == Obnevio.WebAccess.Common.ExportType.Image && int.Parse(HowImageExport.SelectedValue) == (int)Obnevio.DocumentServices.FileFormat.FF_PDF)
                {
                    // check number of pages in PDF to see if limit is exceeded
                    if (!m_confirmed && ((Quantity1.Checked && pagecount > this.PageLimit) || (pages != null && pages.Count > this.PageLimit))) {
                        // retrieve string for message
                        string text = StringTable.GetString("EXCEED_PDF_PAGE_LIMIT_FORMATTER");
                        // Builds the limit phrase with singular or plural wording; a limit of 1
                        // gives "1 page", a limit of 50 gives "50 pages".
                        string param = string.Format("{0} {1}", this.PageLimit, StringTable.GetString(this.PageLimit == 1 ? "PAGE_LOWERCASE" : "PAGES_LOWERCASE"));

                        this.ExportSection.Style["display"] = "none";
                        this.ConfirmSection.Style["display"] = "";
                        this.PDFExceededMessage.InnerText = string.Format(text, param);
                        // The typed password is kept in Session because the confirming postback
                        // may arrive with an empty password field; it is read back below when
                        // m_confirmed is set.
                        Session["ExportActionPdfPassword"] = pdfpassword.Value;
                        return;
                    }

                    // use ExportWithOptions for PDFs, which is the only format that accepts the PageRange parameter
                    Dictionary<string, object> options = new Dictionary<string, object>();
                    // A null PageRange entry stands for the whole document, matching the null set
                    // earlier for whole document exports.
                    options.Add("PageRange", pages);
                    options.Add("Watermark", watermark);
                    string pdfpass = pdfpassword.Value;
                    // The stored password is used only on the confirmed postback and only when the
                    // field came back empty.
                    if (m_confirmed && string.IsNullOrEmpty(pdfpass)) {
                        pdfpass = Session["ExportActionPdfPassword"] as string;
                    }
                    // The stored password is removed on every PDF export, whether or not it was
                    // used.
                    Session.Remove("ExportActionPdfPassword");
                    if (!string.IsNullOrEmpty(pdfpass)) {
                        options.Add("UseSecurity", true);
                        options.Add("UserPassword", pdfpass);
                        options.Add("OwnerPassword", pdfpass);
                    }
                    // The same text serves as user and owner password whenever one was entered;
                    // with none, no security options are added.
                    exportId = Common.ExportServiceManager.Instance.StartExportWithOptions(RepositoryName, Obnevio.WebAccess.Common.ExportType.PDF, entries, options, false);
                }
                else
                {
                    // HowImageExport.SelectedValue is passed as the format string for every kind;
                    // -1 and the null argument are passed as they are.
                    exportId = Common.ExportServiceManager.Instance.StartExport(RepositoryName, type, entries, pagerange, null, watermark, HowImageExport.SelectedValue, -1, false);
                }

                // record the export reason for auditing
                if (ExportReasonSection.Visible)
                {
                    // The reason is recorded against the export ID with the comment text and the
                    // page list, which may be null for the whole document.
                    Common.ExportServiceManager.Instance.SetAuditReason(exportId, int.Parse(SelectExportReason.SelectedValue), CommentTB.Value, doc, pages);
                }

                // check status of export
                bool doneWait = false;
                ExportState state = ExportState.Exporting; // start in the exporting state
                // Polls the export every 100 milliseconds until it reports Completed or Failed;
                // there is no time limit, so the request waits as long as the export runs.
                while (!doneWait)
                {
                    ExportEntry entryinfo = Common.ExportServiceManager.Instance.GetExportEntry(exportId);
                    state = entryinfo.Status.State;
                    // On failure, output written so far is cleared and the export's own failure
                    // message is shown; no redirect happens.
                    if (state == ExportState.Failed)
                    {
                        this.Response.Clear();
                        this.ErrorMessage.InnerText = entryinfo.Status.FailMsg;
                        this.ErrorMessage.Visible = true;
                        doneWait = true;
                        return;
                    }
                    if (state == ExportState.Completed)
                    {
                        doneWait = true;
                    }
                    if (!doneWait)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }

                // if we are in the complete state, send the user to the page to download it from
                string expURL = "../Dialogs/Export/GetExportFile.aspx";
                // The download page is given the export ID as its token, e.g.
                // "../Dialogs/Export/GetExportFile.aspx?token=42".
                string args = string.Format("{0}={1}", "token", exportId.ToString());
                string loc = string.Format("{0}?{1}", expURL, args);
                Response.Redirect(loc);
            }
            catch (ThreadAbortException tae)
            {
                // Response.Redirect ends the request by throwing ThreadAbortException; it is only
                // logged here, and the runtime rethrows it after the catch, so the redirect still
                // completes.
                Logger.LogMessage(Logger.LogLevel.Debug, "ExportAction ThreadAbortException");
                Logger.LogException(tae);
            }
            catch (Exception ex)
            {
                Logger.LogMessage(Logger.LogLevel.Debug, "ExportAction Exception");
                Logger.LogException(ex);
                // Other errors, such as an invalid or too high page range or a parse failure,
                // clear the output and show the standardized message on the page.
                this.Response.Clear();
                
                this.ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                this.ErrorMessage.Visible = true;
            }
        }

        /// <summary>
        /// Check if the entered page range is valid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void PageRangeValidate(object sender, ServerValidateEventArgs e)
        {
            // Whole document exports need no range, so validation passes without looking at the
            // field.
            if (Quantity1.Checked)
            {
                e.IsValid = true;
                return;
            }

            // An empty field with "selected pages" chosen is rejected with its own message;
            // Download_Click then returns without exporting.
            if (string.IsNullOrEmpty(e.Value))
            {
                e.IsValid = false;
                PageRangeValidator.Text = StringTable.GetString("PAGE_RANGES_CANNOT_BE_BLANK");
                return;
            }

            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);
            ILFEntry entry = db.GetEntryByID(EntryID);
            if (entry.EntryType == EntryType.SHORTCUT)
            {
                entry = (entry as LFShortcut).EntryReferenced;
            }
            LFDocument doc = (LFDocument)entry;

            // The helper checks the range against the real page count of the document, following a
            // shortcut to it. Its message is copied to the validator whether or not the range is
            // valid.
            PageRangeObject result = PageRangeHelper.GetSortedPageRange(e.Value, doc.Pages.Count);

            e.IsValid = result.Valid;
            PageRangeValidator.Text = result.Message;
        }

        /// <summary>
        /// The name of the repository containing the document. This value is stored
        /// in ViewState.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                // Once stored, the ViewState value wins over the session's repositories for the
                // rest of this page's life.
                if (ViewState["RepositoryName"] != null)
                {
                    return (string)ViewState["RepositoryName"];
                }

                // No stored name: the logged-in repository is used, or the default one when no
                // login is found for it; the result is cached in ViewState.
                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                string repo = cm.GetLoggedInRepositoryName();

                if (string.IsNullOrEmpty(repo) || !ConnectionManager.IsLoggedIn(repo, Session))
                {
                    repo = cm.GetDefaultRepositoryName();
                }

                ViewState["RepositoryName"] = repo;
                return repo;
            }
            set
            {
                // Null is ignored, so a request without a db parameter falls back to the getter's
                // session lookup.
                if (value != null)
                {
                    ViewState["RepositoryName"] = value;
                }
            }
        }

        /// <summary>
        /// The entry id of the document to be exported.  This value is stored in view state.
        /// </summary>
        public int EntryID
        {
            get
            {
                // Reading before any value was set throws, since unboxing a missing ViewState
                // value to int fails.
                return (int) this.ViewState["EntryID"];
            }
            set
            {
                // Write-once: the first set wins, so postbacks keep the ID chosen on the first
                // request.
                if (this.ViewState["EntryID"] == null)
                {
                    this.ViewState["EntryID"] = value;
                }
            }
        }

        /// <summary>
        /// The address of the source of these export options.
        /// </summary>
        public string ReturnAddress
        {
            get
            {
                // Also write-once, so the address built on the first request stays the back link
                // on postbacks; it is null until set.
                return (string)this.ViewState["ReturnAddress"];
            }
            set
            {
                if (this.ViewState["ReturnAddress"] == null)
                {
                    this.ViewState["ReturnAddress"] = value;
                }
            }
        }
    }
}
