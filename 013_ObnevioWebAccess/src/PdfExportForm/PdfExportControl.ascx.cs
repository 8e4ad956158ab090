/*
 * Server-side PDF export form for a single document version. On the first request it reads the
 * repository, document and version from the request. It then fills in the watermark choices, the
 * default page range and the page count, and hides the password panel when the PDF/A setting is
 * on. The three identifiers are kept in ViewState so that the OK postback can use them. OkClick
 * checks the login, collects the page range, watermarks and optional password into an options
 * dictionary, and starts an export. It puts the returned token in a hidden field for the client.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.PdfExportForm
{
	public class PdfExportControl : System.Web.UI.UserControl
	{
		public string DialogID = null;

		protected HtmlGenericControl ErrorMessage;
		protected HtmlGenericControl MainForm;
		protected HtmlGenericControl WatermarkPanel;
		protected WatermarksControl2 WatermarksCtrl;
		protected Panel SelectPagesPanel;
		protected Obnevio.WebAccess.Dialogs.PagePickerCtrl PageSelection;
		protected Panel DocumentSecurityPanel;
		protected TextBox PdfPassword;
		protected HiddenField tokenValue;
		protected HiddenField PageCount;
		protected HiddenField RequiresReconnect;
		protected Button OkButton;
		protected Button CancelButton;

		/// <summary>
		/// Stored in ViewState, which is what carries these values from the first request to the
		/// OkClick postback.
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
		public int Version
		{
			get { return (int)this.ViewState["versionNumber"]; }
			set { this.ViewState["versionNumber"] = value; }
		}

        /// <summary>
        /// Read from configuration on every access.
        /// </summary>
        public int PageLimit
        {
            get
            {
                return Obnevio.WebAccess.Common.Configuration.PDFPageLimit;
            }
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
				// The normal view and the button captions are reset on every request, postbacks
				// included.
				ErrorMessage.Style["display"] = "none";
				MainForm.Style["display"] = "";
				OkButton.Text = StringTable.GetString("OK");
				CancelButton.Text = StringTable.GetString("CANCEL");

				// The document is loaded only on the first request; postbacks rely on ViewState
				// instead of the request parameters.
				if (!IsPostBack)
				{
					tokenValue.Value = string.Empty;
					RepositoryName = Request["RepositoryName"];
					// Convert.ToInt32 returns 0 for a missing parameter, and a Version of 0 means
					// the current pages are used.
					DocumentId = Convert.ToInt32(Request["DocumentId"]);
					Version = Convert.ToInt32(Request["Version"]);

					ConnectionManager cManager = ConnectionManager.GetConnectionManager(Session);

					Repository repositoryAdapter = cManager.GetRepositoryByNameEx(RepositoryName);
					LFSO91Lib.LFDatabase repository = repositoryAdapter.DB;
					LFSO91Lib.LFConnection connection = repositoryAdapter.Conn;

					LFSO91Lib.LFGroupWatermarks groupWatermarks = connection.GetEffectiveWatermarks();

					LFSO91Lib.ILFEntry entry = repository.GetEntryByID(DocumentId);
					// A shortcut is followed to its target. If the result is not a document,
					// tempDoc is null, and the next call throws into the catch.
					LFSO91Lib.LFDocument tempDoc = (entry.EntryType == LFSO91Lib.EntryType.ShortcutLink
						? (entry as LFSO91Lib.LFShortcut).EntryReferenced
						: entry
						) as LFSO91Lib.LFDocument;

					LFSO91Lib.ILFTagWatermarkListing tagWatermarks = tempDoc.GetTagWatermarks();

					Common.UserSettings.UserSettings settings = ConnectionManager.GetConnectionManager(Session).GetUserSettings(repository);
					// With PDF/A export on, the password panel is hidden.
					DocumentSecurityPanel.Style[HtmlTextWriterStyle.Display] = settings.ExportImagePdfA ? "none" : "";

					// Total number of pages.
					int tempVersion = Version;
					LFSO91Lib.LFDocumentPages pages = null;

					// A specific version's pages are used only when Version is positive and the
					// document is version-controlled; in every other case the current pages are
					// used.
					if (tempVersion > 0)
					{
						LFSO91Lib.ILFVersionControlInfo versionControlInfo = tempDoc.VersionControlInfo;

						if (versionControlInfo.IsVersionControlled)
						{
							LFSO91Lib.LFVersionHistory versionHistory = versionControlInfo.VersionHistory;
							LFSO91Lib.LFDocumentVersion version = (LFSO91Lib.LFDocumentVersion)versionHistory.get_VersionByNumber(tempVersion);
							pages = version.Pages;
						}
						else
						{
							pages = tempDoc.Pages;
						}
					}
					else
					{
						pages = tempDoc.Pages;
					}

					int totalPages = pages.Count;

					// The default range covers the whole document: for 8 pages it is "1-8".
					PageSelection.DefaultPageRange = "1-" + totalPages.ToString();

					PageCount.Value = totalPages + "";

					// hide the watermarks panel if we don't have any watermarks available.
					if (groupWatermarks.Count < 1 && tagWatermarks.RowCount < 1)
						WatermarkPanel.Visible = false;
					else
					{
						WatermarksCtrl.tagListings = tagWatermarks;
						WatermarksCtrl.groupWatermarks = groupWatermarks;
					}

					// The watermark control gets the entry and repository, but its script is not
					// loaded automatically.
					WatermarksCtrl.EntryID = DocumentId.ToString();
					WatermarksCtrl.RepositoryName = RepositoryName;
					WatermarksCtrl.AutoLoadJavascript = false;
				}
			}
			catch (Exception ex)
			{
				ErrorMessage.Style["display"] = "";
				MainForm.Style["display"] = "none";

				ErrorMessage.InnerText = Server.HtmlEncode(ErrorHandler.Standardize(ex).Message);
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
		}

		protected void OkClick(Object sender, EventArgs ea)
		{
			// If the session is not logged in to this repository, the export does not start; the
			// hidden flag tells the client to reconnect.
			if (!ConnectionManager.IsLoggedIn(RepositoryName, Session))
			{
				RequiresReconnect.Value = "true";
				return;
			}
			RequiresReconnect.Value = "";

			try
			{
				Dictionary<string, object> exportOptions = new Dictionary<string, object>();

				// A null page list means every page is exported.
				exportOptions.Add("PageRange", PageSelection.SelectedPages);
				// The selected group watermarks are joined with CRLF, so choosing "A" and "B"
				// gives "A\r\nB".
				exportOptions.Add("Watermark", String.Join("\r\n", WatermarksCtrl.SelectedGroupWatermarks.ToArray()));

				string pdfPassword = PdfPassword.Text;
				// Security options are added only when a password is typed; the same text is used
				// as both the user password and the owner password.
				if (!string.IsNullOrEmpty(pdfPassword))
				{
					exportOptions.Add("UseSecurity", true);
					exportOptions.Add("UserPassword", pdfPassword);
					exportOptions.Add("OwnerPassword", pdfPassword);
				}

				// PDF Export
				string[] entrySpecs = new string[1] { DocumentId.ToString() };
                // Exports exactly one entry, with the version from ViewState; this is 0 when none
                // was requested.
                int[] versionSpecs = new int[1] { Convert.ToInt32(Version) };
				int result = ExportServiceManager.Instance.StartExportWithOptions(RepositoryName, ExportType.PDF, entrySpecs, exportOptions, true, versionSpecs);
				// The integer returned when the export starts is written to a hidden field, where
				// the client can read it.
				tokenValue.Value = result.ToString();
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Response.End actually throws an exception to cause the thread to skip the rest of the things 
				// on the stack.  So we can safely ignore this error.
			}
		}

		protected void CancelClick(Object sender, EventArgs ea)
		{
		}
	}
}
