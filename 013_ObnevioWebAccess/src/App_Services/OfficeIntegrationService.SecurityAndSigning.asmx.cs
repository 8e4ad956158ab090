/*
 * Exports a document page image or a document version to temporary upload storage, and signs
 * documents for the Office integration web service. The export helpers read repository content in
 * 4 KB chunks. The first chunk creates an UploadManager file and returns a ticket, and each later
 * chunk is appended through that ticket. The public web methods get the repository from the
 * session's ConnectionManager. Each one runs inside an OPDebug scope and turns any exception into
 * an error result instead of throwing. GetManifest and SignDocument use the same version,
 * verification and signer tests to decide which existing signatures to remove and which to
 * counter-sign.
 */
using System;
using System.Linq;
using System.IO;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using LFSO91Lib;
using Obnevio.DistributedProcessing.Common;

namespace Obnevio.WebAccess.App_Services
{
    public partial class OfficeIntegrationService : System.Web.Services.WebService
    {
        #region Private Methods

        /// <summary>
        /// Scans pages from curPageId through Pages.Count and exports only the first page whose
        /// ImageSize is above zero, then stops. The outputs describe that page. Example: 5 pages,
        /// curPageId 2, page 2 empty and page 3 holding 10000 bytes. Chunks of 4096, 4096 and 1808
        /// bytes are stored, size is 10000, pageLeft is 5-3=2 and nextPageId is 4. If no page in
        /// the range has an image, the ticket stays empty, size is 0 and curPageId keeps its input
        /// value.
        /// </summary>
        private string ExportDocumentImageToTemp(string repositoryName, int docId, int curPageId, out int pageLeft, out int nextPageId, out long size)
        {
            pageLeft = 0;
            nextPageId = curPageId + 1;
            size = 0;

            UploadManager man = UploadManager.Instance;

            string ticketId = string.Empty;
            long readbytes = 0;
            int totalPageCount = 0;

            ConnectionManager cnMgr = ConnectionManager.GetConnectionManager(Session);
            LFDatabase db = cnMgr.GetRepositoryByName(repositoryName);
            ILFEntry entry = (ILFEntry)db.GetEntryByID(docId);

            // Only documents have pages. For any other entry type the loop is skipped, so the
            // method returns an empty ticket and a size of 0.
            if (entry.EntryType == EntryType.etDocument)
            {
                // Retrieve basic document info such as its name
                LFDocument doc = (LFDocument)entry;
                totalPageCount = doc.Pages.Count;

                // The bound is inclusive, so the indexer is called with every value from curPageId
                // up to and including Pages.Count.
                for (int i = curPageId; i <= totalPageCount; i++)
                {
                    LFPage page = doc.Pages[i];

                    // Pages without an image are passed over, which lets one call step across
                    // empty pages to the next page that has content.
                    if (page.ImageSize > 0)
                    {
                        LFImageReadStream lfImgStream = page.Image.ReadStream;
                        lfImgStream.Open();

                        byte[] eachRead = null;
                        // Each ReadData call asks for at most 4096 bytes. The loop ends when the
                        // stream returns null or an empty array.
                        while ((eachRead = (byte[])lfImgStream.ReadData(1024 * 4)) != null && eachRead.Length > 0)
                        {
                            // The first chunk creates the upload file and its ticket. Later chunks
                            // are written through the ticket returned by the previous call, and
                            // the ticket is reassigned from each call's result.
                            if (string.IsNullOrEmpty(ticketId))
                            {
                                ticketId = man.CreateFile(eachRead);
                            }
                            else
                            {
                                ticketId = man.WriteFile(ticketId, eachRead);
                            }
                            readbytes += eachRead.Length;
                        }
                        lfImgStream.Close();
                        // Records the exported page so the outputs computed below refer to it. The
                        // break stops the export after a single page image.
                        curPageId = i;
                        break;
                    }
                }
            }
            // The outputs are derived from the page actually exported, not from the page the
            // caller asked for. The caller passes nextPageId back as curPageId on its next call.
            pageLeft = totalPageCount - curPageId;
            nextPageId = curPageId + 1;
            size = readbytes;
            return ticketId;
        }

        /// <summary>
        /// Export a document version to Temp folder
        /// </summary>
        /// <param name="repositoryName">DB name</param>
        /// <param name="docId">Id of the document</param>
        /// <param name="version">Version # of the version</param>
        /// <param name="reason">The Audit Reason</param>
        /// <param name="extension">The output extension for the export</param>
        /// <param name="size">The number of bytes of data exported.</param>
        private string ExportDocVerToTemp(string repositoryName, int docId, int version, OPAuditReason reason, out string extension, out long size)
        {
            // Retrieve basic document info such as its name
            var manager = ConnectionManager.GetConnectionManager(Session);
            // The Repository wrapper supplies both the database, for document access, and the
            // connection, which is needed to list audit reasons.
            Repository repos = manager.GetRepositoryByNameEx(repositoryName);
            var db = repos.DB;
            var conn = repos.Conn;
            var oLFDoc = OfficeIntegrationManager.GetDocument(db, docId);

            // An audit reason is resolved only when the caller supplied one. If its Id matches
            // none of the reasons available for export events, auditReason stays null and no audit
            // event is reported.
            LFAuditReason auditReason = null;
            if (reason != null)
            {
                ILFCollection reasons = conn.GetAvailableAuditReasons(Audit_Event.AUDITEVENT_EXPORT);
                // Walks the COM collection by hand with its enumerator and stops at the first
                // reason whose ID equals reason.Id.
                for (System.Collections.IEnumerator enums = reasons.GetEnumerator(); enums.MoveNext(); )
                {
                    LFAuditReason ar = (LFAuditReason)enums.Current;
                    if (ar.ID == reason.Id)
                    {
                        auditReason = ar;
                        break;
                    }
                }
            }

            UploadManager man = UploadManager.Instance;
            string ticketId = string.Empty;
            long readbytes = 0;

            // The requested version's electronic file decides the path. A non-empty extension
            // means the raw file is streamed; otherwise the version's pages are rendered as a PDF.
            var oLFVer = ((ILFVersionControlInfo)oLFDoc.VersionControlInfo).VersionHistory.get_VersionByNumber(version);
            var eFile = oLFVer.ElectFile;
            extension = eFile.Extension;

            // The stored electronic file is copied byte for byte in 4 KB chunks, using the same
            // create-then-append ticket pattern as the page image export.
            if (!string.IsNullOrEmpty(extension)) // this document has an electronic file
            {
                var lfFileReadStream = eFile.ReadStream;
                lfFileReadStream.Open();
                byte[] eachRead = null;
                while ((eachRead = (byte[])lfFileReadStream.ReadData(1024 * 4)) != null && eachRead.Length > 0)
                {
                    if (string.IsNullOrEmpty(ticketId))
                    {
                        ticketId = man.CreateFile(eachRead);
                    }
                    else
                    {
                        ticketId = man.WriteFile(ticketId, eachRead);
                    }
                    readbytes += eachRead.Length;
                }
                lfFileReadStream.Close();

                // The audit event is reported only after the whole file has been copied. Its
                // format comes from the document's ElectFile extension.
                if (auditReason != null)
                {
                    LFAuditEvent oLFAudit = new LFAuditEventClass();
                    oLFAudit.SetAuditReason(auditReason);
                    oLFAudit.EventType = Audit_Event.AUDITEVENT_EXPORT;
                    oLFAudit.Format = oLFDoc.ElectFile.Extension;
                    oLFAudit.ReportAuditEvent(oLFDoc, reason.Comment);
                }
            }
            else // there is no electronic file, render it as a PDF
            {
                ////Retrieve the user settings saved on the WebAccess server
                UserSettings userSettings = manager.GetUserSettings(db);

                //// Retrieve the default settings for exporting images
                bool includeAnnotations = (!String.Equals(userSettings["[SETTINGS]ExportImageIncludeAnnotations"], "0", StringComparison.InvariantCultureIgnoreCase)); // default to true
                // Each flag is false only when its stored value is exactly "0". A missing value or
                // any other value gives true, so every option defaults to on.
                bool includeRedacts = (!String.Equals(userSettings["[SETTINGS]ExportImageIncludeRedacts"], "0", StringComparison.InvariantCultureIgnoreCase)); // default to true
                bool convertPdfAnnotations = (!String.Equals(userSettings["[SETTINGS]ExportImageConvertPdfAnnotations"], "0", StringComparison.InvariantCultureIgnoreCase)); // default to true
                bool pdfA = (!String.Equals(userSettings["[SETTINGS]ExportImagePdfA"], "0", StringComparison.InvariantCultureIgnoreCase)); // default to true, if it doesn't have a value assume PDF/A-1b
                bool lossless = (!String.Equals(userSettings["[SETTINGS]ExportImagePdfLossless"], "0", StringComparison.InvariantCultureIgnoreCase)); // default to true
                bool blackout = (!String.Equals(userSettings["[SETTINGS]ExportTextRedactText"], "0", StringComparison.InvariantCultureIgnoreCase)); // default to true
                string redactCharacter = userSettings["[SETTINGS]ExportTextRedactChar"]; //First char on the String will be treated as the character to be replaced
                // Normalizes the redaction string to at least two characters, because indexes 0
                // and 1 are both read later. An empty value becomes "X ", "#" becomes "# ", and
                // longer values are kept unchanged.
                if (String.IsNullOrEmpty(redactCharacter))
                {
                    redactCharacter = "X ";
                }
                else if (redactCharacter.Length < 2)
                {
                    redactCharacter = redactCharacter + " ";
                }

                // Get the business rule options and set the option values                
                PdfExporter91.ExportOptions exportOptions = new PdfExporter91.ExportOptions();
                // Metadata is added to the exported PDF. CreateBlankImageOnEmptyPDF is set so that
                // a version without page images still produces a PDF.
                exportOptions.SetMetadataOptions(PdfExporter91.MetaDataOptions.METADATAOPTIONS_ADD);
                exportOptions.CreateBlankImageOnEmptyPDF = true;

                // Set the export layers
                PdfExporter91.DocumentLayers exportLayers = PdfExporter91.DocumentLayers.DOCUMENTLAYERS_IMAGE | PdfExporter91.DocumentLayers.DOCUMENTLAYERS_TEXT;
                // The image and text layers are always exported. Annotations are added as a third
                // layer only when the setting allows them.
                if (includeAnnotations)
                {
                    exportLayers |= PdfExporter91.DocumentLayers.DOCUMENTLAYERS_ANNOTATIONS;
                }
                exportOptions.SetLayers(exportLayers);

                // Set the redaction options
                if (includeRedacts)
                {
                    // includeRedacts selects between the two redaction modes of the exporter; the
                    // unredacted image mode is used when the setting is "0".
                    exportOptions.SetRedactionOption(PdfExporter91.RedactionOptions.REDACTIONS_INCLUSIVE_REMAINING_PAGE);
                }
                else
                {
                    exportOptions.SetRedactionOption(PdfExporter91.RedactionOptions.REDACTIONS_UNREDACTED_IMAGE);
                }

                // Set the annotation options
                if (convertPdfAnnotations)
                {
                    // Vector annotation output is used unless the user setting turns conversion
                    // off.
                    exportOptions.SetAnnotationOptions(PdfExporter91.AnnotationOptions.ANNOTATIONOPTIONS_VECTOR);
                }
                else
                {
                    exportOptions.SetAnnotationOptions(PdfExporter91.AnnotationOptions.ANNOTATIONOPTIONS_NONVECTOR);
                }

                // Set the PDF export format
                if (pdfA)
                {
                    // PDF/A-1 conformance is the default. Plain PDF is used only when the setting
                    // is "0".
                    exportOptions.SetPdfConformance(PdfExporter91.PdfConformances.PDFCONFOMRANCE_PDFA_1);
                }
                else
                {
                    exportOptions.SetPdfConformance(PdfExporter91.PdfConformances.PDFCONFOMRANCE_PDF);
                }

                // Set the compression type
                if (lossless)
                {
                    // Lossless compression follows the user setting directly.
                    exportOptions.SetLossless(true);
                }
                else
                {
                    exportOptions.SetLossless(false);
                }

                // Set the Redaction/Blackout text options
                if (blackout)
                {
                    // With blackout on, the two normalized redaction characters are passed, for
                    // example ('X', ' '). With blackout off, a pair of '\0' characters is passed
                    // instead.
                    exportOptions.SetTextBlackoutCharacters(redactCharacter[0], redactCharacter[1]);
                }
                else
                {
                    exportOptions.SetTextBlackoutCharacters('\0', '\0');
                }

                var exporter = new PdfExporter91.PdfExporter(exportOptions);

                // The whole version is rendered into one in-memory byte array and stored with a
                // single CreateFile call, not in chunks. The extension is then forced to "pdf".
                var data = exporter.ExportVersionPages(oLFVer);
                ticketId = man.CreateFile(data);
                readbytes = data.Length;
                extension = "pdf";

                if (auditReason != null)
                {
                    LFAuditEvent oLFAudit = new LFAuditEventClass();
                    oLFAudit.SetAuditReason(auditReason);
                    oLFAudit.EventType = Audit_Event.AUDITEVENT_EXPORT;
                    oLFAudit.Format = "pdf";
                    // The page range is recorded as "1-N" from the document's PageCount, so 12
                    // pages gives "1-12". With zero pages, PageRange is left unset.
                    if (oLFDoc.PageCount > 0)
                    {
                        string pageRange = "1-" + Convert.ToString(oLFDoc.PageCount);
                        oLFAudit.PageRange = pageRange;
                    }
                    oLFAudit.ReportAuditEvent(oLFDoc, reason.Comment);
                }
            }
            size = readbytes;
            return ticketId;
        }

        #endregion Private Methods


        #region Public Methods

        /// <summary>
        /// Returns the security of one entry, built by OPEntrySecurity.Create from the session's
        /// repository. Any exception is returned inside the result instead of being thrown to the
        /// SOAP caller.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPSecurityResult RetrieveEntrySecurity(string repositoryName, int docId)
        {
            using (var response = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager cnMgr = ConnectionManager.GetConnectionManager(Session);
                    Repository repos = cnMgr.GetRepositoryByNameEx(repositoryName);
                    response.Result = new OPSecurityResult(OPEntrySecurity.Create(repos, docId));
                }
                catch (Exception exc)
                {
                    response.Result = new OPSecurityResult(exc);
                }
                // Result is typed more generally on OPDebug, so it is cast back to the declared
                // return type.
                return response.Result as OPSecurityResult;
            }
        }

        /// <summary>
        /// Produces the manifest bytes the client must sign. It first deletes the caller's own
        /// earlier signatures if asked, then gathers valid signatures from others to counter-sign.
        /// Finally it asks the database for the manifest of the chosen version, with those
        /// counter-signatures included. The same sigArgs object is returned with ManifestData
        /// filled in, and NoValidCounterSignatures may also be set.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<OPDocSigArguments> GetManifest(string repositoryName, OPDocSigArguments sigArgs)
        {
            using (var response = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager cnMgr = ConnectionManager.GetConnectionManager(Session);
                    Repository repos = cnMgr.GetRepositoryByNameEx(repositoryName);
                    LFDatabase db = repos.DB;
                    LFConnection conn = repos.Conn;
                    LFDocument doc = (LFDocument)db.GetEntryByID(sigArgs.DocumentId);
                    // The current trustee's SID identifies signatures made by the calling user.
                    // Those are the only ones that can be removed, and they are left out of the
                    // counter-signature list.
                    string sid = ((ILFSecurableTrustee)conn.Trustee).SID;

                    // Remove existing signatures.
                    if (sigArgs.RemoveExisingSignatures && !String.IsNullOrEmpty(sigArgs.CertificateThumbprint))
                    {
                        // Removal runs only when it was requested and a thumbprint was supplied.
                        // The collection is walked from Count down to 1.
                        LFDocumentSignatureCollection docSigs = doc.GetSignatures(Document_Signature_Property.DS_PROP_MINIMAL);
                        for (int i = docSigs.Count; i >= 1; i--)
                        {
                            LFDocumentSignature docSig = docSigs[i];
                            // A Version of 0 or less means every signature is considered. A
                            // positive Version limits the work to signatures on that version or
                            // earlier.
                            if (sigArgs.Version <= 0 || docSig.DocumentVersion <= sigArgs.Version)
                            {
                                LFDocumentSignatureCollection counterSigs = docSig.GetCounterSignatures(Document_Signature_Property.DS_PROP_BROWSE | Document_Signature_Property.DS_PROP_VERIFICATION);
                                // A signature is deleted only if nobody has counter-signed it, its
                                // certificate thumbprint matches ignoring case, and its signer SID
                                // is the caller's.
                                if (counterSigs.Count <= 0 && string.Equals(docSig.SigningCertificateThumbprint, sigArgs.CertificateThumbprint, StringComparison.InvariantCultureIgnoreCase) && docSig.SignerSID == sid)
                                {
                                    docSig.Delete(true);
                                }
                            }
                        }
                        // Commits the deletions to the document before the signatures are read
                        // again below.
                        doc.Update();
                    }

                    // Reads the signatures again after any removals, so deleted ones cannot become
                    // counter-signatures.
                    LFDocumentSignatureCollection counterSignatures = doc.GetSignatures(Document_Signature_Property.DS_PROP_BROWSE | Document_Signature_Property.DS_PROP_VERIFICATION);
                    LFDocumentSignatureCollection counterSignaturesToAdd = new LFDocumentSignatureCollectionClass();

                    ILFCertificateStore certStore = db.CertificateStore;
                    int docId = sigArgs.DocumentId;
                    int version = sigArgs.Version;
                    string thumbprint = sigArgs.CertificateThumbprint;

                    // Add existing signatures
                    if (sigArgs.SignExistingSignatures)
                    {
                        bool noCounterSignatures = false;
                        // The manifest-load flag is 0x1, or 0x5 for a version-controlled document.
                        // The versioned value is also passed to VerifySignature.
                        int fLoadDocumentManifests = 0x1;
                        bool versioned = (doc.VersionControlInfo != null && doc.VersionControlInfo.IsVersionControlled);
                        if (versioned)
                        {
                            fLoadDocumentManifests |= 0x4;
                        }
                        counterSignatures.LoadDocumentManifests(fLoadDocumentManifests);
                        foreach (LFDocumentSignature counterSignature in counterSignatures)
                        {
                            if (version <= 0 || counterSignature.DocumentVersion <= version)
                            {
                                // Only a status of Success makes a signature eligible for
                                // counter-signing. Signatures that fail verification are skipped.
                                var verifyStatus = VerifySignature(certStore, counterSignature, versioned, false, true);
                                // Any failed signature in the version range sets
                                // noCounterSignatures. A valid signature is added only if it was
                                // made by a different certificate or a different user, so the
                                // caller never counter-signs their own signature with the same
                                // certificate.
                                if (verifyStatus != OPVerificationStatus.Success)
                                {
                                    noCounterSignatures = true;
                                }
                                else if (!string.Equals(counterSignature.SigningCertificateThumbprint, thumbprint, StringComparison.InvariantCultureIgnoreCase) || counterSignature.SignerSID != sid)
                                {
                                    counterSignaturesToAdd.AddSignature(counterSignature);
                                }
                            }
                        }
                        // The failure flag is reported only when nothing was collected. Example:
                        // one invalid signature plus one valid signature from another user leaves
                        // the flag unset, because the list is not empty.
                        if (counterSignaturesToAdd == null || counterSignaturesToAdd.Count == 0)
                        {
                            sigArgs.NoValidCounterSignatures = noCounterSignatures;
                        }
                    }

                    // An empty collection is replaced by null before it is passed to the manifest
                    // calls.
                    if (counterSignaturesToAdd.Count == 0)
                    {
                        counterSignaturesToAdd = null;
                    }
                    byte[] manifestData = null;
                    // The manifest target is chosen in order: the explicit positive version, then
                    // the latest version of a version-controlled document, then the document as a
                    // whole.
                    if (version > 0)
                    {
                        manifestData = (byte[])db.GetDocumentManifestByIDAndVersionNumber(
                                    docId,
                                    version,
                                    counterSignaturesToAdd);
                    }
                    else if (doc.VersionControlInfo != null && doc.VersionControlInfo.IsVersionControlled)
                    {
                        var latestVersion = doc.VersionControlInfo.VersionHistory.LatestVersionNumber;
                        manifestData = (byte[])db.GetDocumentManifestByIDAndVersionNumber(
                            docId,
                            latestVersion,
                            counterSignaturesToAdd);
                    }
                    else
                    {
                        manifestData = (byte[])db.GetDocumentManifestByID(
                            docId,
                            counterSignaturesToAdd);
                    }
                    // The caller's arguments are returned with the manifest attached, so the
                    // client can sign the bytes and send the same object to SignDocument.
                    sigArgs.ManifestData = manifestData;
                    response.Result = new OPDataResult<OPDocSigArguments>(sigArgs);
                }
                catch (Exception exc)
                {
                    response.Result = new OPDataResult<OPDocSigArguments>(exc);
                }
                return response.Result as OPDataResult<OPDocSigArguments>;
            }
        }

        /// <summary>
        /// Returns a manifest with no counter-signatures, since counterSigArray stays null. For a
        /// version-controlled document with at least one version it uses the latest version.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPDataResult<byte[]> GetManifestData(string repositoryName, int entryId)
        {
            using (var response = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager cnMgr = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase db = cnMgr.GetRepositoryByName(repositoryName);
                    LFDocument doc = (LFDocument)db.GetEntryByID(entryId);

                    LFDocumentSignatureCollection counterSigArray = null;
                    byte[] manifestData = null;
                    var vci = doc.VersionControlInfo;
                    if (vci != null && vci.IsVersionControlled)
                    {
                        var versionHistory = vci.VersionHistory;
                        if (versionHistory != null && versionHistory.Count > 0)
                        {
                            var latestVersionNum = versionHistory.LatestVersionNumber;
                            manifestData = (byte[])db.GetDocumentManifestByIDAndVersionNumber(entryId, latestVersionNum, counterSigArray);
                        }
                    }

                    // Falls back to the document-level manifest when the document is not
                    // versioned, its history is empty, or the versioned call returned null.
                    if (manifestData == null)
                    {
                        manifestData = (byte[])db.GetDocumentManifestByID(entryId, counterSigArray);
                    }
                    response.Result = new OPDataResult<byte[]>(manifestData);
                }
                catch (Exception exc)
                {
                    response.Result = new OPDataResult<byte[]>(exc);
                }
                return response.Result as OPDataResult<byte[]>;
            }
        }

        /// <summary>
        /// Attaches a client-made raw signature to the document or to one of its versions. Existing
        /// signatures are removed and counter-signatures chosen with the same tests as GetManifest.
        /// The public key bytes pass through a temporary file so the key pair factory can load
        /// them. Returns OPResult(true) on success or the caught exception.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPResult SignDocument(string repositoryName, OPDocSigArguments signature)
        {
            using (var response = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager cnMgr = ConnectionManager.GetConnectionManager(Session);
                    Repository repos = cnMgr.GetRepositoryByNameEx(repositoryName);
                    LFDatabase db = repos.DB;
                    LFConnection conn = repos.Conn;
                    byte[] pubData = signature.PublicCertData;
                    byte[] sigData = signature.SigData;
                    byte[] image = null;
                    // An empty image array is treated the same as no image.
                    if (signature.SigningImage != null && signature.SigningImage.Length > 0)
                    {
                        image = signature.SigningImage;
                    }
                    int version = signature.Version;
                    string comment = signature.Comment;
                    string imageMimeType = signature.SigningImageMimeType;
                    string thumbprint = signature.CertificateThumbprint;
                    LFDocument doc = (LFDocument)db.GetEntryByID(signature.DocumentId);
                    string sid = conn.SID;

                    // Remove existing signatures.
                    if (signature.RemoveExisingSignatures && !String.IsNullOrEmpty(signature.CertificateThumbprint))
                    {
                        LFDocumentSignatureCollection docSigs = doc.GetSignatures(Document_Signature_Property.DS_PROP_MINIMAL);
                        for (int i = docSigs.Count; i >= 1; i--)
                        {
                            LFDocumentSignature docSig = docSigs[i];
                            if (signature.Version <= 0 || docSig.DocumentVersion <= signature.Version)
                            {
                                LFDocumentSignatureCollection counterSigs = docSig.GetCounterSignatures(Document_Signature_Property.DS_PROP_BROWSE | Document_Signature_Property.DS_PROP_VERIFICATION);
                                if (counterSigs.Count <= 0 && string.Equals(docSig.SigningCertificateThumbprint, signature.CertificateThumbprint, StringComparison.InvariantCultureIgnoreCase) && docSig.SignerSID == sid)
                                {
                                    docSig.Delete(true);
                                }
                            }
                        }
                        doc.Update();
                    }

                    LFDocumentSignatureCollection counterSignatures = null;
                    // Counter-signatures are collected from all signature properties. Only
                    // verified signatures by another certificate or user, within the version
                    // range, are kept.
                    if (signature.SignExistingSignatures)
                    {
                        LFDocumentSignatureCollection existingSignatures = doc.GetSignatures(Document_Signature_Property.DS_PROP_ALL);
                        counterSignatures = new LFDocumentSignatureCollectionClass();
                        int fLoadDocumentManifests = 0x1;
                        bool versioned = (doc.VersionControlInfo != null && doc.VersionControlInfo.IsVersionControlled);
                        if (versioned)
                        {
                            fLoadDocumentManifests |= 0x4;
                        }
                        existingSignatures.LoadDocumentManifests(fLoadDocumentManifests);
                        ILFCertificateStore certStore = db.CertificateStore;
                        for (int signatureIndex = 1; signatureIndex <= existingSignatures.Count; signatureIndex++)
                        {
                            LFDocumentSignature sig = existingSignatures[signatureIndex];
                            if (signature.Version <= 0 || sig.DocumentVersion <= signature.Version)
                            {
                                var verifyStatus = VerifySignature(certStore, sig, versioned, false, true);
                                if (verifyStatus == OPVerificationStatus.Success)
                                {
                                    if (!string.Equals(sig.SigningCertificateThumbprint, thumbprint, StringComparison.InvariantCultureIgnoreCase) || sig.SignerSID != sid)
                                    {
                                        counterSignatures.AddSignature(sig);
                                    }
                                }
                            }
                        }
                    }
                    // No eligible counter-signatures means null is passed to AddRawSignature.
                    if (counterSignatures == null || counterSignatures.Count == 0)
                    {
                        counterSignatures = null;
                    }

                    ILFVersionControlInfo versionControlInfo = null;
                    ILFVersionHistory versionHistory = null;
                    versionControlInfo = doc.VersionControlInfo;
                    // A positive version uses the version history as given. Otherwise a
                    // version-controlled document is signed at its latest version number. If
                    // neither applies, version stays at 0 or below and the document itself is
                    // signed.
                    if (version > 0)
                    {
                        versionHistory = versionControlInfo.VersionHistory;
                    }
                    else if (versionControlInfo.IsVersionControlled && (versionControlInfo.VersionHistory != null))
                    {
                        versionHistory = versionControlInfo.VersionHistory;
                        version = doc.VersionControlInfo.VersionHistory.LatestVersionNumber;
                    }

                    // write pub key to temp file
                    string temp = Path.Combine(Configuration.GetTempDirectoryPath(), Path.GetRandomFileName());
                    // The finally block deletes the temporary key file even when loading the key
                    // or signing throws.
                    try
                    {
                        // The public key bytes are written to a randomly named file in the
                        // configured temp directory. The factory is then given its path through
                        // the "Path" argument.
                        File.WriteAllBytes(temp, pubData);
                        LFSigningKeyPairFactory kpFactory = new LFSigningKeyPairFactoryClass();
                        string[] keyPairArgs = { "Path", temp };
                        // The factory takes its arguments as an object array, so the string pairs
                        // are converted element by element.
                        object[] keyPairObjects = Array.ConvertAll(keyPairArgs, str => (object)str);
                        LFSigningKeyPair keyPair = kpFactory.GetSigningKeyPair("LFLoadKeyFromFile", keyPairObjects);
                        // Comments are cut to their first 800 characters; a 1000-character comment
                        // keeps characters 0 to 799.
                        if (comment != null && comment.Length > 800)
                        {
                            comment = comment.Substring(0, 800);
                        }

                        // The signing certificate is added to the repository's certificate store
                        // before the signature is attached.
                        AddCertificateToLFCertStore(repos, pubData);

                        if (version > 0)
                        {
                            LFDocumentVersion oLFDocVersion = versionHistory.get_VersionByNumber(version);
                            // The client's signature bytes are attached as RSA-SHA1 together with
                            // the loaded key pair, the counter-signatures, the optional image and
                            // the comment.
                            oLFDocVersion.AddRawSignature(
                                "RSA-SHA1",
                                sigData,
                                keyPair,
                                counterSignatures,
                                image,
                                imageMimeType,
                                comment);
                        }
                        else
                        {
                            // On the document-level path the MIME type is sent as an empty string
                            // when there is no image. The version path passes it unchanged.
                            doc.AddRawSignature(
                                "RSA-SHA1",
                                sigData,
                                keyPair,
                                counterSignatures,
                                image,
                                (image == null ? "" : imageMimeType),
                                comment);
                        }
                    }
                    finally
                    {
                        // The temporary file is checked for before deletion, because it may never
                        // have been created if WriteAllBytes failed.
                        if (File.Exists(temp))
                        {
                            File.Delete(temp);
                        }
                    }
                    response.Result = new OPResult(true);
                }
                catch (Exception exc)
                {
                    response.Result = new OPResult(exc);
                }

                return response.Result;
            }
        }

        /// <summary>
        /// Signs like SignDocument, but with no removal of existing signatures and no
        /// counter-signatures, and it ignores signature.Version. A version-controlled document is
        /// always signed at its latest version; any other document is signed as a whole.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public OPResult SignDocumentEx(string repositoryName, OPDocSigArguments signature)
        {
            using (var response = new OPDebug(repositoryName))
            {
                try
                {
                    ConnectionManager cnMgr = ConnectionManager.GetConnectionManager(Session);
                    Repository repos = cnMgr.GetRepositoryByNameEx(repositoryName);
                    LFDatabase db = repos.DB;
                    LFDocument doc = (LFDocument)db.GetEntryByID(signature.DocumentId);
                    // -1 marks the document-level path. It is replaced only when version history
                    // is available.
                    int version = -1;

                    ILFVersionHistory versionHistory = null;
                    ILFVersionControlInfo versionControlInfo = doc.VersionControlInfo;
                    if (versionControlInfo.IsVersionControlled && versionControlInfo.VersionHistory != null)
                    {
                        versionHistory = versionControlInfo.VersionHistory;
                        version = doc.VersionControlInfo.VersionHistory.LatestVersionNumber;
                    }

                    // write pub key to temp file
                    string temp = Path.Combine(Configuration.GetTempDirectoryPath(), Path.GetRandomFileName());
                    // The temporary key file is written and deleted within the same try/finally
                    // pattern used by SignDocument.
                    try
                    {
                        byte[] pubData = signature.PublicCertData;
                        byte[] sigData = signature.SigData;
                        byte[] image = null;
                        if (signature.SigningImage != null && signature.SigningImage.Length > 0)
                        {
                            image = signature.SigningImage;
                        }
                        string comment = signature.Comment;
                        string imageMimeType = signature.SigningImageMimeType;
                        File.WriteAllBytes(temp, pubData);
                        LFSigningKeyPairFactory kpFactory = new LFSigningKeyPairFactoryClass();
                        string[] keyPairArgs = { "Path", temp };
                        object[] keyPairObjects = Array.ConvertAll(keyPairArgs, str => (object)str);
                        LFSigningKeyPair keyPair = kpFactory.GetSigningKeyPair("LFLoadKeyFromFile", keyPairObjects);
                        // The comment is limited to 800 characters, as in SignDocument.
                        if (comment != null && comment.Length > 800)
                        {
                            comment = comment.Substring(0, 800);
                        }

                        AddCertificateToLFCertStore(repos, pubData);

                        // Counter-signatures are always null here, so the new signature never
                        // counter-signs existing ones.
                        LFDocumentSignatureCollection counterSignatures = null;

                        if (version > 0)
                        {
                            LFDocumentVersion oLFDocVersion = versionHistory.get_VersionByNumber(version);
                            oLFDocVersion.AddRawSignature(
                                "RSA-SHA1",
                                sigData,
                                keyPair,
                                counterSignatures,
                                image,
                                imageMimeType,
                                comment);
                        }
                        else
                        {
                            doc.AddRawSignature(
                                "RSA-SHA1",
                                sigData,
                                keyPair,
                                counterSignatures,
                                image,
                                (image == null ? "" : imageMimeType),
                                comment);
                        }
                    }
                    finally
                    {
                        if (File.Exists(temp))
                        {
                            File.Delete(temp);
                        }
                    }
                    // Success is reported only after the signature call returned and the temporary
                    // file was cleaned up.
                    response.Result = new OPResult(true);
                }
                catch (Exception exc)
                {
                    response.Result = new OPResult(exc);
                }
                return response.Result;
            }
        }

        #endregion Public Methods
    }
}
