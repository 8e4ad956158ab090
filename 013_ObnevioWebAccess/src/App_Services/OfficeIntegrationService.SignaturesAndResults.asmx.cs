/*
 * Exposes session-bound ASMX web methods that delete, verify and list the digital signatures on a
 * repository document, plus the data classes those and other calls return to clients. Each web
 * method gets the caller's connection manager from session state and resolves the repository by
 * name. It does its work inside an OPDebug scope and turns any exception into an error-carrying
 * OPDataResult instead of a fault. Verification calls VerifySignature up to three times per
 * signature, each time with looser flags, to tell a full pass from a counter-signature failure or
 * an untrusted chain. Further helpers import a certificate into the repository store and shrink or
 * re-encode a signing image to PNG. The result classes derive from OPResult, whose Success flag
 * starts true and is cleared when it is built from an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;
using Obnevio.WebAccess.App_Services;
using LFSO91Lib;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.App_Services
{
    public partial class OfficeIntegrationService : WebService
    {
        /// <summary>
        /// Passing true enables ASP.NET session state for the method; without it Session would be
        /// null and the connection manager lookup below could not find the caller's connections.
        /// </summary>
        [WebMethod(true)]
        public OPDataResult<OPSigDelete[]> DeleteSignatures(string repositoryName, int entryId, int[] sigIDs, bool invalidateCounterSigs)
        {
            // Both the success path and the catch path store the outcome in debug.Result, which
            // the method returns cast back. An unknown repository, a null sigIDs array or an entry
            // that is not a document (the cast below throws) all come back as one error result for
            // the whole call.
            using (OPDebug debug = new OPDebug(repositoryName))
            {
                try
                {
                    var connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);
                    // Slot i of the result always answers for sigIDs[i], whatever order the IDs
                    // are processed in.
                    var result = new OPSigDelete[sigIDs.Length];
                    LFDocument document = (LFDocument)db.GetEntryByID(entryId);
                    // The collection is fetched once, before any deletion, and only with the ID
                    // property, since matching needs nothing else.
                    LFDocumentSignatureCollection sigs = document.GetSignatures(Document_Signature_Property.LFM_SIG_PROP_ID);
                    // Walks the requested IDs from last to first. Because each result is written
                    // at the ID's own index, the layout of the returned array still matches the
                    // input.
                    for (int i = sigIDs.Length - 1; i >= 0; i--)
                    {
                        int sigID = sigIDs[i];
                        // Every requested ID gets a result object, even one with no match in the
                        // collection. Such an entry carries no error code or message, so it reads
                        // the same as a successful delete.
                        var opResult = result[i] = new OPSigDelete();
                        // The COM collection is 1-based, so j runs from 1 through Count inclusive.
                        // There is no break after a match, so the scan goes on to the end of the
                        // collection.
                        for (int j = 1; j <= sigs.Count; j++)
                        {
                            LFDocumentSignature sig = sigs[j];
                            if (sig.SignatureID == sigID)
                                try
                                {
                                    sig.Delete(invalidateCounterSigs);
                                }
                                catch (COMException ce)
                                {
                                    // The continue moves on to the next collection entry and
                                    // records nothing, so this code is reported to the client as a
                                    // successful delete.
                                    if ((ce.ErrorCode & 0xFFFF) == 9416) continue; // depends on the order that counter signatures got deleted
                                    // Keeps only the low 16 bits of the HRESULT. For example,
                                    // 0x8004ABCD is reported as 0xABCD.
                                    result[i].ErrorCode = ce.ErrorCode & 0xFFFF;
                                    result[i].ErrorMessage = ce.Message;
                                }
                                catch (Exception ex)
                                {
                                    // Non-COM failures leave ErrorCode at its default value and
                                    // carry only the message.
                                    result[i].ErrorMessage = ex.Message;
                                }
                        }
                    }
                    debug.Result = new OPDataResult<OPSigDelete[]>(result);
                }
                catch (Exception ex)
                {
                    debug.Result = new OPDataResult<OPSigDelete[]>(ex);
                }
                return debug.Result as OPDataResult<OPSigDelete[]>;
            }
        }

        [WebMethod(true)]
        public OPDataResult<OPSigVerification[]> VerifySignatures(string repositoryName, int docId, int[] sigIDs, bool compareToLatestVersion)
        {
            using (OPDebug debug = new OPDebug(repositoryName))
            {
                try
                {
                    var connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);
                    // Slots for requested IDs that match no signature on the document stay null in
                    // the returned array.
                    var result = new OPSigVerification[sigIDs.Length];
                    // A list is used for IndexOf. If an ID is requested twice, only its first
                    // position is ever filled and the later duplicate stays null.
                    var sigIDList = new List<int>(sigIDs);
                    LFDocument document = (LFDocument)db.GetEntryByID(docId);
                    // Unlike delete, this loads every signature property, because verification
                    // needs more than the ID.
                    LFDocumentSignatureCollection sigs = document.GetSignatures(Document_Signature_Property.LFM_SIG_PROP_ALL);
                    var loadManifestFlags = (int)Document_Signature_Manifest_Property.LFM_DSIG_PROP_VERIFICATION_DETAILS;
                    // Always asks for verification details. The compare-to-latest-version flag is
                    // added only when the caller requests it, so the manifests are loaded in bulk
                    // for the chosen comparison before the per-signature loop.
                    loadManifestFlags |= compareToLatestVersion ? (int)Document_Signature_Manifest_Verification_Flag.LFM_FLAG_COMPARE_TO_LATEST_VERSION : 0;
                    sigs.LoadDocumentManifests(loadManifestFlags);
                    for (int j = 1; j <= sigs.Count; j++)
                    {
                        LFDocumentSignature sig = sigs[j];
                        // Maps the collection entry back to the position of its ID in the request.
                        // Signatures that were not asked for give -1 and are skipped.
                        int i = sigIDList.IndexOf(sig.SignatureID);
                        if (i >= 0)
                        {
                            // The repository's certificate store is read for each matched
                            // signature and handed to every verification attempt as an additional
                            // store.
                            var certStore = (ILFCertificateStore)db.CertificateStore;
                            var opResult = new OPSigVerification();
                            try
                            {
                                // The strictest check runs first, verifying counter-signatures and
                                // validating the certificate chain. For example, a signature whose
                                // chain is untrusted fails here, fails again at the second
                                // attempt, and passes the third, so it is reported as
                                // UnTrustedCertifcateChain.
                                OPVerificationStatus status = VerifySignature(certStore, sig, compareToLatestVersion, true, true);
                                if (status == OPVerificationStatus.Success)
                                    opResult.Status = OPVerificationStatus.Success;
                                else
                                {
                                    // The second attempt drops counter-signature verification but
                                    // still validates the chain. Passing here means only the
                                    // counter-signatures failed.
                                    status = VerifySignature(certStore, sig, compareToLatestVersion, false, true);
                                    if (status == OPVerificationStatus.Success)
                                        opResult.Status = OPVerificationStatus.UntrustedCounterSignature;
                                    else
                                    {
                                        // The third attempt also skips chain validation. If even
                                        // this fails, the status from this loosest attempt is
                                        // reported, which is InvalidSignature, UnTrustedSignature
                                        // or Unknown.
                                        status = VerifySignature(certStore, sig, compareToLatestVersion, false, false);
                                        if (status == OPVerificationStatus.Success)
                                            opResult.Status = OPVerificationStatus.UnTrustedCertifcateChain;
                                        else
                                            opResult.Status = status;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception from any attempt leaves Status at its default value
                                // and records only the message.
                                opResult.ErrorMessage = ex.Message;
                            }
                            // The UTC timestamp is stamped whether verification finished or threw.
                            opResult.VerificationDateTime = DateTime.UtcNow;
                            result[i] = opResult;
                        }
                    }
                    debug.Result = new OPDataResult<OPSigVerification[]>(result);
                }
                catch (Exception ex)
                {
                    debug.Result = new OPDataResult<OPSigVerification[]>(ex);
                }
                return debug.Result as OPDataResult<OPSigVerification[]>;
            }
        }

        [WebMethod(true)]
        public OPDataResult<OPDocumentSignature[]> GetSignatures(string repositoryName, int entryId)
        {
            using (OPDebug debug = new OPDebug(repositoryName))
            {
                try
                {
                    var connectionManager = ConnectionManager.GetConnectionManager(Session);
                    LFDatabase db = connectionManager.GetRepositoryByName(repositoryName);
                    // OPDocumentSignature.Create does the lookup and conversion; this method only
                    // resolves the repository and wraps the outcome, or the exception, in an
                    // OPDataResult.
                    debug.Result = new OPDataResult<OPDocumentSignature[]>(OPDocumentSignature.Create(db, entryId));
                }
                catch (Exception ex)
                {
                    debug.Result = new OPDataResult<OPDocumentSignature[]>(ex);
                }
                return debug.Result as OPDataResult<OPDocumentSignature[]>;
            }
        }

        /// <summary>
        /// Builds one VerifyEx flag set from the three switches. The signature-property check is
        /// always on, and each true or false argument adds exactly one more flag. It returns a
        /// status mapped from the repository's own verification codes.
        /// </summary>
        static OPVerificationStatus VerifySignature(ILFCertificateStore certStore, LFDocumentSignature sig, bool compareToLatestVersion, bool counterSignatures, bool validateChain)
        {
            // A name/value pair that passes the repository certificate store to VerifyEx under the
            // AdditionalStore key.
            object[] prms = new object[] { "AdditionalStore", certStore };
            int flags = (int)Signature_Verification_Flag.LFM_DSIG_CHECK_SIGNATURE_PROPERTY;
            if (compareToLatestVersion)
                flags |= (int)Signature_Verification_Flag.LFM_DSIG_COMPARE_TO_LATEST_VERSION;
            if (counterSignatures)
                flags |= (int)Signature_Verification_Flag.LFM_DSIG_VERIFY_COUNTERSIGNATURES;
            if (!validateChain)
                flags |= (int)Signature_Verification_Flag.LFM_DSIG_IGNORE_CERT_CHAIN_VERIFICATION;
            Signature_Verification_Status vresult = Signature_Verification_Status.LFX509_CERT_VERIFICATION_ERROR;
            // The manifest is refreshed before every VerifyEx call, so each of the up to three
            // attempts from VerifySignatures reloads it.
            sig.RefreshDocumentManifest();
            vresult = sig.VerifyEx(flags, prms);
            // Only three repository statuses have a counterpart. Any other result, including a
            // general verification error, becomes Unknown.
            switch (vresult)
            {
                case Signature_Verification_Status.LFX509_CERT_SIGNATURE_INVALID:
                    return OPVerificationStatus.InvalidSignature;
                case Signature_Verification_Status.LFX509_CERT_OK:
                    return OPVerificationStatus.Success;
                case Signature_Verification_Status.LFX509_CERT_UNTRUSTED:
                    return OPVerificationStatus.UnTrustedSignature;
                default:
                    return OPVerificationStatus.Unknown;
            }
        }

        /// <summary>
        /// Loads a public certificate from raw bytes, assigns it to the SID of the repository
        /// connection, and adds it to the repository certificate store. A name conflict is treated
        /// as already present and ignored, so calling this twice with the same certificate is a
        /// no-op the second time. Other COM errors and any non-COM exception reach the caller.
        /// </summary>
        static void AddCertificateToLFCertStore(Repository repo, byte[] publicCertRawData)
        {
            // This name/value pair supplies the byte buffer that the LFLoadCertFromBuffer load
            // method reads.
            var arguments = new object[] { "Data", publicCertRawData };
            try
            {
                LFX509Certificate cert = new LFX509CertificateClass();
                cert.Load("LFLoadCertFromBuffer", arguments);
                cert.AssociatedTrusteeSID = repo.Conn.SID;
                repo.DB.CertificateStore.AddCertificate(cert, false);
            }
            catch (COMException ce)
            {
                // Compares only the low 16 bits of the HRESULT against the name-conflict code.
                if ((ce.ErrorCode & 0xFFFF) != (int)LfErrorEnum.LF_E_NAMECONFLICT)
                    throw ce;
            }
        }

        /// <summary>
        /// A TIFF is always redrawn and re-encoded as PNG, even if it is small and within bounds.
        /// Other formats are redrawn only when a side is over its maximum or the file is larger
        /// than 131072 bytes (128 KiB). A redrawn image is returned as PNG bytes; any other
        /// image comes back as the file's own bytes.
        /// </summary>
        private static byte[] GetResizedSigningImage(string fileName)
        {
            bool resize = false;
            bool tiff = false;
            // GDI+ decodes the file here and throws if the file cannot be read as an image.
            var image = new Bitmap(fileName);

            // RawFormat reflects the decoded container format, so a TIFF is detected even when its
            // file extension says otherwise.
            if (image.RawFormat.Equals(ImageFormat.Tiff))
                tiff = true;

            // The comparison is strict, so a side exactly at its maximum does not trigger a resize
            // on its own.
            if (image.Height > MAX_HEIGHT || image.Width > MAX_WIDTH)
            {
                resize = true;
            }

            // The file size is checked only when both dimensions are within bounds.
            if(!resize)
            {
                var info = new FileInfo(fileName);
                resize = info.Length > 131072;// less than 128k we don't resize
            }

            if (tiff || resize)
            {
                // GetResizedWidthHeight returns the original size when both sides are below their
                // maximums. A TIFF, or a file over 128 KiB whose dimensions fit, is therefore only
                // re-encoded as PNG at its own size.
                var dimensions = GetResizedWidthHeight(image.Width, image.Height);

                // Holds the new dimensions. The width is dimensions.Key and the height is
                // dimensions.Value.
                var resized = new Bitmap(dimensions.Key, dimensions.Value);

                using (Graphics graphics = Graphics.FromImage(resized))
                {
                    //configure graphics
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                    //redraw resized image
                    graphics.DrawImage(image, 0, 0, dimensions.Key, dimensions.Value);
                }

                var stream = new MemoryStream();
                // The output is always PNG, whatever the source format was.
                resized.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
            else // return the original file bytes
            {
                // Reads the raw bytes from disk again rather than re-encoding the decoded bitmap,
                // so the original encoding is kept unchanged.
                return File.ReadAllBytes(fileName);
            }
        }

        /// <summary>
        /// Fits an image to the maximum size while keeping its aspect ratio. A wide image, at least
        /// twice as wide as tall, is pinned to MAX_WIDTH; any other image is pinned to MAX_HEIGHT.
        /// The other side is scaled by the same factor and truncated to an integer.
        /// </summary>
        private static KeyValuePair<int, int> GetResizedWidthHeight(int width, int height)
        {
            // Strict less-than: if either side equals or exceeds its maximum, the image goes
            // through scaling.
            if (height < MAX_HEIGHT && width < MAX_WIDTH)
                return new KeyValuePair<int, int>(width, height);

            // Float division keeps the fraction. For example, 1000 by 250 gives a ratio of 4.0,
            // while 600 by 400 gives 1.5.
            float ratio = (float)width/height;
            var maxRatio = 2f;
            // With 1000 by 250, the ratio 4.0 meets the threshold of 2, so the width becomes
            // MAX_WIDTH and the height becomes 250 times MAX_WIDTH/1000.
            if (ratio >= maxRatio)
            {
                float change = MAX_WIDTH/(float)width;
                // The cast truncates toward zero, so a scaled height of 62.9 becomes 62.
                int newHeight = (int) (change*height);
                return new KeyValuePair<int, int>(MAX_WIDTH, newHeight);
            }

            // With 600 by 400, the ratio 1.5 is below 2, so the height becomes MAX_HEIGHT and the
            // width becomes 600 times MAX_HEIGHT/400, truncated.
            float change2 = MAX_HEIGHT/(float)height;
            int newWidth = (int) (change2*width);
            return new KeyValuePair<int, int>(newWidth, MAX_HEIGHT);
        }

        #region encryption
        private string Decrypt(string password)
        {
            return password;
        }
        #endregion

        #region Repository (for Outlook)
        /// <summary>
        /// A plain serializable data class with three settable values; it has no behavior of its
        /// own.
        /// </summary>
        [System.Serializable]
        public class AuthenticationOptions
        {
            public string SharingKey { get; set; }
            public string LastUser { get; set; }
            public bool Reconnect { get; set; }
        }

        #region Operation Result
        /// <summary>
        /// The base of the operation results. A result counts as successful unless it was built
        /// from an exception or with success set to false, in which case Error describes the
        /// failure.
        /// </summary>
        public class OPResult
        {
            public OPResult()
            {
            }
            /// <summary>
            /// Sets Success to false and turns the exception into an OPError through
            /// OPError.Create.
            /// </summary>
            public OPResult(Exception ex)
            {
                Success = false;
                Error = OPError.Create(ex);
            }
            /// <summary>
            /// Only sets the flag; Error stays null even when success is false.
            /// </summary>
            public OPResult(bool success)
            {
                Success = success;
            }

            /// <summary>
            /// True if the operation succeeded.
            /// </summary>
            public bool Success { get; set; } = true;

            /// <summary>
            /// Contains the error and error code if the operation did not succeed.
            /// </summary>
            public OPError Error { get; set; }

            /// <summary>
            /// A single shared, mutable instance. Any code that changes its properties changes them
            /// for every other user of Default.
            /// </summary>
            public static OPResult Default = new OPResult();
        }

        [System.Serializable]
        public class AuthenticationResult : OPResult
        {
            public AuthenticationResult()
            {
            }
            public AuthenticationResult(Exception e) : base(e)
            {
            }

            /// <summary>
            /// Collects the server's feature names and the connection's rights, privileges, audit
            /// classes, license and locale into one result. It also records the file version of
            /// this assembly.
            /// </summary>
            public static AuthenticationResult Create(Obnevio.WebAccess.Common.Repository repository)
            {
                var svrFeatures = new List<string>();
                LFServer svr = repository.Server;
                ILFCollection featureCollection = svr.GetAllFeatures();
                // The feature collection is untyped, so only members that are strings are kept and
                // anything else is skipped.
                foreach (object feature in featureCollection)
                    if (feature is string)
                        svrFeatures.Add((string)feature);

                Assembly exeAsm = Assembly.GetExecutingAssembly();    // get the assembly that's currently executing code.
                // Reads the FileVersion of the executing assembly's file on disk, not the assembly
                // version attribute.
                string version = System.Diagnostics.FileVersionInfo.GetVersionInfo(exeAsm.Location).FileVersion;

                LFConnection conn = repository.Conn;
                // Shared and CreateNewSession are not set here and stay false.
                var result = new AuthenticationResult()
                {
                    AuditClasses = GetAuditMask(conn),
                    FeatureRight = GetFeatureRight(conn),
                    Port = svr.ListeningPort,
                    Privileges = GetPrivilege(conn),
                    ReadOnly = conn.LicenseType == License_Type.LFM_LICENSE_READ_ONLY,
                    ServerFeatures = svrFeatures.ToArray(),
                    ServerName = svr.Name,
                    UserName = conn.UserName,
                    UserSid = conn.SID,
                    WAVersion = version,
                    LocaleName = conn.Locale.Name,
                    TimeZoneId = conn.Locale.TimeZoneID,
                    CalendarType = conn.Locale.CalendarType
                };
                return result;
            }

            /// <summary>
            /// Packs every feature right from the highest enum value down to 1 into a bitmask.
            /// Right n sets bit n-1.
            /// </summary>
            private static int GetFeatureRight(LFConnection conn)
            {
                int result = 0;
                int i = (int)Feature_Right.LFM_FEATURE_RIGHT_MAX_CHECKED_OUT_VERSIONS; // highest flag

                while (i > 0)
                {
                    // The right is queried before i is decremented, so the shift uses n-1. For
                    // example, right 1 sets bit 0 (value 1), and right 3 sets bit 2 (value 4).
                    bool has = conn.get_HasFeatureRight((Feature_Right)i);
                    i--;
                    if (has)
                        result |= 1 << i;
                }
                return result;
            }

            /// <summary>
            /// Works the same way as GetFeatureRight, but over privileges from
            /// LFM_PRIV_TRUSTEE_ADMIN down to 1, so privilege n sets bit n-1.
            /// </summary>
            private static int GetPrivilege(LFConnection conn)
            {
                int result = 0;
                int i = (int)Privilege.LFM_PRIV_TRUSTEE_ADMIN; // highest flag

                while (i > 0)
                {
                    bool has = conn.get_HasPrivilege((Privilege)i);
                    i--;
                    if (has)
                        result |= 1 << i;
                }
                return result;
            }

            /// <summary>
            /// Tests each single-bit audit event class and copies it straight into the mask, so
            /// class value 8 sets the bit worth 8.
            /// </summary>
            private static int GetAuditMask(LFConnection conn)
            {
                int result = 0;
                // The sequence is 1, 2, 4, and so on up to 1<<31. The next shift overflows to 0
                // and ends the loop, so exactly 32 values are tested.
                for (int i = 1; i != 0; i <<= 1)
                    if (conn.get_IsEventClassAudited((Audit_Event_Class)i))
                        result |= i;
                return result;
            }

            public int Port { get; set; }
            public string UserName { get; set; }
            public string ServerName { get; set; }
            /// <summary>
            /// Neither Create nor any other member shown sets this value.
            /// </summary>
            public bool Shared { get; set; }
            public int FeatureRight { get; set; }
            public int AuditClasses { get; set; }
            public string[] ServerFeatures { get; set; }
            public bool ReadOnly { get; set; }
            public int Privileges { get; set; }
            public string UserSid { get; set; }
            public string WAVersion { get; set; }
            public bool CreateNewSession { get; set; }
            public string LocaleName { get; set; }
            public string TimeZoneId { get; set; }
            public string CalendarType { get; set; }
        }

        /// <summary>
        /// A settings bag for the client. Most properties read and write one backing field, and the
        /// field initializers below are the defaults a client receives for any value left unset.
        /// </summary>
        [System.Serializable]
        public class ConnectionSettingsResult : OPResult
        {
            /// <summary>
            /// String and array fields start out empty rather than null, although the setters still
            /// accept null.
            /// </summary>
            private string deleteOnCheckin = string.Empty;
            private string deleteOnUndoCheckout = string.Empty;
            private bool cacheFieldValues;
            private int maxDropDownLength;
            private bool keepExtension;
            private string checkoutPath;
            private int defaultVolume;
            private string defaultTemplate;
            private string autonameDefDocName;
            private bool copyACL;
            private bool useElectronicIcon;
            private bool autonameImportFiles;
            private string importCertificateThumbprint = string.Empty;
            private string lastCertifcateThumbprint = string.Empty;
            private string importSignComment = string.Empty;
            private string lastSignComment = string.Empty;
            private byte[] importSigningImage = new byte[0];
            private byte[] lastImage = new byte[0];
            private string signingImageDirectory = string.Empty;
            private bool showMetadata;
            /// <summary>
            /// Unlike the other integer fields, this one starts at -1, not zero.
            /// </summary>
            private int metadataDialogStartTab = -1;
            private bool columnGroupedByFoldersAndDocuments;
            private bool signExistingSignature;
            private bool removeExistingSignature;
            private bool useDefaultImportSignature;
            private bool trackingVersion;
            private int importSelectedTab;
            /// <summary>
            /// These three conflict-dialog options default to 1, while the two name-conflict
            /// options below default to 0.
            /// </summary>
            private int importConflictDialog_NonVersioned1 = 1;
            private int importConflictDialog_NonVersioned2 = 1;
            private int importConflictDialog_Versioned = 1;
            private int importNameConflictOption;
            private int importNameConflictVersionControlOption;
            private string ocrEngineProgId = string.Empty;
            private string ocrLanguage = string.Empty;
            /// <summary>
            /// The OCR optimization, the alternate PDF text method and the PDF resolution of 300
            /// are the non-zero integer defaults among the OCR and PDF options.
            /// </summary>
            private int ocrOptimization = 1;
            private bool ocrDecolumnize;
            private bool ocrAutoRotate = true;
            private bool signOnImport;
            private string importConversionList = string.Empty;
            private bool textExtractOnImport;
            private bool extractEdocText = true;
            private bool generateSearchableText;
            private bool enableIndex = true;
            private bool indexPages = true;
            private bool importPDFPages;
            private bool keepPDFFile = true;
            private bool importPreservePdfAnnotations;
            private bool useAlternatePdfTextMethod;
            private int alternatePdfTextMethod = 1;
            private int pdfImportResolution = 300;
            private bool pdfImportMonochrome;
            private bool autonameEmails;
            /// <summary>
            /// Starts at a single backslash. The setter below never lets this field become null or
            /// empty.
            /// </summary>
            private string recentImportFolder = "\\";
            private bool attLeaveInMessage = true;
            private bool attSeparated;
            private string emailDefaultTemplate = string.Empty;
            private bool autoApplyEmailFields;
            private bool fileDistribute;
            private int msgImpOptionFlags;
            private OPLinkType emailLinkType;
            private bool mailItemLinkToMessage;
            private OPOutlookFieldMap[] emailFieldMap = new OPOutlookFieldMap[0];
            private OPLinkType[] emailLinkTypes = new OPLinkType[0];

            /// <summary>
            /// A public parameterless constructor lets serializers create the type; all defaults
            /// come from the field initializers.
            /// </summary>
            public ConnectionSettingsResult()
            {
            }
            public ConnectionSettingsResult(Exception e) : base(e)
            {
            }

            /// <summary>
            /// This and DeleteOnUndoCheckout are auto-properties with their own storage, so they
            /// start as null rather than empty.
            /// </summary>
            public string DeleteOnCheckin
            { get; set; }
            public string DeleteOnUndoCheckout
            { get; set; }
            /// <summary>
            /// Several properties expose fields under other names, such as DefaultDocName for
            /// autonameDefDocName and VersionTracking for trackingVersion. Search by the field name
            /// as well when renaming either one.
            /// </summary>
            public string DefaultDocName
            {
                get { return autonameDefDocName; }
                set { autonameDefDocName = value; }
            }

            public bool AutonameImportFiles
            {
                get { return autonameImportFiles; }
                set { autonameImportFiles = value; }
            }

            public bool AutonameEmails
            {
                get { return autonameEmails; }
                set { autonameEmails = value; }
            }

            /// <summary>
            /// The default setting to copy ACL.
            /// </summary>
            public bool CopyAcl
            {
                get { return copyACL; }
                set { copyACL = value; }
            }

            public bool CacheFieldValues
            {
                get { return cacheFieldValues; }
                set { cacheFieldValues = value; }
            }

            public int MaxDropDownLength
            {
                get { return maxDropDownLength; }
                set { maxDropDownLength = value; }
            }

            public bool KeepExtension
            {
                get { return keepExtension; }
                set { keepExtension = value; }
            }

            public string CheckoutPath
            {
                get { return checkoutPath; }
                set { checkoutPath = value; }
            }

            public int DefaultVolume
            {
                get { return defaultVolume; }
                set { defaultVolume = value; }
            }

            public string DefaultTemplate
            {
                get { return defaultTemplate; }
                set { defaultTemplate = value; }
            }

            public bool UseElectronicIcon
            {
                get { return useElectronicIcon; }
                set { useElectronicIcon = value; }
            }

            public bool ColumnGroupedByFoldersAndDocuments
            {
                get { return columnGroupedByFoldersAndDocuments; }
                set { columnGroupedByFoldersAndDocuments = value; }
            }

            public bool VersionTracking
            {
                get { return trackingVersion; }
                set { trackingVersion = value; }
            }

            public bool ShowMetadata
            {
                get { return showMetadata; }
                set { showMetadata = value; }
            }
            public bool SignExistingSignature
            {
                get { return signExistingSignature; }
                set { signExistingSignature = value; }
            }
            public bool RemoveExistingSignature
            {
                get { return removeExistingSignature; }
                set { removeExistingSignature = value; }
            }
            public bool UseDefaultImportSignature
            {
                get { return useDefaultImportSignature; }
                set { useDefaultImportSignature = value; }
            }
            public string ImportCertificateThumbprint
            {
                get { return importCertificateThumbprint; }
                set { importCertificateThumbprint = value; }
            }
            public string LastCertifcateThumbprint
            {
                get { return lastCertifcateThumbprint; }
                set { lastCertifcateThumbprint = value; }
            }
            public string ImportSignComment
            {
                get { return importSignComment; }
                set { importSignComment = value; }
            }
            public string LastSignComment
            {
                get { return lastSignComment; }
                set { lastSignComment = value; }
            }
            public byte[] ImportSigningImage
            {
                get { return importSigningImage; }
                set { importSigningImage = value; }
            }
            public byte[] LastImage
            {
                get { return lastImage; }
                set { lastImage = value; }
            }

            public string SigningImageDirectory
            {
                get { return signingImageDirectory; }
                set { signingImageDirectory = value; }
            }
            public int MetadataDialogStartTab
            {
                get { return metadataDialogStartTab; }
                set { metadataDialogStartTab = value; }
            }

            /// <summary>
            ///     Import dialog options to automatically sign the imported documents using the signature setting on the
            ///     import dialog.
            /// </summary>
            public bool SignOnImport
            {
                get { return signOnImport; }
                set { signOnImport = value; }
            }

            public string ImportConversionList
            {
                get { return importConversionList; }
                set { importConversionList = value; }
            }

            /// <summary>
            ///     Import dialog option to extract text from Office Documents on import.
            /// </summary>
            public bool ExtractOfficeDocumentText
            {
                get { return textExtractOnImport; }
                set { textExtractOnImport = value; }
            }

            public bool GenerateSearchableText
            {
                get { return generateSearchableText; }
                set { generateSearchableText = value; }
            }

            /// <summary>
            ///     Import dialog option to extract text from eDocuments on import.
            /// </summary>
            public bool ExtractEdocText
            {
                get { return extractEdocText; }
                set { extractEdocText = value; }
            }

            /// <summary>
            ///     Import dialog option to enable indexing pages for quicker navigation on large documents when original file is
            ///     discarded.
            /// </summary>
            public bool EnableIndexPages
            {
                get { return enableIndex; }
                set { enableIndex = value; }
            }

            /// <summary>
            ///     Import dialog option to index pages when importing PDF to allow single page navigation on large documents.
            /// </summary>
            public bool IndexPages
            {
                get { return indexPages; }
                set { indexPages = value; }
            }

            /// <summary>
            ///     Import dialog option to import individual PDF pages for quicker navigation.
            /// </summary>
            public bool ImportPDFPages
            {
                get { return importPDFPages; }
                set { importPDFPages = value; }
            }

            /// <summary>
            ///     Import dialog option to keep PDF after importing.
            /// </summary>
            public bool KeepPDFFile
            {
                get { return keepPDFFile; }
                set { keepPDFFile = value; }
            }

            public bool ImportPreservePdfAnnotations
            {
                get { return importPreservePdfAnnotations; }
                set { importPreservePdfAnnotations = value; }
            }

            public bool UseAlternatePdfTextMethod
            {
                get { return useAlternatePdfTextMethod; }
                set { useAlternatePdfTextMethod = value; }
            }

            public int AlternatePdfTextMethod
            {
                get { return alternatePdfTextMethod; }
                set { alternatePdfTextMethod = value; }
            }

            public int PdfImportResolution
            {
                get { return pdfImportResolution; }
                set { pdfImportResolution = value; }
            }

            public bool PdfImportMonochrome
            {
                get { return pdfImportMonochrome; }
                set { pdfImportMonochrome = value; }
            }

            public string RecentImportFolder
            {
                get { return recentImportFolder; }
                set
                {
                    // A null or empty value is ignored and the previous folder is kept, so the
                    // initial backslash is the fallback.
                    if (!System.String.IsNullOrEmpty(value))
                        recentImportFolder = value;
                }
            }
            public int ImportSelectedTab
            {
                get { return importSelectedTab; }
                set { importSelectedTab = value; }
            }
            public int ImportConflictDialog_NonVersioned1
            {
                get { return importConflictDialog_NonVersioned1; }
                set { importConflictDialog_NonVersioned1 = value; }
            }
            public int ImportConflictDialog_NonVersioned2
            {
                get { return importConflictDialog_NonVersioned2; }
                set { importConflictDialog_NonVersioned2 = value; }
            }
            public int ImportConflictDialog_Versioned
            {
                get { return importConflictDialog_Versioned; }
                set { importConflictDialog_Versioned = value; }
            }
            public int ImportNameConflictOption
            {
                get { return importNameConflictOption; }
                set { importNameConflictOption = value; }
            }
            public int ImportNameConflictVersionControlOption
            {
                get { return importNameConflictVersionControlOption; }
                set { importNameConflictVersionControlOption = value; }
            }
            public bool AttachmentLeaveInMessage
            {
                get { return attLeaveInMessage; }
                set { attLeaveInMessage = value; }
            }
            public bool AttachmentSeparated
            {
                get { return attSeparated; }
                set { attSeparated = value; }
            }
            public bool AutoApplyEmailFields
            {
                get { return autoApplyEmailFields; }
                set { autoApplyEmailFields = value; }
            }
            public bool FileDistribution
            {
                get { return fileDistribute; }
                set { fileDistribute = value; }
            }
            public int MsgImpOptionFlags
            {
                get { return msgImpOptionFlags; }
                set { msgImpOptionFlags = value; }
            }
            public string EmailDefaultTemplate
            {
                get { return emailDefaultTemplate; }
                set { emailDefaultTemplate = value; }
            }
            public OPLinkType EmailLinkType
            {
                get { return emailLinkType; }
                set { emailLinkType = value; }
            }
            public bool MailItemLinkToMessage
            {
                get { return mailItemLinkToMessage; }
                set { mailItemLinkToMessage = value; }
            }
            public OPOutlookFieldMap[] EmailFieldMap
            {
                get { return emailFieldMap; }
                set { emailFieldMap = value; }
            }
            public OPLinkType[] EmailLinkTypes
            {
                get { return emailLinkTypes; }
                set { emailLinkTypes = value; }
            }
            /// <summary>
            /// The OCR Engine Prog Id that is currently used for OCR.
            /// </summary>
            public string OCREngineProgId
            {
                get { return ocrEngineProgId; }
                set { ocrEngineProgId = value; }
            }
            /// <summary>
            /// The current OCR language setting if applicable.
            /// </summary>
            public string OCRLanguage
            {
                get { return ocrLanguage; }
                set { ocrLanguage = value; }
            }
            /// <summary>
            /// The current OCR optimization setting if applicable.
            /// </summary>
            public int OCROptimization
            {
                get { return ocrOptimization; }
                set { ocrOptimization = value; }
            }
            /// <summary>
            /// The decolumnize setting for OCR if applicable.
            /// </summary>
            public bool OCRDecolumnize
            {
                get { return ocrDecolumnize; }
                set { ocrDecolumnize = value; }
            }
            public bool OCRAutoRotate
            {
                get { return ocrAutoRotate; }
                set { ocrAutoRotate = value; }
            }
        }

        /// <summary>
        /// Used to store data relevant to strings. The resulting string could be the result of an operation, or a result field of a query
        /// </summary>
        public class OPStringResult : OPResult
        {
            /// <summary>
            /// Starts empty, but the string constructor and the setter can both store null.
            /// </summary>
            private string v = string.Empty;

            public OPStringResult()
            {
            }

            public OPStringResult(Exception e) : base(e)
            {
            }

            /// <summary>
            /// Constructor for string result. This constructor sets success as true.
            /// </summary>
            /// <param name="v">Value</param>
            public OPStringResult(string v) : base(true)
            {
                // Success is set to true by the base constructor before the value is stored.
                this.v = v;
            }

            /// <summary>
            /// The string value.
            /// </summary>
            public string Value
            {
                get { return v; }
                set { v = value; }
            }
        }

        /// <summary>
        /// A plain data holder for the description and the source and target names of a link type.
        /// </summary>
        public class OPEntryLinkType
        {
            public string Description { get; set; }

            public string SourceName { get; set; }

            public string TargetName { get; set; }
        }

        public partial class OPEntryLink
        {
            /// <summary>
            /// A public parameterless constructor; every member is a plain settable property with
            /// no behavior.
            /// </summary>
            public OPEntryLink()
            {
            }
            public OPEntryLinkType OPEntryLinkType { get; set; }

            public string Description { get; set; }

            public OPEntry Source { get; set; }

            public OPEntry Target { get; set; }
        }
        #endregion
        #endregion
    }
}
