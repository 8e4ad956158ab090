/*
 * Builds the image-export options dialog for one repository document, which may be reached through
 * a shortcut. OnLoad reads the repository name, entry id and optional version number from the
 * request and loads the document. It then fills in the watermark choices, the page count, the
 * default page range and the output-format list. The chosen default format decides whether the PDF
 * password section is shown. Any failure during loading switches the dialog to an error view with
 * only a close button. The repository name and document id are kept in ViewState.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs.Export
{
	public class ImageExportPickerPage : DialogPage
	{
		protected HtmlForm form1;
		protected HtmlGenericControl ErrorMessage;
		protected HtmlGenericControl MainForm;
		protected HtmlGenericControl WatermarkPanel;
		protected WatermarksControl2 WatermarksCtrl;
		protected PagePickerCtrl PagePicker;
		protected DropDownList ImageFormatDD;
		protected HtmlGenericControl PasswordSection;
		protected TextBox PasswordBox;
		protected HiddenField PageCount;

		/// <summary>
		/// Integer codes of the two black-and-white formats, TIFF G4 and two-colour PNG, taken from
		/// the same enum that supplies the format list values.
		/// </summary>
		public readonly int TIFF_BW = (int)WA_Document_Format.TIFFG4;
		public readonly int PNG_BW = (int)WA_Document_Format.Two_Color_PNG;

		/// <summary>
		/// Kept in ViewState so the value survives postbacks; the DocumentId getter below unboxes
		/// and throws if nothing was ever stored.
		/// </summary>
		public string RepositoryName
		{
			get { return (string)this.ViewState["repositoryName"]; }
			set { this.ViewState["repositoryName"] = value; }
		}
		public int DocumentId
		{
			get { return (int)this.ViewState["documentId"]; }
			set { this.ViewState["documentId"] = value; }
		}
		public bool IsColorImage
		{
			get 
			{
				try
				{
					// Before the setter runs, ViewState holds null; unboxing null to bool throws,
					// and the catch turns that into false.
					return (bool)this.ViewState["isColorImage"];
				}
				catch (Exception)
				{
					return false;
				}
			}
			set { this.ViewState["isColorImage"] = value; }
		}

        public int PageLimit
        {
            get
            {
                // Read fresh from configuration on every access; nothing is cached on the page.
                return Configuration.PDFPageLimit;
            }
        }
		protected override void OnLoad(System.EventArgs e)
		{
			try
			{
				// Each load starts in the normal view, because the catch block below may have
				// switched the page to the error view.
				ErrorMessage.Style["display"] = "none";
				MainForm.Style["display"] = "";

				OKFunc = "OKClick";
				ShowButtons = true;
				HelpFile = Configuration.GetHelpUrl("#Exporting%20Images.htm");

				RepositoryName = Request["r"];
				// A missing or non-numeric "i" throws here, and the catch shows the standardized
				// error message.
				DocumentId = int.Parse(Request["i"]);
				string sVersion = Request["v"];
				int? versionNumber;
				// A missing or empty "v" means the current pages are used; a non-numeric value
				// throws into the catch.
				if (!String.IsNullOrEmpty(sVersion))
					versionNumber = int.Parse(sVersion);
				else
					versionNumber = null;

				// Only accept what we know as a valid repositoryAdapter.
				// This will throw an exception if we pass a bogus repository name.
				ConnectionManager cManager = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
				Repository repositoryAdapter = cManager.GetRepositoryByNameEx(RepositoryName);
				LFSO91Lib.LFDatabase repository = repositoryAdapter.DB;
				LFSO91Lib.LFConnection connection = repositoryAdapter.Conn;
				LFSO91Lib.ILFEntry entry = repository.GetEntryByID(DocumentId);

				// Only documents and shortcuts that point to documents resolve. For any other
				// entry tempDoc stays null, the GetTagWatermarks call below throws, and the error
				// view is shown.
				LFSO91Lib.LFDocument tempDoc = null;
				if (entry.EntryType == LFSO91Lib.EntryType.DocumentType)
				{
					tempDoc = (LFSO91Lib.LFDocument)entry;
				}
				else if (entry.EntryType == LFSO91Lib.EntryType.ShortcutLink)
				{
					LFSO91Lib.LFShortcut shortcut = (LFSO91Lib.LFShortcut)entry;
					if (shortcut.EntryReferencedType == LFSO91Lib.EntryType.DocumentType)
					{
						tempDoc = (LFSO91Lib.LFDocument)shortcut.EntryReferenced;
					}
				}

				// hide the watermarks panel if we don't have any watermarks available.
				LFSO91Lib.LFGroupWatermarks groupWatermarks = connection.GetEffectiveWatermarks();
				LFSO91Lib.ILFTagWatermarkListing tagWatermarks = tempDoc.GetTagWatermarks();

				// The panel is hidden only when both the group list and the tag list are empty;
				// otherwise the control receives both lists.
				if (groupWatermarks.Count < 1 && tagWatermarks.RowCount < 1)
					WatermarkPanel.Visible = false;
				else
				{
					WatermarksCtrl.tagListings = tagWatermarks;
					WatermarksCtrl.groupWatermarks = groupWatermarks;
				}

				// Total number of pages.
				LFSO91Lib.LFDocumentPages pages = null;
				// If a version is requested but the document is not version-controlled, the
				// current pages are used without any notice.
				if (versionNumber != null && tempDoc.VersionControlInfo.IsVersionControlled)
				{
					LFSO91Lib.LFVersionHistory versionHistory = tempDoc.VersionControlInfo.VersionHistory;
					LFSO91Lib.LFDocumentVersion version = (LFSO91Lib.LFDocumentVersion)versionHistory.get_VersionByNumber(versionNumber.Value);
					pages = version.Pages;
				}
				else
				{
					pages = tempDoc.Pages;
				}

				int totalPages = pages.Count;
				// The hidden field passes the page count to the client, and the range covers every
				// page: a 12-page document gives "1-12".
				PageCount.Value = totalPages.ToString();
				IsColorImage = isColorImage(pages);

                // default page range
                PagePicker.DefaultPageRange = "1-" + totalPages.ToString();

				// list of output formats.
				Common.UserSettings.UserSettings settings = cManager.GetUserSettings(repository);
                // Each list value is the format's enum integer as a string, so it can be compared
                // directly with the stored user setting below.
                ImageFormatDD.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_PDF"),
					((int)WA_Document_Format.PDF).ToString()));
                ImageFormatDD.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_TIFFLZW"),
					((int)WA_Document_Format.TIFFLZW).ToString()));
				ImageFormatDD.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_TIFFG4"),
					((int)WA_Document_Format.TIFFG4).ToString()));
				ImageFormatDD.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_BMP"),
					((int)WA_Document_Format.BMP).ToString()));
				ImageFormatDD.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_PNG"),
					((int)WA_Document_Format.PNG).ToString()));
				ImageFormatDD.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_2_COLOR_PNG"),
					((int)WA_Document_Format.Two_Color_PNG).ToString()));
				ImageFormatDD.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_JPEG"),
					((int)WA_Document_Format.JPEG).ToString()));
				ImageFormatDD.Items.Add(new ListItem(Resources.StringTable.GetString("DOCUMENT_FORMAT_TIFFJPEG"),
					((int)WA_Document_Format.TIFFJPEG).ToString()));

				// The user's last export format is preselected, with PDF as the fallback when no
				// setting is stored.
				String defaultExtension = settings["[SETTINGS]ExportImageFormat"];
				if (defaultExtension == null)
					defaultExtension = ((int)WA_Document_Format.PDF).ToString();
				ImageFormatDD.SelectedValue = defaultExtension;
				if (String.Equals(ImageFormatDD.SelectedValue, ((int)WA_Document_Format.PDF).ToString()))
				{
					// The password section is changed only when PDF is preselected. IsPDFA returns
					// the text "true" when the PDF/A setting is on, and the section is then
					// hidden.
					PasswordSection.Style[HtmlTextWriterStyle.Display] = String.Equals(IsPDFA(), "true") ? "none" : "";
				}

				WatermarksCtrl.RepositoryName = RepositoryName;
				WatermarksCtrl.EntryID = DocumentId + "";
				// The watermark control is told the repository and entry but does not load its own
				// script automatically.
				WatermarksCtrl.AutoLoadJavascript = false;
			}
			catch (Exception ex)
			{
				ErrorMessage.Style["display"] = "";
				MainForm.Style["display"] = "none";

				// The error view keeps only a Cancel button, relabelled "OK", so the user can just
				// close the dialog.
				OKFunc = null;
				ShowButtons = true;
				ShowOK = false;
				ShowCancel = true;
				HelpFile = null;
				CancelName = Resources.StringTable.GetString("OK");

				// The message is HTML-encoded before it is placed in the element.
				ErrorMessage.InnerText = Server.HtmlEncode(ErrorHandler.Standardize(ex).Message);
			}
			finally
			{
				// Runs on both the success path and the error path, after the dialog button
				// properties have been set.
				base.OnLoad(e);
			}
		}

		/// <summary>
		/// Returns the user's PDF/A export setting as the string "true" or "false" rather than as a
		/// bool. It resolves the repository again from RepositoryName, which must already be set in
		/// ViewState.
		/// </summary>
		public string IsPDFA()
		{
			ConnectionManager cManager = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
			// Only accept what we know as a valid repositoryAdapter.
			// This will throw an exception if we pass a bogus repository name.
			LFSO91Lib.LFDatabase repository = cManager.GetRepositoryByName(RepositoryName);
			Common.UserSettings.UserSettings settings = ConnectionManager.GetConnectionManager(Session).GetUserSettings(repository);
			if (!settings.ExportImagePdfA)
			{
				return "false";
			}

			return "true";
		}

		/// <summary>
		/// The PDF format's enum integer as a string, which is the same value used for the PDF list
		/// item.
		/// </summary>
		public static string GetPDFValue()
		{
			return ((int)WA_Document_Format.PDF).ToString();
		}

		/// <summary>
		/// Only the first page is inspected (the collection is indexed from 1). A page with no
		/// image data, or an empty collection, counts as not colour. A 1-bit image gives false, and
		/// a 24-bit image gives true.
		/// </summary>
		private static bool isColorImage(LFSO91Lib.LFDocumentPages docPages)
		{
			bool isColor = false;
			int pageCount = docPages.Count;
			if (pageCount >= 1)
			{
				LFSO91Lib.LFPage page = docPages[1];
				if (page.ImageSize > 0)
					isColor = page.Image.BitsPerPixel > 1;
			}
			return isColor;
		}
	}
}
