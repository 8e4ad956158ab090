/*
 * Builds the image-export options dialog for one repository document, opened either alone or as
 * one step of a zip export that walks through several documents. OnLoad reads the repository,
 * entry id, optional version and zip flag from the query string. It resolves the entry, following
 * a shortcut to its document, and fills the path header, page count, page range, watermark panel
 * and format list from that document and the user's stored settings. Values needed across
 * postbacks are kept in ViewState through the public properties. Any failure during setup swaps
 * the form for an error panel, and the finally block runs the base load in both cases and, for zip
 * exports, adds the step title and tab focus scripts.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using LFSO91Lib;
using Obnevio.WebAccess.Dialogs;

namespace Obnevio.WebAccess.Dialogs.Export
{
    public class MultiDocImageExportPickerPage : DialogPage
    {
        #region Protected Fields

        protected System.Web.UI.HtmlControls.HtmlTitle PageTitleEl;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;

        protected HtmlImage EntryIcon;
        protected HtmlGenericControl tbEntryPath;
        protected TextBox tbEntryPathTextBox;
        protected HtmlGenericControl MainForm;
        protected WatermarksControl2 WatermarksCtrl;
        protected HtmlGenericControl WatermarkPanel;
        protected PagePickerCtrl PagePicker;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ImageFormatHeader;
        protected System.Web.UI.WebControls.DropDownList ImageFormatDD;
        protected System.Web.UI.HtmlControls.HtmlGenericControl PasswordSection;
        protected System.Web.UI.WebControls.TextBox PasswordBox;
        protected System.Web.UI.HtmlControls.HtmlAnchor SettingsLink;
        protected System.Web.UI.WebControls.HiddenField PageCount;
        protected System.Web.UI.WebControls.CheckBox ApplyToAllCB;
        protected System.Web.UI.WebControls.Literal SetDocTitle;
        protected System.Web.UI.WebControls.Literal SetActiveTab;

        #endregion
        /// <summary>
        /// Instance constants equal to the list values given to the TIFF G4 and two-colour PNG
        /// entries of ImageFormatDD.
        /// </summary>
        public readonly int TIFF_BW = 7;
        public readonly int PNG_BW = 2;

        #region Public Properties
        /// <summary>
        /// Get/set the repository name
        /// </summary>		
        public string RepositoryName
        {
            // Kept in ViewState so the value set in OnLoad survives postbacks; reads as null if
            // never set.
            get
            {
                return (string)this.ViewState["repositoryName"];
            }
            set
            {
                this.ViewState["repositoryName"] = value;
            }
        }

        /// <summary>
        /// Get/set the document id
        /// </summary>
        public int DocumentId
        {
            // Unboxing a missing ViewState entry throws, so this must not be read before OnLoad
            // has stored the id.
            get
            {
                return (int)this.ViewState["documentId"];
            }
            set
            {
                this.ViewState["documentId"] = value;
            }
        }

        /// <summary>
        /// Get/set the document name
        /// </summary>
        public string DocumentName
        {
            get
            {
                return (string)this.ViewState["documentName"];
            }
            set
            {
                this.ViewState["documentName"] = value;
            }
        }

        /// <summary>
        /// Get/set whether the document is color
        /// </summary>
        public bool IsColorImage
        {
            get
            {
                // A missing entry unboxes from null and throws; the catch turns that into false,
                // so the flag reads as black and white until OnLoad sets it.
                try
                {
                    return (bool)this.ViewState["isColorImage"];
                }
                catch (Exception)
                {
                    return false;
                }
            }
            set
            {
                this.ViewState["isColorImage"] = value;
            }
        }

        /// <summary>
        /// Get/set whether the page is part of a zip export
        /// </summary>
        public bool IsZipExport
        {
            get
            {
                // Same fallback as IsColorImage: an unset flag reads as false, which means a
                // single-document export.
                try
                {
                    return (bool)this.ViewState["isZipExport"];
                }
                catch (Exception)
                {
                    return false;
                }
            }
            set
            {
                this.ViewState["isZipExport"] = value;
            }
        }


        /// <summary>
        /// Get the max number of pages to be exported as PDF
        /// </summary>
        public int PageLimit
        {
            get
            {
                // Read from configuration on every access rather than stored in ViewState.
                return Configuration.PDFPageLimit;
            }
        }
        #endregion

        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // Start in the normal state; the catch below reverses these two styles if setup
                // fails.
                ErrorMessage.Style["display"] = "none";
                MainForm.Style["display"] = "";

                this.OKFunc = "OKClick";
                this.ShowButtons = true;

                this.RepositoryName = Request["r"];
                // int.Parse throws on a missing or non-numeric id, which lands in the catch and
                // shows the error panel.
                this.DocumentId = int.Parse(Request["i"]);

                string version = Request["v"];
                // An empty or absent v means the current document; any other value must be numeric
                // or parsing fails into the error path.
                int? versionNumber = !string.IsNullOrEmpty(version) ? (int?)int.Parse(version) : null;
                // Any non-empty isZip value switches to zip mode, e.g. both isZip=1 and
                // isZip=false do.
                IsZipExport = Request["isZip"] != null && Request["isZip"] != "";

                if (!IsZipExport)
                {
                    this.HelpFile = Configuration.GetHelpUrl("#Exporting%20Images.htm");
                }
                else
                {
                    this.HelpFile = Configuration.GetHelpUrl("#Exporting%20Images.htm");
                    // In a zip export OK advances to the next document instead of finishing, and
                    // Cancel is hidden.
                    this.OKName = StringTable.GetString("NEXT");
                   
                    this.ShowCancel = false;
                    
                }
                // The repository's database and connection come from the session's connection
                // manager; the user settings object supplies the stored choices used below.
                ConnectionManager m = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                Repository repo = m.GetRepositoryByNameEx(this.RepositoryName);
                LFDatabase db = repo.DB;
                LFConnection conn = repo.Conn;
                UserSettings us = m.GetUserSettings(db);

                // The stored state is the string "1" for checked; any other value or an absent
                // setting leaves it unchecked.
                ApplyToAllCB.Checked = us["[WEBACCESS]MultiExportApplyAllState"] == "1";
                ApplyToAllCB.Text = StringTable.GetString("APPLY_SETTINGS_TO_ALL_DOCUMENTS");

                // get the entry and check type
                LFSO91Lib.ILFEntry entry = db.GetEntryByID(this.DocumentId);
                this.DocumentName = entry.Name;
                LFSO91Lib.LFDocument doc = null;
                // Only a document, or a shortcut whose target is a document, yields doc; for any
                // other entry type doc stays null.
                if (entry.EntryType == Entry_Type.entryTypeDocument)
                {
                    doc = (LFSO91Lib.LFDocument)entry;
                }

                if (entry.EntryType == Entry_Type.entryTypeShortcut)
                {
                    LFShortcut shortcut = (LFSO91Lib.LFShortcut)entry;
                    if (shortcut.EntryReferencedType == Entry_Type.entryTypeDocument)
                    {
                        // The shortcut's target document supplies pages, watermarks and the
                        // header, while DocumentName above keeps the shortcut's own name.
                        doc = (LFSO91Lib.LFDocument)shortcut.EntryReferenced;
                    }
                }

                LFSO91Lib.ILFDocumentVersion docVersion = null;
                // A version is looked up only when v was given and the document is under version
                // control; otherwise docVersion stays null and the current pages are used.
                if (versionNumber != null && doc.VersionControlInfo.IsVersionControlled)
                {
                    LFSO91Lib.ILFVersionHistory history = doc.VersionControlInfo.VersionHistory;
                    docVersion = history.VersionByNumber[versionNumber.Value];
                }

                // get watermarks
                LFGroupWatermarks groupWatermarks = conn.GetEffectiveWatermarks();
                LFSO91Lib.ILFTagWatermarkListing tagWatermarks = doc.GetTagWatermarks();
                // The watermark panel is hidden only when there are neither group watermarks nor
                // tag watermarks; otherwise the control receives both listings.
                if (groupWatermarks.Count < 1 && tagWatermarks.RowCount < 1)
                {
                    WatermarkPanel.Visible = false;
                }
                else
                {
                    WatermarksCtrl.tagListings = tagWatermarks;
                    WatermarksCtrl.groupWatermarks = groupWatermarks;
                }
                LoadDocInfo(doc, docVersion);

                // Page count and colour come from the chosen version's pages when one was found.
                LFDocumentPages pages = (docVersion == null ? doc.Pages : docVersion.Pages);
                int pagecount = pages.Count;
                this.PageCount.Value = pagecount.ToString();
                IsColorImage = isColorImage(pages);
                // The picker's default range covers every page, e.g. a 12-page document gives
                // "1-12".
                this.PagePicker.DefaultPageRange = "1-" + pagecount.ToString();

                UserSettings userSettings = m.GetUserSettings(db);

                // Initialize the controls
                this.ImageFormatDD.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_PDF"), 3.ToString()));
                // Each list item's value is the number stored in the ExportImageFormat setting; 3
                // is the value this page treats as PDF, as GetPDFValue and the forcePDF branch
                // show.
                this.ImageFormatDD.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFLZW"), 8.ToString()));
                this.ImageFormatDD.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFG4"), 7.ToString()));
                this.ImageFormatDD.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_BMP"), 13.ToString()));
                this.ImageFormatDD.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_PNG"), 1.ToString()));
                this.ImageFormatDD.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_2_COLOR_PNG"), 2.ToString()));
                this.ImageFormatDD.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_JPEG"), 6.ToString()));
                this.ImageFormatDD.Items.Add(new ListItem(StringTable.GetString("DOCUMENT_FORMAT_TIFFJPEG"), 9.ToString()));
                string imageFormat = userSettings["[SETTINGS]ExportImageFormat"];
                // With no stored format, the PDF value 3 is selected.
                if (imageFormat == null)
                {
                    imageFormat = 3.ToString();
                }
                this.ImageFormatDD.SelectedValue = imageFormat;

				// forcePDF=true, in any letter case, overrides the stored choice and locks the
				// list on PDF.
				if (string.Equals(Request["forcePDF"], "true", StringComparison.InvariantCultureIgnoreCase))
				{
					this.ImageFormatDD.SelectedValue = "3";
					this.ImageFormatDD.Enabled = false;

				}

                // The password section is styled only when PDF ends up selected: hidden when the
                // user's PDF/A export setting is on, shown otherwise.
                if (string.Equals(this.ImageFormatDD.SelectedValue, 3.ToString()))
                {
					this.PasswordSection.Style[HtmlTextWriterStyle.Display] = string.Equals(IsPDFA(), "true") ? "none" : "";
                }


                // The watermark control gets the repository and entry id, with AutoLoadJavascript
                // turned off.
                this.WatermarksCtrl.RepositoryName = RepositoryName;
                this.WatermarksCtrl.EntryID = this.DocumentId.ToString();
                WatermarksCtrl.AutoLoadJavascript = false;
            }
            catch (Exception ex)
            {
                // Any failure above swaps to the error panel: OK is hidden and Cancel, relabelled
                // OK, becomes the only button that closes the dialog.
                ErrorMessage.Style["display"] = "";
                MainForm.Style["display"] = "none";

                this.OKFunc = null;
                this.ShowButtons = true;
                this.ShowOK = false;
                this.ShowCancel = true;
                this.HelpFile = null;
                this.CancelName = StringTable.GetString("OK");
                // The standardized message is HTML-encoded before being set as InnerText.
                ErrorMessage.InnerText = Server.HtmlEncode(ErrorHandler.Standardize(ex).Message);
            }
            finally
            {
                // Runs after both the success and error paths, so the base dialog setup happens
                // either way; the zip additions below also run after a failure, provided the zip
                // flag had been read.
                base.OnLoad(e);

                if (IsZipExport)
                {
                    string sNumSelected = this.Request["curIndex"];
                    string sTotalSelected = this.Request["totalIndex"];

                    int.Parse(sNumSelected);
                    int.Parse(sTotalSelected);

                    // The title shows the step position, e.g. curIndex=2 and totalIndex=5 give the
                    // zip picker title followed by "[2/5]".
                    if (!String.IsNullOrEmpty(sNumSelected) && !String.IsNullOrEmpty(sTotalSelected))
                    {
                        string setDocTitleScript = String.Format("document.title = '{0} [{1}/{2}]';",
                                                                    StringTable.GetString("EXPORT_ZIP_PICKER_PAGE_TITLE"),
                                                                     sNumSelected, sTotalSelected
                                                                    );
                        this.SetDocTitle.Text = String.Format("{0}{1}{2}", "<script>", setDocTitleScript, "</script>");
                    }

                    // focusWMTab=true makes the client select the WatermarksTab child of the
                    // MainForm tab container once dojo has loaded, if that container exists.
                    if (string.Equals(Request["focusWMTab"], "true", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.SetActiveTab.Text = "<script>dojo.addOnLoad(function() { var tabControl = dijit.byId('MainForm'); if(tabControl) { tabControl.selectChild(dijit.byId('WatermarksTab')); } });</script>";
                    }

                    // Repeated here so the label also holds after the catch ran; the help file is
                    // cleared, overriding the URL set above.
                    this.OKName = StringTable.GetString("NEXT");
                    this.HelpFile = "";
                }
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns the PDF image format value
        /// </summary>
        /// <returns>PDF value</returns>
        public static string GetPDFValue()
        {
            // Same value used for the PDF list item and for the default format in OnLoad.
            return 3.ToString();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Determines the color capacity of a page image.
        /// </summary>
        /// <param name="docPages">Collection of document pages of the form used by LFL SO contained within an <see cref="ILFDocument"/> or an <see cref="ILFDocumentVersion"/>.</param>
        /// <returns>Returns true if the pages are color (more than black and white); otherwise returns false.</returns>
        private static bool isColorImage(LFDocumentPages docPages)
        {
            // Stays false when there are no pages or when the first page has no image data.
            bool isColor = false;

            int pageCount = docPages.Count;

            if (pageCount >= 1)
            {
                // The collection is indexed from 1, so this is the first page; only it decides the
                // result.
                LFPage firstPage = docPages[1];
                //Assert: there's at least one page

                if (firstPage.ImageSize > 0)
                {
                    // More than one bit per pixel counts as colour: 1 gives false, while 8 or 24
                    // give true.
                    isColor = (firstPage.Image.BitsPerPixel > 1);
                }
            }
            return isColor;
        }
        /// <summary>
        /// Re-draws the document title and type icon.
        /// </summary>
        private void LoadDocInfo(LFDocument doc, LFSO91Lib.ILFDocumentVersion version)
        {
            // The header path is the repository name followed by the document's full path, with
            // trailing backslashes removed and, when a version is given, the version number added
            // through a localised format.
            LFDatabase db = doc.Database;

            // The ../../ prefix makes the icon path resolve two folders above this dialog's URL.
            this.EntryIcon.Attributes["src"] = "../../" + EntryHelper.GetIconPathFromEntry(doc.ID, db, this.Server);

            //title
            string folderPath = "";
            folderPath += db.Name + "" + doc.FullPath;
            folderPath = folderPath.TrimEnd('\\');
            if (version != null)
            {
                folderPath = String.Format(StringTable.GetString("DOC_NAME_AND_REV_FORMATTER"), folderPath, version.VersionNumber);
            }

            tbEntryPathTextBox.Text = folderPath;
            string[] p = tbEntryPathTextBox.Text.Split('\\');
            // Only in a right-to-left UI with at least two segments is the plain text box replaced
            // by spans; otherwise the span container is hidden and the text box shows the path.
            if (StringTable.GetString("_DIRECTION") == "rtl" && p.Length > 1)
            {
                // Each segment is wrapped in left-to-right marks with bidi embedding so names keep
                // their order inside the right-to-left page; the first and last segments are
                // always shown, and 65 caps the characters counted before middle segments are cut.
                int maxPathLength = 65;
                int pathLength = 0;
                tbEntryPathTextBox.Visible = false;
                tbEntryPath.Controls.Add(new LiteralControl("<nobr><span style=\"unicode-bidi:embed;\">&lrm;" + HttpUtility.HtmlEncode(p[0]) + "&lrm;</span>"));
                pathLength += p[0].Length;
                tbEntryPath.Controls.Add(new LiteralControl("<span >\\</span>"));
                tbEntryPath.Controls.Add(new LiteralControl("<span style=\"unicode-bidi:embed;\">&lrm;" + HttpUtility.HtmlEncode(p[p.Length - 1]) + "&lrm;</span></nobr>"));
                pathLength += p[p.Length - 1].Length + 1;
                // Middle segments are added from the last inward, each inserted at index 2, right
                // after the first segment and its separator, so they end up in path order. Once
                // the running length reaches 65, an ellipsis replaces the rest. E.g. Repo\A\B\Doc
                // starts at 8, B brings it to 10 and A to 12, so the full path is shown.
                for (int j = p.Length - 2; j > 0; j--)
                {
                    pathLength += p[j].Length + 1;
                    if (pathLength < maxPathLength)
                    {
                        // Inserting the separator first and then the segment at the same index
                        // leaves the segment in front of its separator.
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span>\\</span>"));
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span style=\"unicode-bidi:embed;\">&lrm;" + HttpUtility.HtmlEncode(p[j]) + "&lrm;</span>"));
                    }
                    else
                    {
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span>...\\</span>"));
                        break;
                    }
                }

            }
            else
            {
                tbEntryPath.Visible = false;
            }
        }

        /// <summary>
        /// Returns the setting.
        /// </summary>
        /// <returns>"true" if the UserSetting is true; otherwise false</returns>
        public string IsPDFA()
        {
            // Looks the repository up again from the r query value and reads the user's PDF/A
            // export setting, returning it as the string "true" or "false".
            string RepositoryName = Request["r"];

            //Setup for image export
            ConnectionManager m = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
            LFDatabase db = m.GetRepositoryByName(RepositoryName);
            UserSettings us = ConnectionManager.GetConnectionManager(this.Session).GetUserSettings(db);


            if (!(us.ExportImagePdfA))
            {
                return "false";
            }
            else
            {
                return "true";
            }

        }
        #endregion
    }
}
