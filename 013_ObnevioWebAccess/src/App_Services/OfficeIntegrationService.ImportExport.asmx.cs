/*
 * Exposes session-enabled web methods that move document content between a client and a repository
 * in chunks, using temporary files held by the upload manager and named by string tokens. Each
 * import method follows one protocol: a call without a token creates a temp file from its chunk
 * and returns the token, later calls append to the file named by the token the client sends back,
 * and the call whose flags say no more data follows passes the assembled temp file to a private
 * helper that writes it into the document. Export works the other way: a temp file is built once,
 * then byte ranges of it are served per call. Every web method runs inside an OPDebug scope and
 * returns any exception as an error result instead of throwing. Helpers that replace pages also
 * try to purge the deleted pages from the recycle bin.
 */
using Obnevio.WebAccess.Common;
using System;
using System.IO;
using System.Web;
using DocumentProcessor91;
using LFSO91Lib;
using Brettle.Web.NeatUpload;

namespace Obnevio.WebAccess.App_Services
{
	public partial class OfficeIntegrationService : System.Web.Services.WebService
	{
		/// <summary>
		/// Returns one byte range of an exported image file per call. A request without a token
		/// first exports the document to a temp file, and the token, size, pages left and next page
		/// id go back so the client can ask for more ranges with that token. A request with a token
		/// echoes its own paging values and only reads from the existing file.
		/// </summary>
		[System.Web.Services.WebMethod(EnableSession = true)]
		public OPDocImagesExportResult ExportDocumentImages(string repositoryName, int docId, OPDocImagesExportRange range)
		{
			using (OPDebug op = new OPDebug(repositoryName))
			{
				try
				{
					OPDocImagesExportResult result = new OPDocImagesExportResult();
					string token = range.Token;
					int nextPageId = range.NextPageId;
					int pageLeft = range.PageLeft;
					// The export runs only on the token-less request, so Size is set only in that
					// first result.
					if (range == null || string.IsNullOrEmpty(range.Token))
					{
						long size;
						token = ExportDocumentImageToTemp(repositoryName, docId, range.CurrentPageId, out pageLeft, out nextPageId, out size);
						result.Size = size;
					}
					result.PageLeft = pageLeft;
					result.NextPageId = nextPageId;
					result.Token = token;
					UploadManager uploadManager = UploadManager.Instance;
					using (FileStream fs = uploadManager.OpenFileStream(token))
					{
						fs.Seek(range.Start, System.IO.SeekOrigin.Begin);
						// The range is clipped at the end of the file: for a 10,000-byte file with
						// Start 8,192 and End 16,384, min(1,808, 8,192) gives 1,808 bytes. The
						// cast to int limits one range to int.MaxValue bytes.
						int byteCount = (int)Math.Min(fs.Length - range.Start, range.End - range.Start);


						byte[] data = new byte[byteCount];
						fs.Read(data, 0, data.Length);
						result.RangeData = data;


					}
					op.Result = result;
				}
				catch (Exception ex)
				{
					op.Result = new OPDocImagesExportResult(ex);
				}
				// Whatever was stored in op.Result is returned, which on failure is the
				// exception-carrying result built in the catch.
				return op.Result as OPDocImagesExportResult;
			}
		}


		/// <summary>
		/// Receives an electronic file, and optionally its text, in chunks. Both tokens are
		/// returned on every call so the client can send them back with the next chunk.
		/// </summary>
		[System.Web.Services.WebMethod(EnableSession = true)]
		public OPElectImportResult ImportElectDocument(string repositoryName, int docId, OPElectDocImportData efile)
		{
			using (OPDebug op = new OPDebug(repositoryName))
			{
				try
				{
					bool first = (efile == null || string.IsNullOrEmpty(efile.ElectFileToken));
					// last is computed independently of first, so a single call whose chunk has no
					// more data after it both creates the temp files and imports them.
					bool last = efile != null && !efile.HasMoreElect && !efile.HasMoreText;

					string electToken = string.Empty;
					string textToken = string.Empty;
					UploadManager uploadManager = UploadManager.Instance;

					if (first)
					{
						electToken = uploadManager.CreateFile(efile.Data, efile.ElectDadaLength);
						// The text temp file is created only if the first chunk carries text;
						// later chunks with HasText append to the TextToken the client returns.
						if (efile.HasText)
						{

							textToken = uploadManager.CreateFile(efile.TextData, efile.TextLength);
						}
					}
					else
					{
						electToken = efile.ElectFileToken;
						textToken = efile.TextToken;
						electToken = uploadManager.WriteFile(electToken, efile.Data, efile.ElectDadaLength);
						if (efile.HasText)
						{
							textToken = uploadManager.WriteFile(textToken, efile.TextData, efile.TextLength);
						}
					}
					if (last)
					{
						ImportElectFromTemp(repositoryName, docId, electToken, textToken, efile.AutoGenerateText);
					}
					op.Result = new OPElectImportResult { ElectFileToken = electToken, TextToken = textToken };
				}
				catch (Exception ex)
				{
					op.Result = new OPElectImportResult(ex);
				}
				return op.Result as OPElectImportResult;
			}
		}


		/// <summary>
		/// Receives page text in chunks and replaces the document's pages with it on the final
		/// call. If HasText is false, first is false and last is true, so no file is written and
		/// TextExtractionCore gets the client's TextToken; when that is empty, text is extracted
		/// automatically instead.
		/// </summary>
		[System.Web.Services.WebMethod(EnableSession = true)]
		public OPTextExtractionResult TextExtraction(string repositoryName, int docId, OPTextExtractionData txtExtraction)
		{
			using (OPDebug op = new OPDebug(repositoryName))
			{
				try
				{
					bool first = txtExtraction.HasText && string.IsNullOrEmpty(txtExtraction.TextToken);
					bool last = !txtExtraction.HasText || (txtExtraction.HasText && !txtExtraction.HasMoreText);

					string textToken = string.Empty;
					UploadManager uploadManager = UploadManager.Instance;

					if (first)
					{
						textToken = uploadManager.CreateFile(txtExtraction.TextData, txtExtraction.TextLength);
					}
					else
					{

						textToken = txtExtraction.TextToken;
						if (txtExtraction.HasText)
						{
							textToken = uploadManager.WriteFile(textToken, txtExtraction.TextData, txtExtraction.TextLength);
						}
					}


					if (last)
					{
						TextExtractionCore(repositoryName, docId, textToken);
					}
					op.Result = new OPTextExtractionResult { TextToken = textToken };
				}
				catch (Exception ex)
				{
					op.Result = new OPTextExtractionResult(ex);
				}
				return op.Result as OPTextExtractionResult;
			}
		}


		/// <summary>
		/// Receives a document file in chunks; IsImage in the result is false on every call except
		/// the last, where the import helper reports whether the file was treated as an image.
		/// </summary>
		[System.Web.Services.WebMethod(EnableSession = true)]
		public OPDocImportResult ImportDocument(string repositoryName, int docId, OPDocImportData doc)
		{
			using (OPDebug op = new OPDebug(repositoryName))
			{
				try
				{
					bool first = (doc == null || string.IsNullOrEmpty(doc.DocToken));
					bool last = doc != null && !doc.HasMoreData;

					string docToken = string.Empty;
					bool isImage = false;
					UploadManager uploadManager = UploadManager.Instance;

					if (first)
					{
						docToken = uploadManager.CreateFile(doc.Data, doc.DataLength);
					}
					else
					{
						docToken = doc.DocToken;
						docToken = uploadManager.WriteFile(docToken, doc.Data, doc.DataLength);
					}
					if (last)
					{
						ImportDocFromTemp(repositoryName, docId, docToken, out isImage);
					}
					op.Result = new OPDocImportResult { DocToken = docToken, IsImage = isImage };
				}
				catch (Exception ex)
				{
					op.Result = new OPDocImportResult(ex);
				}
				return op.Result as OPDocImportResult;
			}
		}


		/// <summary>
		/// Receives one page's OCR text and word-location data as two parallel chunk streams. first
		/// depends only on TextToken, so both temp files are created together, and every later call
		/// appends to both. last needs both streams finished.
		/// </summary>
		[System.Web.Services.WebMethod(EnableSession = true)]
		public OPOCRedDocImportResult ImportOCRedDocument(string repositoryName, int docId, int pageId, OPOCRedDocImportData ocredDoc)
		{
			using (OPDebug op = new OPDebug(repositoryName))
			{
				try
				{
					bool first = (ocredDoc == null || string.IsNullOrEmpty(ocredDoc.TextToken));
					bool last = ocredDoc != null && !ocredDoc.HasMoreText && !ocredDoc.HasMoreLocation;

					string textToken = string.Empty;
					string locationToken = string.Empty;
					UploadManager uploadManager = UploadManager.Instance;

					if (first)
					{
						textToken = uploadManager.CreateFile(ocredDoc.TextData, ocredDoc.TextLength);
						locationToken = uploadManager.CreateFile(ocredDoc.LocationData, ocredDoc.LocationLength);
					}
					else
					{
						textToken = ocredDoc.TextToken;
						locationToken = ocredDoc.LocationToken;
						textToken = uploadManager.WriteFile(textToken, ocredDoc.TextData, ocredDoc.TextLength);
						locationToken = uploadManager.WriteFile(locationToken, ocredDoc.LocationData, ocredDoc.LocationLength);
					}
					if (last)
					{
						ImportOCRedDocFromTemp(repositoryName, docId, pageId, textToken, locationToken);
					}
					op.Result = new OPOCRedDocImportResult { TextToken = textToken, LocationToken = locationToken };
				}
				catch (Exception ex)
				{
					op.Result = new OPOCRedDocImportResult(ex);
				}
				return op.Result as OPOCRedDocImportResult;
			}
		}


		/// <summary>
		/// Receives a PDF in chunks; on the last call the whole request object goes to the helper,
		/// which reads its import options from it.
		/// </summary>
		[System.Web.Services.WebMethod(EnableSession = true)]
		public OPPDFImportResult ImportPDFDocument(string repositoryName, int docId, OPPDFImportData pdfDoc)
		{
			using (OPDebug op = new OPDebug(repositoryName))
			{
				try
				{
					bool first = (pdfDoc == null || string.IsNullOrEmpty(pdfDoc.PDFToken));
					bool last = pdfDoc != null && !pdfDoc.HasMorePDF;

					string pdfToken = string.Empty;
					UploadManager uploadManager = UploadManager.Instance;

					if (first)
					{
						pdfToken = uploadManager.CreateFile(pdfDoc.PDFData, pdfDoc.PDFLength);
					}
					else
					{
						pdfToken = pdfDoc.PDFToken;
						pdfToken = uploadManager.WriteFile(pdfToken, pdfDoc.PDFData, pdfDoc.PDFLength);
					}
					if (last)
					{
						ImportPDFDocFromTemp(repositoryName, docId, pdfToken, pdfDoc);
					}
					op.Result = new OPPDFImportResult { PDFToken = pdfToken };
				}
				catch (Exception ex)
				{
					op.Result = new OPPDFImportResult(ex);
				}
				return op.Result as OPPDFImportResult;
			}
		}

		/// <summary>
		/// Imports the electronic file from its temp file, then sets page text. When text is
		/// supplied or auto generation is asked for, existing pages are first deleted and purged
		/// with errors ignored, so the text lands on a fresh page set. Supplied text wins over auto
		/// generation; both start at page 1 in overwrite mode, supplied text being read as UTF-8.
		/// </summary>
		private void ImportElectFromTemp(string repositoryName, int docId, string electToken, string textToken, bool autoGenerateText)
		{
			ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);
			LFDatabase lfdb = cm.GetRepositoryByName(repositoryName);
			UploadManager uploadManager = UploadManager.Instance;

			LFDocument lfdoc = OfficeIntegrationManager.GetDocument(lfdb, docId);
			if (lfdoc != null)
			{
				LFElectFileWriteStream fileWS = lfdoc.ElectFile.WriteStream;
				fileWS.Import(uploadManager.getFilePath(electToken));



				if (!string.IsNullOrEmpty(textToken) || autoGenerateText)
				{
					try
					{
						// The cutoff is taken before the pages are deleted so PurgePages can pick
						// out the recycle-bin entries this deletion creates.
						DateTime cutoff = DateTime.UtcNow;
						LFDocumentPages pages = lfdoc.Pages;
						pages.MarkAllPages();
						pages.DeleteMarkedPages();
						PurgePages(lfdb, cutoff, lfdoc.EntryGUID);
					}
					catch
					{
					}
				}
				if (!string.IsNullOrEmpty(textToken))
				{
					DocumentImporter importer = new DocumentImporterClass();
					importer.PageIndex = 1;
					importer.PageAction = Import_Page_Action.IPA_Overwrite;
					importer.Document = lfdoc;
					importer.TextEncoding = Text_Encoding.TE_UTF8;
					importer.ImportTextFromFile(uploadManager.getFilePath(textToken));
				}
				else if (autoGenerateText)
				{
					try
					{
						TextExtractor extractor = new TextExtractorClass();
						extractor.ExtractText(lfdoc, 1, Import_Page_Action.IPA_Overwrite);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Permanently removes recycle-bin entries whose GUID matches the given one and which were
		/// deleted at or after the cutoff. It does nothing when the connection lacks the
		/// audit-recycle-bins privilege, and looks only at the 100 most recently deleted entries.
		/// </summary>
		private void PurgePages(LFDatabase lfdb, DateTime cutoff, string tocuuid)
		{
			if (!lfdb.CurrentConnection.get_HasPrivilege(Privilege.LFPRIV_AUDITRECYCLEBINS))
			{
				return;
			}
			LFRecycleBin bin = lfdb.GetRecycleBin(true);
			LFRecycleBinListing recycledEntries = bin.GetListing(100, Recycle_Bin_Column.RBC_DELETED, Sort_Direction.SD_DESCENDING);

			// The cutoff is truncated to the whole minute: 10:42:37.5 UTC becomes 10:42:00, so
			// entries deleted earlier in that same minute also qualify.
			cutoff = new System.DateTime(cutoff.Year, cutoff.Month, cutoff.Day, cutoff.Hour, cutoff.Minute, 0, 0, DateTimeKind.Utc);

			// Listing rows are indexed from 1 to RowCount inclusive.
			for (int i = 1; i <= recycledEntries.RowCount; i++)
			{
				LFRecycleBinEntry recycleBinEntry = recycledEntries.get_RecycleBinEntry(i);
				DateTime dt = recycleBinEntry.Deleted;
				// Rows are sorted newest first, so the first row older than the cutoff means every
				// remaining row is older too.
				if (dt.ToUniversalTime() < cutoff)
				{
					break;
				}

				if (recycleBinEntry.EntryGUID == tocuuid)
				{
					recycleBinEntry.Purge();
				}
			}
		}
		/// <summary>
		/// Replaces all pages' text: pages are deleted and purged first with errors ignored, then
		/// the uploaded UTF-8 text is imported from page 1, or, without a token, text is
		/// auto-extracted with any extraction error ignored.
		/// </summary>
		private void TextExtractionCore(string repositoryName, int docId, string textToken)
		{
			ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);
			LFDatabase lfdb = cm.GetRepositoryByName(repositoryName);
			UploadManager uploadManager = UploadManager.Instance;

			LFDocument lfdoc = OfficeIntegrationManager.GetDocument(lfdb, docId);
			if (lfdoc != null)
			{
				try
				{
					DateTime cutoff = DateTime.UtcNow;
					LFDocumentPages pages = lfdoc.Pages;
					pages.MarkAllPages();
					pages.DeleteMarkedPages();
					PurgePages(lfdb, cutoff, lfdoc.EntryGUID);
				}
				catch
				{
				}

				if (!string.IsNullOrEmpty(textToken))
				{
					DocumentImporter importer = new DocumentImporterClass();
					importer.PageIndex = 1;
					importer.PageAction = Import_Page_Action.IPA_Overwrite;
					importer.Document = lfdoc;
					importer.TextEncoding = Text_Encoding.TE_UTF8;
					importer.ImportTextFromFile(uploadManager.getFilePath(textToken));
				}
				else
				{
					try
					{
						TextExtractor extractor = new TextExtractorClass();
						extractor.ExtractText(lfdoc, 1, Import_Page_Action.IPA_Overwrite);
					}
					catch
					{
					}
				}
			}

		}
		/// <summary>
		/// Imports an uploaded file as images or as text. A path ending in .txt, in any case, is
		/// always text; any other file is checked by IsAnImageFile. isImage is assigned before the
		/// document lookup so the out value is set even when no document is found.
		/// </summary>
		private void ImportDocFromTemp(string repositoryName, int docId, string docToken, out bool isImage)
		{
			ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);
			LFDatabase lfdb = cm.GetRepositoryByName(repositoryName);
			UploadManager uploadManager = UploadManager.Instance;

			LFDocument lfdoc = OfficeIntegrationManager.GetDocument(lfdb, docId);
			isImage = false;
			if (lfdoc != null)
			{
				string path = uploadManager.getFilePath(docToken);
				DocumentImporter importer = new DocumentImporterClass();
				if (!string.Equals(Path.GetExtension(path), ".txt", StringComparison.OrdinalIgnoreCase))
				{
					isImage = importer.IsAnImageFile(path);
				}
				importer.PageIndex = 1;
				importer.PageAction = Import_Page_Action.IPA_Overwrite;
				importer.Document = lfdoc;
				if (isImage)
				{
					importer.ImportImagesFromFile(path);
				}
				else
				{
					importer.TextEncoding = Text_Encoding.TE_UTF8;
					importer.ImportTextFromFile(path);
				}
			}
		}
		/// <summary>
		/// Sets the text of one page and appends the uploaded word rectangles to its word
		/// locations. The text is replaced only when the text file is non-empty; locations are read
		/// until the reader reports end of stream, then the locations and the page are saved.
		/// </summary>
		private void ImportOCRedDocFromTemp(string repositoryName, int docId, int pageId, string txtToken, string locToken)
		{
			ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);
			LFDatabase lfdb = cm.GetRepositoryByName(repositoryName);
			LFDocument lfdoc = OfficeIntegrationManager.GetDocument(lfdb, docId);

			if (lfdoc != null)
			{
				// pageId is used directly as the index into the document's page collection.
				LFPage lfpage = lfdoc.Pages[pageId];

				UploadManager uploadManager = UploadManager.Instance;
				string txtPath = uploadManager.getFilePath(txtToken);
				string txt = System.IO.File.ReadAllText(txtPath);

				if (!string.IsNullOrEmpty(txt))
				{
					LFText t = lfpage.Text;
					t.Text = System.IO.File.ReadAllText(txtPath);
					t.Update();
				}

				string locPath = uploadManager.getFilePath(locToken);
				WordLocationsReader locReader = new WordLocationsReader(locPath);

				LFWordLocations locations = lfpage.WordLocations;

				while (!locReader.EndOfStream)
				{
					WordRectangle loc = locReader.Read();
					LFRectangle rect = new LFRectangleClass();
					rect.Left = loc.Left;
					rect.Top = loc.Top;
					rect.Right = loc.Right;
					rect.Bottom = loc.Bottom;
					locations.AppendLocation(rect);
				}
				locations.Update();
				lfpage.Update();


			}
		}
		/// <summary>
		/// Translates the request flags into PDF import options and imports the file into the
		/// document. Example: ImportPDFPages false and ImportText true give pages on, images off,
		/// electronic document on (because pages are off), annotations off and text on. A password,
		/// when given, is used as both user and owner password.
		/// </summary>
		private void ImportPDFDocFromTemp(string repositoryName, int docId, string pdfToken, OPPDFImportData pdfDoc)
		{
			ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);
			LFDatabase lfdb = cm.GetRepositoryByName(repositoryName);

			LFDocument lfdoc = OfficeIntegrationManager.GetDocument(lfdb, docId);

			if (lfdoc != null)
			{
				PdfImporter91.PdfImportOptions pdfImportOptions = new PdfImporter91.PdfImportOptions();
				pdfImportOptions.SetImportPDFPages(pdfDoc.ImportText || pdfDoc.ImportPDFPages);
				pdfImportOptions.SetImportImages(pdfDoc.ImportPDFPages);
				pdfImportOptions.SetImportPDFEdoc((!pdfDoc.ImportPDFPages || pdfDoc.ImportPDFEdoc));
				pdfImportOptions.SetImportAnnots(pdfDoc.ImportPDFPages && pdfDoc.ConvertPDFAnnots);
				pdfImportOptions.SetImportText(pdfDoc.ImportText);
				pdfImportOptions.SetMonochrome(pdfDoc.Monochrome);
				pdfImportOptions.SetResolution(pdfDoc.Resolution);

				if (pdfDoc.IncludePDFAnnots)
				{
					pdfImportOptions.SetDisplayContent(PdfImporter91.PDFDisplayContent.PDC_PdfDoc);
				}
				else
				{
					pdfImportOptions.SetDisplayContent(PdfImporter91.PDFDisplayContent.PDC_Document);
				}

				if (!string.IsNullOrEmpty(pdfDoc.Password))
				{
					pdfImportOptions.SetUserPassword(pdfDoc.Password);
					pdfImportOptions.SetOwnerPassword(pdfDoc.Password);
				}
				PdfImporter91.PdfImporter pdfImporter = new PdfImporter91.PdfImporter(pdfImportOptions);
				// Existing pages are cleared only when the document has any; unlike the other
				// helpers, the document is updated before the purge.
				if (lfdoc.PageCount > 0)
				{
					//clear all pages before import
					try
					{
						DateTime cutoff = DateTime.UtcNow;
						LFDocumentPages pages = lfdoc.Pages;
						pages.MarkAllPages();
						pages.DeleteMarkedPages();
						lfdoc.Update();
						PurgePages(lfdb,cutoff, lfdoc.EntryGUID);
					}
					catch
					{
					}
				}

				UploadManager uploadManager = UploadManager.Instance;
				string filePath = uploadManager.getFilePath(pdfToken);
				pdfImporter.ImportPDFFile(filePath, lfdoc);



			}

		}

		/// <summary>
		/// Exports a document, or the document a shortcut points to, to a temp file and returns its
		/// token with the size and extension. A document with an electronic file extension is
		/// copied as is; otherwise its pages are rendered to PDF using the user's export settings.
		/// An audit event is reported only when the given reason id matches a reason available for
		/// the electronic-export event.
		/// </summary>
		private string ExportElectDocumentToTemp(string repositoryName, int docId, OPAuditReason reason, out string extension, out long size)
		{
			UploadManager uploadManager = UploadManager.Instance;
			string tempId = string.Empty;
			long totalSize = 0;
			ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);

			Repository repository = cm.GetRepositoryByNameEx(repositoryName);
			LFDatabase lfdb = repository.DB;
			LFConnection lfconn = repository.Conn;
			LFDocument lfdoc = null;

			// A shortcut is followed one level, and only when it references a document.
			LFEntry lfdocentry = lfdb.GetEntryByID(docId);
			if (lfdocentry.EntryType == EntryType.LFENTRY_DOCUMENT)
			{
				lfdoc = lfdocentry as LFDocument;
			}
			else if (lfdocentry.EntryType == EntryType.LFENTRY_SHORTCUT)
			{
				LFShortcut shortcut = lfdocentry as LFShortcut;
				if (shortcut.EntryReferencedType == EntryType.LFENTRY_DOCUMENT)
				{
					lfdoc = shortcut.EntryReferenced as LFDocument;
				}
			}

			LFAuditReason lfAR = null;
			if (reason != null)
			{
				// The audit reason is looked up by id among the reasons the connection offers for
				// this event; with no match lfAR stays null and no event is reported.
				LFCollection ars = lfconn.GetAvailableAuditReasons(Audit_Event.LFAUDITEVENT_EXPORTED_ELECTRONIC_DOCUMENT);
				foreach (LFAuditReason ar in ars)
				{
					if (ar.ID == reason.Id)
					{
						lfAR = ar;
						break;
					}
				}
			}
			if (!string.IsNullOrEmpty(lfdoc.ElectFile.Extension))
			{
				if (!lfdoc.ElectFile.IsEmpty)
				{
					//export electronic file
					LFElectFileReadStream fileRS = lfdoc.ElectFile.ReadStream;

					fileRS.Open();
					// The file is copied in reads of up to 4,096 bytes until a read returns null
					// or no bytes; the first chunk creates the temp file, later chunks append, and
					// totalSize sums their lengths.
					byte[] fileData = (byte[])fileRS.ReadData(4096);

					while (fileData != null && fileData.Length > 0)
					{
						if (string.IsNullOrEmpty(tempId))
						{
							tempId = uploadManager.CreateFile(fileData);
						}
						else
						{
							tempId = uploadManager.WriteFile(tempId, fileData);
						}

						totalSize += fileData.Length;
						fileData = (byte[])fileRS.ReadData(4096);

					}

					fileRS.Close();


				}
				else
				{
					// An electronic file with an extension but no content still yields a temp
					// file, holding zero bytes.
					tempId = uploadManager.CreateFile(new byte[0]);
					totalSize = 0;

				}

				if (lfAR != null)
				{

					LFAuditEvent newEvent = new LFAuditEventClass();
					(newEvent as ILFAuditEvent).SetAuditReason(lfAR);
					(newEvent as ILFAuditEvent).EventType = Audit_Event.LFAUDITEVENT_EXPORTED_ELECTRONIC_DOCUMENT;
					(newEvent as ILFAuditEvent).Format = lfdoc.ElectFile.Extension;
					newEvent.ReportAuditEvent(lfdoc, reason.Comment);
				}

				extension = lfdoc.ElectFile.Extension;
			}
			else
			{
				Obnevio.WebAccess.Common.UserSettings.UserSettings us = cm.GetUserSettings(lfdb);
				// Each setting counts as on unless it is exactly "0", so a missing setting enables
				// its option.
				bool includeAnnotatations = !string.Equals(us["[SETTINGS]ExportImageIncludeAnnotations"], "0");
				bool includeRedactions = !string.Equals(us["[SETTINGS]ExportImageIncludeRedacts"], "0");
				bool convertPDFAnnotations = !string.Equals(us["[SETTINGS]ExportImageConvertPdfAnnotations"], "0");
				bool exportPDFA = !string.Equals(us["[SETTINGS]ExportImagePdfA"], "0");
				bool exportPDFLossless = !string.Equals(us["[SETTINGS]ExportImagePdfLossless"], "0");
				bool exportTextRedactText = !string.Equals(us["[SETTINGS]ExportTextRedactText"], "0");
				string redactChar = us["[SETTINGS]ExportTextRedactChar"];
				// The redaction pattern is padded to two characters: missing gives "X ", "#" gives
				// "# ", and a longer value keeps only its first two characters at the blackout
				// call.
				if (string.IsNullOrEmpty(redactChar))
				{
					redactChar = "X ";
				}
				else if (redactChar.Length < 2)
				{
					redactChar += " ";
				}

				PdfExporter91.ExportOptions exportOptions = new PdfExporter91.ExportOptions();
				exportOptions.SetMetadataOptions(PdfExporter91.MetaDataOptions.MDO_Extended);
				exportOptions.CreateBlankImageOnEmptyPDF = true;




				// File annotations and page content are always exported; page annotations are
				// added only when that setting is on.
				PdfExporter91.DocumentLayers documentLayers = PdfExporter91.DocumentLayers.LAYER_FileAnnotations | PdfExporter91.DocumentLayers.LAYER_PageContent;
				if (includeAnnotatations)
				{
					documentLayers |= PdfExporter91.DocumentLayers.LAYER_PageAnnotations;
				}
				exportOptions.SetLayers(documentLayers);

				if (includeRedactions)
				{
					exportOptions.SetRedactionOption(PdfExporter91.RedactionOptions.RO_ImageRedactions);
				}
				else
				{
					exportOptions.SetRedactionOption(PdfExporter91.RedactionOptions.RO_BlackOut);
				}


				if (convertPDFAnnotations)
				{
					exportOptions.SetAnnotationOptions(PdfExporter91.AnnotationOptions.AO_ImportAnnotation);
				}
				else
				{
					exportOptions.SetAnnotationOptions(PdfExporter91.AnnotationOptions.AO_AppendText);
				}

				if (exportPDFA)
				{
					exportOptions.SetPdfConformance(PdfExporter91.PdfConformances.PC_PDFA1A);
				}
				else
				{
					exportOptions.SetPdfConformance(PdfExporter91.PdfConformances.PC_PDF_1_3);
				}

				if (exportPDFLossless)
				{
					exportOptions.SetLossless(true);
				}
				else
				{
					exportOptions.SetLossless(false);
				}

				if (exportTextRedactText)
				{
					exportOptions.SetTextBlackoutCharacters(redactChar[0], redactChar[1]);
				}
				else
				{
					// Null characters are passed when text redaction output is turned off.
					exportOptions.SetTextBlackoutCharacters('\0', '\0');
				}

				PdfExporter91.PdfExporter pdfExporter = new PdfExporter91.PdfExporter(exportOptions);

				// The whole PDF is produced in memory and written to the temp file in one call.
				byte[] fileData = pdfExporter.ExportPages(lfdoc);

				tempId = uploadManager.CreateFile(fileData);
				totalSize = fileData.Length;

				extension = "pdf";

				if (lfAR != null)
				{
					LFAuditEvent newEvent = new LFAuditEventClass();
					(newEvent as ILFAuditEvent).SetAuditReason(lfAR);
					(newEvent as ILFAuditEvent).EventType = Audit_Event.LFAUDITEVENT_EXPORTED_ELECTRONIC_DOCUMENT;
					(newEvent as ILFAuditEvent).Format = "pdf";
					// The audited page range covers the whole document, e.g. "1-12" for 12 pages,
					// and is left unset when there are no pages.
					if (lfdoc.PageCount > 0)
					{
						string pages = "1-" + System.Convert.ToString(lfdoc.PageCount);
						(newEvent as ILFAuditEvent).PageRange = pages;
					}
					newEvent.ReportAuditEvent(lfdoc, reason.Comment);
				}
			}
			size = totalSize;


			return tempId;
		}




	}
}
