/*
 * Provides the web methods behind document and briefcase signing: a signing client fetches a
 * document manifest as base64, signs it itself, and posts the raw signature with its public
 * certificate to a SignDocManifest method. That method builds a key pair from a temp file holding
 * the certificate, adds the certificate to the repository store and attaches the signature to the
 * document or one of its versions. Every call resolves its repository through the
 * ConnectionManager and WebAccessSession kept in the HTTP session, and opens documents read-only
 * through the session's open-entry cache. Other methods list, delete and verify signatures, store
 * signing preferences in per-user settings, and page through cached validation results under a
 * session lock. Batch validation is handed to a shared manager that tracks each run by an integer
 * key.
 */
using System;
using System.IO;
using System.Web;
using System.Collections.Generic;
using System.Text;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// IRequiresSessionState gives this handler read/write access to the ASP.NET session. Every
    /// method reads the ConnectionManager, the WebAccessSession or the SessionLanguage entry from
    /// context.Session, so removing the marker would leave those lookups without a session.
    /// </summary>
    public class SigningService : BaseWAIHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Signature comments longer than this are cut to their first 800 characters before being
        /// attached. For example, a 1000-character comment keeps characters 0 to 799 and the rest
        /// is dropped.
        /// </summary>
        private const int MaxSignatureCommentLength = 800;
        /// <summary>
        /// Flag value passed to VerifySignatures on a briefcase, both after signing in
        /// SignBriefcase and when sizing the import dialog in GetImportBriefcaseDialogHeightOffset.
        /// </summary>
        private const int BriefcaseVerifySignatureFlags = 2;
        /// <summary>
        /// Bit flags combined for LoadDocumentManifests. Callers start from 1 and OR in 4 for
        /// version-controlled documents, which gives 5; an unversioned document uses 1 alone.
        /// </summary>
        private const int ManifestFlagDefault = 1;
        private const int ManifestFlagAllVersions = 4;
        /// <summary>
        /// Flag passed to both Verify and VerifyEx when the freshly added signature is checked in
        /// SignDocManifestByIdVersionEx.
        /// </summary>
        private const int VerifyFlagDefault = 0;
        /// <summary>
        /// OID that the non-Ex signing methods pass to their Ex counterparts.
        /// OidHelper.ToSigningAlgorithmString turns it into the algorithm string given to
        /// AddRawSignature.
        /// </summary>
        private const string Sha1RsaSignatureOid = "1.2.840.113549.1.1.5";

        #region Public Methods

        /// <summary>
        /// Tries to share the current connection key with a thin client. This function
        /// makes the connection for the current user available so that the signing applet
        /// can use the connection to sign documents. The sharing key has to be passed
        /// to the thin client for it to try to share the connection. This does not break
        /// any existing connections.
        /// </summary>
        [WAWebMethod]
        public string GetShareConnectionKey(string repository, string currentUser)
        {
            // The repository is looked up for this session before MakeAvailableForSharing is
            // called. The key that is produced therefore belongs to the ConnectionManager stored
            // in the caller's own session.
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            // check for valid repository
            LFDatabase db = connMgr.GetRepositoryByNameEx(repository).Clone().DB;
            // get the key, this will throw exception if anything goes wrong
            string sessionKey = ConnectionManager.GetConnectionManager(context.Session).MakeAvailableForSharing();

            // get the machine key, this will enable the cookies
            // by default we will always use cookies
            // reference: WE-385
            string machineKey = ConnectionManager.GetMachineTag(System.Web.HttpContext.Current.Request, System.Web.HttpContext.Current.Response);

            // return the session key using the format <session key>|<machine key>|<session language>.
            string sharingKey = string.Format("{0}|{1}|{2}", sessionKey, machineKey, context.Session["SessionLanguage"]);

            // The result joins the session key, the machine tag and the SessionLanguage value
            // stored by SetLanguage with '|' in that order, for example "K|M|en-US". If
            // SetLanguage was never called, the session entry is null and string.Format writes
            // nothing for it, giving "K|M|".
            return sharingKey;
        }

        /// <summary>
        /// Tries to share a connection for user with a sharing key.
        /// Returns false if failed to share a connection, otherwise true.
        /// </summary>
        [WAWebMethod]
        public bool ShareConnectionByKey(string repository, string user, string sharingKey)
        {
            // connMgr is only fetched once the repository configuration has been found. An unknown
            // repository name therefore returns false without ever touching the session's
            // connection manager.
            ConnectionManager connMgr = null;
            IRepositoryConfiguration repoConf;
            if (IConfiguration.TryRetrieveRepositoryConfiguration(repository, out repoConf))
            {
                connMgr = ConnectionManager.GetConnectionManager(context.Session);
            }
            if (connMgr == null)
            {
                return false;
            }
            // The configuration retrieved above is passed along with the key. The result is
            // whatever ShareConnection reports.
            bool shareConnection =
                    connMgr.ShareConnection(repository, user, sharingKey, repoConf, false);

            return shareConnection;
        }

        /// <summary>
        /// Returns the base64 manifest bytes of a document without any existing signatures, because
        /// null is passed where GetManifestByIdVersionWithAllSigs passes its preserved set. A
        /// positive version selects that version; otherwise the latest version is used for
        /// version-controlled documents and the plain document manifest for all other documents.
        /// </summary>
        [WAWebMethod]
        public string GetManifestByIdVersion(string repository, int id, int version)
        {
            // get current web access session
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);

            // get the db and conn objects
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = connMgr.GetRepositoryByName(repository);

            // get manifest
            byte[] bytes = null;
            // Example: version 3 reads the manifest of version 3 directly. Version 0 on a
            // versioned document whose latest version is 5 reads version 5. Version 0 on an
            // unversioned document reads the document manifest.
            if (version > 0)
            {
                bytes = (byte[])db.GetDocumentManifestByIDAndVersionNumber(id, version, null);
            }
            else
            {
                // The document is opened only in this branch, since its version-control state is
                // needed only when no explicit version was given.
                LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, id, OpenOption.ReadOnly, ShortcutOption.Default);
                if (doc.VersionControlInfo != null && doc.VersionControlInfo.IsVersionControlled)
                {
                    // If the latest version number cannot be read, GetLatestVersionNumber yields
                    // -1, and that value is passed to the manifest call unchanged.
                    int ver = GetLatestVersionNumber(doc);
                    bytes = (byte[])db.GetDocumentManifestByIDAndVersionNumber(id, ver, null);
                }
                else
                {
                    bytes = (byte[])db.GetDocumentManifestByID(id, null);
                }
            }
            // Base64 lets the manifest bytes travel as a string in the web-method response.
            string encodedstr = Convert.ToBase64String(bytes);

            return encodedstr;
        }

        /// <summary>
        /// Reads the latest version number through VersionControlInfo.VersionHistory. Any exception
        /// while reading that chain, such as a missing history, becomes the value -1.
        /// GetManifestByIdVersion and both SignDocManifest Ex methods rely on this when no version
        /// was given.
        /// </summary>
        static int GetLatestVersionNumber(LFDocument doc)
        {
            try
            {
                return doc.VersionControlInfo.VersionHistory.LatestVersionNumber;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Gets document manifest with all signatures except the signatures by (certThumbprint, currentUser).
        /// Version number is also contained in manifest.
        /// </summary>
        [WAWebMethod]
        public string GetManifestByIdVersionWithAllSigs(string repository, int id, int version, bool removePreviousSigs, string curSigThumbprint)
        {
            // get current web access session
            WebAccessSession waSession = WebAccessSession.GetSessionObject();

            // get the db and conn objects
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            // The Repository gives both the connection and the database. The connection's trustee
            // SID identifies the current user when filtering out that user's own signatures below.
            Repository repo = connMgr.GetRepositoryByNameEx(repository);
            LFConnection conn = repo.Conn;
            LFDatabase db = repo.DB;

            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, id, OpenOption.ReadOnly, ShortcutOption.Default);

            // Signature data and file format group are excluded because this collection is used
            // only to filter signatures and to load their manifests.
            LFDocumentSignatureCollection sigs = doc.GetSignatures(
                            Document_Signature_Property.DSP_EXCLUDE_SIGNATURE_DATA |
                            Document_Signature_Property.DSP_EXCLUDE_FILE_FORMAT_GROUP);

            // only choose valid signatures
            LFDocumentSignatureCollection manifestSigs = new LFDocumentSignatureCollectionClass();
            // Manifests are loaded once for the whole collection, with 4 added for versioned
            // documents, before the loop evaluates the status of each signature.
            int ctSigPropFlag = ManifestFlagDefault;
            bool isVersionControlled = (doc.VersionControlInfo != null && doc.VersionControlInfo.IsVersionControlled);
            if (isVersionControlled)
            {
                ctSigPropFlag |= ManifestFlagAllVersions;
            }
            sigs.LoadDocumentManifests(ctSigPropFlag);
            // Despite its name, cert holds the current user's SID string. It is compared against
            // each signature's SignerSID.
            var cert = ((ILFSecurableTrustee)conn.Trustee).SID;
            foreach (LFDocumentSignature sig in sigs)
            {
                // With a positive version, only signatures on that version or earlier are
                // considered. For example, version 2 keeps signatures on versions 1 and 2 and
                // skips those on 3. A version of 0 or less considers every signature.
                if (version <= 0 || sig.DocumentVersion <= version)
                {
                    var status = WACertificateInfo.GetSignatureStatus(sig, db, false, isVersionControlled);
                    // filter out the ones with unsupported signer or counter signers.
                    if (status.IsSignatureValid)
                    {
                        // Only valid signatures are kept. With no thumbprint, every valid
                        // signature stays. Otherwise a valid signature is dropped only when its
                        // thumbprint matches case-insensitively and it was also made by the
                        // current user, so the same certificate used by another user is still
                        // kept.
                        if (string.IsNullOrEmpty(curSigThumbprint))
                        {
                            manifestSigs.AddSignature(sig);
                        }
                        else if (!string.Equals(sig.SigningCertificateThumbprint, curSigThumbprint, StringComparison.InvariantCultureIgnoreCase)
                            || sig.SignerSID != cert)
                        {
                            manifestSigs.AddSignature(sig);
                        }
                    }
                }
            }
            // An empty set is replaced by null, so the manifest call receives null exactly as
            // GetManifestByIdVersion passes it.
            if (manifestSigs.Count == 0)
            {
                manifestSigs = null;
            }

            byte[] bytes = null;
            // Version selection mirrors GetManifestByIdVersion, but the latest version is read
            // directly here. An exception while reading it propagates instead of becoming -1.
            if (version > 0)
            {
                bytes = (byte[])db.GetDocumentManifestByIDAndVersionNumber(id, version, manifestSigs);
            }
            else if (doc.VersionControlInfo != null && doc.VersionControlInfo.IsVersionControlled)
            {
                int ver = doc.VersionControlInfo.VersionHistory.LatestVersionNumber;
                bytes = (byte[])db.GetDocumentManifestByIDAndVersionNumber(id, ver, manifestSigs);
            }
            else
            {
                bytes = (byte[])db.GetDocumentManifestByID(id, manifestSigs);
            }
            string encodedstr = Convert.ToBase64String(bytes);

            return encodedstr;
        }

        /// <summary>
        /// Signs a document manifest by (id, version) and saves the signed manifest. 
        /// Returns false if the signed manifest has invalid signature.
        /// </summary>
        [WAWebMethod]
        public bool SignDocManifestByIdVersion(string repository, int id, int version,
            string publicCertData, string manifestSigData, string signatureComment,
            string signatureImage, string imageMimeType, bool removePrevSigs, string certThumbPrint)
        {
            // Delegates to the Ex method with the default OID; it returns true only when the new
            // signature verifies as fully valid.
            return SignDocManifestByIdVersionEx(repository, id, version,
            publicCertData, manifestSigData, signatureComment,
            signatureImage, imageMimeType, removePrevSigs, certThumbPrint,
            Sha1RsaSignatureOid);
        }

        /// <summary>
        /// Enhanced version of SignDocManifestByIdVersion: provides the OID that was actually used for signing.
        /// </summary>
        [WAWebMethod]
        public bool SignDocManifestByIdVersionEx(string repository, int id, int version,
            string publicCertData, string manifestSigData, string signatureComment,
            string signatureImage, string imageMimeType, bool removePrevSigs, string certThumbPrint, string oid)
        {
            // get raw bytes of public cert data and manifest signature data

            byte[] publicCertRawData = string.IsNullOrEmpty(publicCertData) ?
                null : Convert.FromBase64String(publicCertData);
            // A null or empty string becomes a null array, and malformed base64 throws
            // FormatException. The certificate is required, since a null array makes both
            // File.WriteAllBytes and AddCertificateToLFCertStore throw further down.
            byte[] manifestSigRawData = string.IsNullOrEmpty(manifestSigData) ?
                null : Convert.FromBase64String(manifestSigData);
            byte[] signatureImageRawData = string.IsNullOrEmpty(signatureImage) ? null :
                Convert.FromBase64String(signatureImage);

            // get current web access session
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);

            // connection and database information
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            // This variant uses the session's repository object directly, whereas
            // SignDocManifestByIdVersionWithAllSigsEx works on a clone.
            Repository repo = connMgr.GetRepositoryByNameEx(repository);
            LFConnection conn = repo.Conn;
            LFDatabase db = repo.DB;

            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, id, OpenOption.ReadOnly, ShortcutOption.Default);

            // Earlier signatures are removed only when removal was requested and a thumbprint was
            // given. With an empty thumbprint, the document's signatures are left untouched.
            if (removePrevSigs && !string.IsNullOrEmpty(certThumbPrint))
            {
                LFDocumentSignatureCollection sigs = doc.GetSignatures(
                                    Document_Signature_Property.DSP_EXCLUDE_COUNTER_SIGNATURE_INFO);
                string userSid = ((ILFSecurableTrustee)conn.Trustee).SID;
                // The collection is indexed from 1 to Count. Walking it from the end keeps any
                // index shift caused by a deletion away from the signatures still to be visited.
                for (int sigidx = sigs.Count; sigidx >= 1; sigidx--)
                {
                    LFDocumentSignature prevSig = sigs[sigidx];
                    if (version <= 0 || prevSig.DocumentVersion <= version)
                    {
                        LFDocumentSignatureCollection counterSignatures = prevSig.GetCounterSignatures(
                            Document_Signature_Property.DSP_EXCLUDE_SIGNATURE_DATA |
                            Document_Signature_Property.DSP_EXCLUDE_FILE_FORMAT_GROUP);
                        // A signature is deleted only when nobody has countersigned it, its
                        // thumbprint matches case-insensitively, and the current user made it.
                        // Countersigned signatures always stay.
                        if (counterSignatures.Count <= 0 && string.Equals(prevSig.SigningCertificateThumbprint, certThumbPrint, StringComparison.InvariantCultureIgnoreCase)
                            && prevSig.SignerSID == userSid)
                        {
                            prevSig.Delete(true);
                        }
                    }
                }
                // Update runs once after the loop, so all deletions are saved before the new
                // signature is added.
                doc.Update();
            }

            ILFVersionControlInfo versionControlInfo = null;
            ILFVersionHistory versionHistory = null;

            // A positive version requires version control with a history, and otherwise the call
            // fails with "Document has no versions.". For a versioned document with no version
            // given, version is set to the latest number, so the signature goes onto that version.
            // An unversioned document keeps version at 0 or less and is signed as a whole.
            versionControlInfo = doc.VersionControlInfo;
            if (version > 0)
            {
                if (!versionControlInfo.IsVersionControlled || versionControlInfo.VersionHistory == null)
                {
                    throw new Exception("Document has no versions.");
                }
                else
                {
                    versionHistory = versionControlInfo.VersionHistory;
                }
            }
            else if (versionControlInfo.IsVersionControlled && versionControlInfo.VersionHistory != null)
            {
                versionHistory = versionControlInfo.VersionHistory;
                // If the latest number cannot be read, version becomes -1, and the document-level
                // branch is taken when the signature is added.
                version = GetLatestVersionNumber(doc);
            }

            // The certificate bytes are written to a randomly named file in the configured temp
            // directory because the key-pair factory loads keys from a "Path" parameter.
            // Array.ConvertAll turns the string pairs into the object array the factory takes.
            string tempFilepath = Path.Combine(Configuration.GetTempDirectoryPath(), Path.GetRandomFileName());
            File.WriteAllBytes(tempFilepath, publicCertRawData);
            LFSigningKeyPairFactory signKeyFactory = new LFSigningKeyPairFactoryClass();

            LFSigningKeyPair certKeyPair = signKeyFactory.GetSigningKeyPair("LFLoadKeyFromFile",
                                        Array.ConvertAll(new String[] { "Path", tempFilepath }, str => (object)str));

            // A null comment is passed through unchanged; only comments longer than the limit are
            // shortened.
            if (signatureComment != null)
            {
                if (signatureComment.Length > MaxSignatureCommentLength)
                {
                    signatureComment = signatureComment.Substring(0, MaxSignatureCommentLength);
                }
            }
            // The signer's certificate is stored in the repository before signing. An existing
            // copy of it is tolerated, so signing again with a known certificate still works.
            AddCertificateToLFCertStore(repo, publicCertRawData);

            LFDocumentSignature sig = null;
            string signingAlgorithm = OidHelper.ToSigningAlgorithmString(oid);
            if (version > 0)
            {
                LFDocumentVersion docVersion = versionHistory.get_VersionByNumber(version);
                // A version signature receives null for the preserved signatures, unlike
                // SignDocManifestByIdVersionWithAllSigsEx, which passes its filtered set.
                sig = docVersion.AddRawSignature(signingAlgorithm, manifestSigRawData, certKeyPair, null, signatureImageRawData, imageMimeType, signatureComment);
            }
            else
            {
                // The mime type is sent as an empty string whenever no image was supplied.
                sig = doc.AddRawSignature(signingAlgorithm, manifestSigRawData, certKeyPair, null, signatureImageRawData, (signatureImageRawData == null) ? String.Empty : imageMimeType, signatureComment);
            }
            bool isSignedOK = false;
            // Starting from BAD_SIGNATURE means a Verify call that throws leaves the status bad,
            // and the method then returns false.
            Signature_Verification_Status verifStatus = Signature_Verification_Status.BAD_SIGNATURE;
            try
            {
                verifStatus = sig.Verify(VerifyFlagDefault);
            }
            catch (Exception)
            {
            }
            // Only a chain-unknown result is retried, this time with the repository's certificate
            // store as an additional store. That store holds the certificate added a few lines
            // above.
            if (verifStatus == Signature_Verification_Status.VALID_SIGNATURE_CHAIN_UNKNOWN)
            {
                try
                {
                    verifStatus = sig.VerifyEx(VerifyFlagDefault,
                    new object[] { "AdditionalStore", db.CertificateStore });
                }
                catch (Exception)
                {
                }
            }
            // Only VALID_SIGNATURE counts as success, so a chain that is still unknown after the
            // retry yields false. A false result does not remove the signature that was already
            // added.
            isSignedOK = (verifStatus == Signature_Verification_Status.VALID_SIGNATURE);

            // The temp certificate file is deleted only here, after verification has finished.
            System.IO.File.Delete(tempFilepath);
            return isSignedOK;
        }

        /// <summary>
        /// Signs a document manifest by (id, version) and saves the signed manifest.
        /// Preserves previous valid signatures, except the ones that should be removed (i.e. removePrevSigs = true).
        /// Returns a dictionary holding the result and whether an invalid signature was found.
        /// </summary>
        [WAWebMethod]    
        public Dictionary<string, object> SignDocManifestByIdVersionWithAllSigs(string repository, int id, int version,
            string publicCertData, string manifestSigData, string signatureComment,
            string signatureImage, string imageMimeType, bool removePrevSigs, string certThumbPrint)
        {
            // Delegates to the Ex method with the default OID and returns its result dictionary.
            return SignDocManifestByIdVersionWithAllSigsEx(repository, id, version,
            publicCertData, manifestSigData, signatureComment,
            signatureImage, imageMimeType, removePrevSigs, certThumbPrint, Sha1RsaSignatureOid);
        }

        /// <summary>
        /// Enhanced version of SignDocManifestByIdVersionWithAllSigs: provides the OID that was actually used for signing.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> SignDocManifestByIdVersionWithAllSigsEx(string repository, int id, int version,
            string publicCertData, string manifestSigData, string signatureComment,
            string signatureImage, string imageMimeType, bool removePrevSigs, string certThumbPrint, string oid)
        {
            // The result dictionary holds "Error", which reports invalid signatures, and "Result",
            // which is set to true once signing completes. Failures surface as exceptions rather
            // than as a false Result.
            Dictionary<string, object> results = new Dictionary<string, object>();
            // get raw bytes of public cert data and manifest signature data

            byte[] publicCertRawData = string.IsNullOrEmpty(publicCertData) ?
                null : Convert.FromBase64String(publicCertData);
            byte[] manifestSigRawData = string.IsNullOrEmpty(manifestSigData) ?
                null : Convert.FromBase64String(manifestSigData);
            byte[] signatureImageRawData = string.IsNullOrEmpty(signatureImage) ? null :
                Convert.FromBase64String(signatureImage);

            // get current web access session
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);

            // connection and database information
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            // Unlike SignDocManifestByIdVersionEx, this method works on a clone of the session's
            // repository object.
            Repository repo = connMgr.GetRepositoryByNameEx(repository).Clone();
            LFConnection conn = repo.Conn;
            LFDatabase db = repo.DB;

            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, id, OpenOption.ReadOnly, ShortcutOption.Default);

            // The current user's SID is read once and used both by the removal loop and by the
            // filter that builds the preserved set.
            string userSid = ((ILFSecurableTrustee)conn.Trustee).SID;

            if (removePrevSigs && !string.IsNullOrEmpty(certThumbPrint))
            {
                LFDocumentSignatureCollection sigs = doc.GetSignatures(
                                    Document_Signature_Property.DSP_EXCLUDE_COUNTER_SIGNATURE_INFO);
                for (int sigidx = sigs.Count; sigidx >= 1; sigidx--)
                {
                    LFDocumentSignature sig = sigs[sigidx];
                    if (version <= 0 || sig.DocumentVersion <= version)
                    {
                        LFDocumentSignatureCollection counterSignatures = sig.GetCounterSignatures(
                            Document_Signature_Property.DSP_EXCLUDE_SIGNATURE_DATA |
                            Document_Signature_Property.DSP_EXCLUDE_FILE_FORMAT_GROUP);
                        if (counterSignatures.Count <= 0 && string.Equals(sig.SigningCertificateThumbprint, certThumbPrint, StringComparison.InvariantCultureIgnoreCase)
                            && sig.SignerSID == userSid)
                        {
                            sig.Delete(true);
                        }
                    }
                }
                doc.Update();
            }

            // Signatures are read again with all fields after any removal and Update, so the
            // deleted signatures are no longer in the set that gets filtered.
            LFDocumentSignatureCollection currSigs = doc.GetSignatures(
                                    Document_Signature_Property.DSP_ALL_FIELDS);

            // preserve valid signatures, not the user's
            LFDocumentSignatureCollection manifestSigs = new LFDocumentSignatureCollectionClass();
            // found becomes true when any signature within the version range fails validation.
            bool found = false;

            int ctSigPropFlag = ManifestFlagDefault;
            bool isVersionControlled = (doc.VersionControlInfo != null && doc.VersionControlInfo.IsVersionControlled);
            if (isVersionControlled)
            {
                ctSigPropFlag |= ManifestFlagAllVersions;
            }

            currSigs.LoadDocumentManifests(ctSigPropFlag);
            for (int n = 1; n <= currSigs.Count; n++)
            {
                LFDocumentSignature sig = currSigs[n];
                if (version <= 0 || sig.DocumentVersion <= version)
                {
                    SignatureStatus status = WACertificateInfo.GetSignatureStatus(sig, db, false, isVersionControlled);
                    // filter out the ones with unsupported signer or counter signers.
                    if (status.IsSignatureValid)
                    {
                        // The user's own earlier signatures made with this certificate are left
                        // out of the preserved set. With a null or empty certThumbPrint the
                        // comparison fails for any non-empty thumbprint, so every valid signature
                        // is kept.
                        if (!string.Equals(sig.SigningCertificateThumbprint, certThumbPrint, StringComparison.InvariantCultureIgnoreCase)
                        || sig.SignerSID != userSid)
                        {
                            manifestSigs.AddSignature(sig);
                        }
                    }
                    else
                    {
                        found = true; // found signature that is not valid.
                    }
                }
            }

            // An empty preserved set becomes null before it is passed to AddRawSignature.
            if (manifestSigs == null || manifestSigs.Count == 0)
            {
                manifestSigs = null;
            }

            // there is at least one unsupported signature.
            if (manifestSigs == null && found == true)
            {
                results["Error"] = true;
            }
            else
            {
                results["Error"] = false;
            }

            ILFVersionControlInfo versionControlInfo = null;
            ILFVersionHistory versionHistory = null;

            versionControlInfo = doc.VersionControlInfo;
            // Same version rules as SignDocManifestByIdVersionEx: a positive version needs a
            // history, and for a versioned document with no version given the latest number is
            // used.
            if (version > 0)
            {
                if (!versionControlInfo.IsVersionControlled || versionControlInfo.VersionHistory == null)
                {
                    throw new Exception("Document has no versions.");
                }
                else
                {
                    versionHistory = versionControlInfo.VersionHistory;
                }
            }
            else if (versionControlInfo.IsVersionControlled && versionControlInfo.VersionHistory != null)
            {
                versionHistory = versionControlInfo.VersionHistory;
                version = GetLatestVersionNumber(doc);
            }

            // The certificate goes to a temp file for the "LFLoadKeyFromFile" factory, exactly as
            // in SignDocManifestByIdVersionEx.
            string tempFilepath = Path.Combine(Configuration.GetTempDirectoryPath(), Path.GetRandomFileName());
            File.WriteAllBytes(tempFilepath, publicCertRawData);
            LFSigningKeyPairFactory signKeyFactory = new LFSigningKeyPairFactoryClass();

            LFSigningKeyPair certKeyPair = signKeyFactory.GetSigningKeyPair("LFLoadKeyFromFile",
                                        Array.ConvertAll(new String[] { "Path", tempFilepath }, str => (object)str));

            if (signatureComment != null)
            {
                if (signatureComment.Length > MaxSignatureCommentLength)
                {
                    signatureComment = signatureComment.Substring(0, MaxSignatureCommentLength);
                }
            }

            // The certificate is added to the repository store; a copy that already exists is
            // accepted.
            AddCertificateToLFCertStore(repo, publicCertRawData);

            string signingAlgorithm = OidHelper.ToSigningAlgorithmString(oid);
            if (version > 0)
            {
                LFDocumentVersion docVersion = versionHistory.get_VersionByNumber(version);
                // The preserved signatures are passed in, so the new signature is added together
                // with the other valid signatures kept above.
                docVersion.AddRawSignature(signingAlgorithm, manifestSigRawData, certKeyPair, manifestSigs, signatureImageRawData, imageMimeType, signatureComment);
            }
            else
            {
                doc.AddRawSignature(signingAlgorithm, manifestSigRawData, certKeyPair, manifestSigs, signatureImageRawData, 
                                    signatureImageRawData == null ? string.Empty : imageMimeType, signatureComment);
            }

            // This variant deletes the temp file without verifying the new signature first.
            System.IO.File.Delete(tempFilepath);

            results["Result"] = true;
            return results;
        }

        /// <summary>
        /// This function gets the set of signatures' thumbprint from all (signed) documents.
        /// </summary>
        [WAWebMethod]
        public HashSet<string> GetSignatureThumbprintSet(string repository, int[] docIDs)
        {
            // Collects the distinct signing-certificate thumbprints across all given documents.
            // The set compares strings case-sensitively, so thumbprints that differ only in case
            // are both kept. An empty ID array returns an empty set.
            HashSet<string> set = new HashSet<string>();
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = connMgr.GetRepositoryByName(repository);

            foreach (var docID in docIDs)
            {
                LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, docID, OpenOption.ReadOnly, ShortcutOption.Default);
                LFDocumentSignatureCollection sigs = (LFDocumentSignatureCollection)doc.GetSignatures(
                                        Document_Signature_Property.DSP_EXCLUDE_SIGNATURE_DATA |
                                        Document_Signature_Property.DSP_EXCLUDE_FILE_FORMAT_GROUP);

                foreach (LFDocumentSignature sig in sigs)
                {
                    var thumbprint = sig.SigningCertificateThumbprint;
                    if (!set.Contains(thumbprint))
                    {
                        set.Add(thumbprint);
                    }
                }
            }

            return set;
        }

        /// <summary>
        /// Stores the two dialog choices as "Yes" or "No" in the user's settings for this
        /// repository. Update then persists them, and the method returns true whenever no exception
        /// occurs.
        /// </summary>
        [WAWebMethod]
        public bool SetSigningDialogSettingsKeys(string repository, bool signExistingSigs, bool removeExistingSigs)
        {
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = connMgr.GetRepositoryByName(repository);
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            Obnevio.WebAccess.Common.UserSettings.UserSettings uSettings = waSession.ConnectionManager.GetUserSettings(db);
            uSettings["[SETTINGS]SignExistingSignatures"] = signExistingSigs ? "Yes" : "No";
            uSettings["[SETTINGS]RemoveExistingSignatures"] = removeExistingSigs ? "Yes" : "No";
            uSettings.Update();

            return true;
        }

        /// <summary>
        /// Settings come back as "1" or "0" with opposite defaults. SignExistingSignatures is "1"
        /// only for a yes-like value, while RemoveExistingSignatures is "0" only for a no-like
        /// value. A value that matches neither test gives "0" and "1" respectively.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, string> GetSigningDialogSettingsKeys(string repository)
        {
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = connMgr.GetRepositoryByName(repository);
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            Obnevio.WebAccess.Common.UserSettings.UserSettings uSettings = waSession.ConnectionManager.GetUserSettings(db);
            Dictionary<string, string> keysValues = new Dictionary<string, string>();
            keysValues["[SETTINGS]SignExistingSignatures"] = StringUtil.IsYesTrueOrOne(uSettings["[SETTINGS]SignExistingSignatures"]) ? "1" : "0";
            keysValues["[SETTINGS]RemoveExistingSignatures"] = StringUtil.IsNoFalseOrZero(uSettings["[SETTINGS]RemoveExistingSignatures"]) ? "0" : "1";

            return keysValues;
        }

        /// <summary>
        /// Builds one dictionary per signature, in collection order. Each holds status fields from
        /// WACertificateInfo, the image as base64, the comments, the timestamp, the IDs and a
        /// display name for the signer.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object>[] GetSignaturesById(string repository, int id)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject();
            List<Dictionary<string, object>> dictList = new List<Dictionary<string, object>>();

            // get the db and conn objects
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            // The repository's database is cloned through UtilClass before it is used for status
            // and certificate lookups.
            LFDatabase db = UtilClass.CloneDatabase(connMgr.GetRepositoryByName(repository));

            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, id, OpenOption.ReadOnly, ShortcutOption.Default);
            LFDocumentSignatureCollection sigs = doc.GetSignatures(Document_Signature_Property.DSP_ALL_FIELDS);

            int flag = ManifestFlagDefault;
            bool isVersionControlled = true;
            if (doc.VersionControlInfo == null || !doc.VersionControlInfo.IsVersionControlled)
            {
                isVersionControlled = false;
            }
            if (isVersionControlled)
            {
                flag |= ManifestFlagAllVersions;
            }
            // Manifests are loaded with 4 added for versioned documents before any status is
            // computed.
            sigs.LoadDocumentManifests(flag);

            for (int n = 1; n <= sigs.Count; n++)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                LFDocumentSignature sig = sigs[n];

                SignatureStatus status = WACertificateInfo.GetSignatureStatus(sig, db, false, isVersionControlled);

                dictionary["IsCertificateVerified"] = status.IsCertificateVerified;
                dictionary["IsSignatureValid"] = status.IsSignatureValid;
                dictionary["ValidationMessage"] = status.ValidationMessage;
                // A signature without an image yields an empty byte array and therefore an empty
                // base64 string.
                dictionary["ImageData"] = Convert.ToBase64String((byte[])sig.Image ?? new byte[0]);
                dictionary["ImageMimeType"] = sig.ImageMimeType;
                dictionary["Comments"] = sig.Comments;
                dictionary["Timestamp"] = sig.Timestamp;
                dictionary["SignatureID"] = sig.SignatureID;
                dictionary["SignerSID"] = sig.SignerSID;
                // The localized unknown-signer text is the fallback. It is replaced by the
                // HTML-encoded IssuedToName only when certificate info can be built and has a
                // name; any exception leaves the fallback in place.
                dictionary["SignerName"] = StringTable.GetString("UNKNOWN_SIGNER");
                try
                {
                    WACertificateInfo certInfo = null;
                    try
                    {
                        certInfo = new WACertificateInfo(sig, db);
                    }
                    catch (Exception) { }
                    if (certInfo != null && !string.IsNullOrEmpty(certInfo.IssuedToName))
                    {
                        dictionary["SignerName"] = HttpUtility.HtmlEncode(certInfo.IssuedToName);
                    }
                }
                catch (Exception) { }

                dictList.Add(dictionary);
            }

            return dictList.ToArray();
        }

        /// <summary>
        /// Deletes the first signature whose ID matches, passing false to Delete, and returns true.
        /// If no signature matches it returns false. DSP_NONE is enough here because only
        /// SignatureID is read.
        /// </summary>
        [WAWebMethod]
        public bool DeleteSignatureById(string repository, int docID, int sigID)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);

            // get the db and conn objects
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = connMgr.GetRepositoryByName(repository);

            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, docID, OpenOption.ReadOnly, ShortcutOption.Default);
            LFDocumentSignatureCollection sigs = doc.GetSignatures(Document_Signature_Property.DSP_NONE);
            for (int n = 1; n <= sigs.Count; n++)
            {
                LFDocumentSignature sig = sigs[n];
                if (sig.SignatureID == sigID)
                {
                    sig.Delete(false);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes several signatures, passing invalidateCounterSigs to each Delete call. It stops
        /// at the first failure and reports hasDeleted, exceptionOccurred, exceptionCode and
        /// exceptionMsg.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> DeleteSignaturesById(string repository, int docID, int[] sigIDs,
            bool invalidateCounterSigs)
        {
            Dictionary<string, object> deleteResults = new Dictionary<string, object>();

            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);

            // get the db and conn objects
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);

            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, docID, OpenOption.ReadOnly, ShortcutOption.Default);

            bool hasDeleted = false;
            int exceptionCode = 0;
            string exceptionMsg = "";
            bool exceptionOccurred = false;

            LFDocumentSignatureCollection sigs = doc.GetSignatures(Document_Signature_Property.DSP_NONE);
            // Array.Sort reorders the caller's array in place. For example, [5, 2, 9] becomes [2,
            // 5, 9] and is then deleted in the order 9, 5, 2.
            Array.Sort(sigIDs);
            // sorted and going in decreasing order
            // delete last signature first before its parent counter signatures are deleted
            for (int i = sigIDs.Length - 1; i >= 0; i--)  
            {
                int sigID = sigIDs[i];
                for (int n = 1; n <= sigs.Count; n++)
                {
                    LFDocumentSignature sig = sigs[n];
                    if (sig.SignatureID == sigID)
                    {
                        try
                        {
                            sig.Delete(invalidateCounterSigs);
                        }
                        catch (System.Runtime.InteropServices.COMException e)
                        {
                            // Only the low 16 bits of the COM HRESULT are kept; for example
                            // 0x8004ABCD gives 0xABCD. Exceptions that are not COM errors leave
                            // the code at 0 and the message empty.
                            exceptionCode = e.ErrorCode & 0xffff;
                            exceptionMsg = e.Message;
                            exceptionOccurred = true;
                        }
                        catch (System.Exception)
                        {
                            exceptionOccurred = true;
                        }
                        if (exceptionOccurred)
                        {
                            break;
                        }
                        // hasDeleted stays true even if a later ID fails, so a partial deletion
                        // reports both hasDeleted and exceptionOccurred as true.
                        hasDeleted = true;
                    }
                }
                if (exceptionOccurred)
                {
                    break;
                }
            }

            deleteResults["hasDeleted"] = hasDeleted;
            deleteResults["exceptionOccurred"] = exceptionOccurred;
            deleteResults["exceptionCode"] = exceptionCode;
            deleteResults["exceptionMsg"] = exceptionMsg;

            return deleteResults;
        }

        /// <summary>
        /// Returns one SignatureValidityClass per signature, keyed by its ID as a string. A
        /// "validationTime" entry is added, formatted from the server's local DateTime.Now.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> VerifySignaturesById(string repository, int docID)
        {
            Dictionary<string, object> signatureValidities = new Dictionary<string, object>();
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = connMgr.GetRepositoryByName(repository);

            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, docID, OpenOption.ReadOnly, ShortcutOption.Default);
            LFDocumentSignatureCollection sigs = doc.GetSignatures(Document_Signature_Property.DSP_ALL_FIELDS);

            int flag = ManifestFlagDefault;
            bool isVersionControlled = true;
            if (doc.VersionControlInfo == null || !doc.VersionControlInfo.IsVersionControlled)
            {
                isVersionControlled = false;
            }
            if (isVersionControlled)
            {
                flag |= ManifestFlagAllVersions;
            }
            // Manifests for all versions are loaded only when the document is version-controlled,
            // the same flag rule used by GetSignaturesById.
            sigs.LoadDocumentManifests(flag);
            
            for (int n = 1; n <= sigs.Count; n++)
            {
                LFDocumentSignature sig = sigs[n];
                SignatureValidityClass validity = new SignatureValidityClass();
                SignatureStatus status = WACertificateInfo.GetSignatureStatus(sig, db, false, isVersionControlled);

                validity.Status = status.Status;
                validity.ValidationMessage = status.ValidationMessage;
                validity.CounterSignaturesPreview = WACertificateInfo.GetCounterSignaturesString(sig, db);

                signatureValidities[sig.SignatureID.ToString()] = validity;
            }

            signatureValidities["validationTime"] = DateTimeUtil.GetShortDateTimeString(DateTime.Now);
            return signatureValidities;
        }

        /// <summary>
        /// Unlike VerifySignaturesBySigList, version handling here follows the caller's
        /// compareToLatestVersion flag rather than the document's version-control state. It sets
        /// both the manifest flag and the versioning argument to GetSignatureStatus.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> VerifySignaturesBySigListByVersion(string repository, int docID, int[] sigList, bool compareToLatestVersion)
        {
            Dictionary<string, object> signatureValidities = new Dictionary<string, object>();
            List<int> listSigs = new List<int>(sigList);
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = connMgr.GetRepositoryByName(repository);

            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, docID, OpenOption.ReadOnly, ShortcutOption.Default);
            LFDocumentSignatureCollection sigs = doc.GetSignatures(Document_Signature_Property.DSP_ALL_FIELDS);

            int flag = ManifestFlagDefault;
            flag |= compareToLatestVersion ? ManifestFlagAllVersions : 0;
            sigs.LoadDocumentManifests(flag);

            for (int n = 1; n <= sigs.Count; n++)
            {
                LFDocumentSignature sig = sigs[n];
                // Only signatures whose IDs appear in sigList get an entry; IDs that match no
                // signature are silently absent from the result.
                if (listSigs.Contains(sig.SignatureID))
                {
                    SignatureValidityClass validity = new SignatureValidityClass();
                    SignatureStatus status = WACertificateInfo.GetSignatureStatus(sig, db, false, compareToLatestVersion);

                    validity.Status = status.Status;
                    // StatusIgnoreKeyValidity is always set to -1 by this method.
                    validity.StatusIgnoreKeyValidity = -1;
                    validity.ValidationMessage = status.ValidationMessage;
                    validity.CounterSignaturesPreview = WACertificateInfo.GetCounterSignaturesString(sig, db);

                    signatureValidities[sig.SignatureID.ToString()] = validity;
                }
            }

            signatureValidities["validationTime"] = DateTimeUtil.GetShortDateTimeString(DateTime.Now);
            return signatureValidities;
        }

        /// <summary>
        /// Verifies the requested signatures using the document's own version-control state. It
        /// returns the same ID-keyed shape as VerifySignaturesById, including "validationTime".
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, object> VerifySignaturesBySigList(string repository, int docID, int[] sigList)
        {
            Dictionary<string, object> signatureValidities = new Dictionary<string, object>();
            List<int> listSigs = new List<int>(sigList);
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            LFDatabase db = connMgr.GetRepositoryByName(repository);

            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, docID, OpenOption.ReadOnly, ShortcutOption.Default);
            LFDocumentSignatureCollection sigs = doc.GetSignatures(Document_Signature_Property.DSP_ALL_FIELDS);

            int flag = ManifestFlagDefault;
            bool isVersionControlled = true;
            if (doc.VersionControlInfo == null || !doc.VersionControlInfo.IsVersionControlled)
            {
                isVersionControlled = false;
            }
            if (isVersionControlled)
            {
                flag |= ManifestFlagAllVersions;
            }
            sigs.LoadDocumentManifests(flag);

            // to make sure this works we have to preload the cache with certs
            if (sigs.Count == sigList.Length)
            {
                sigs.VerifyAll(flag, false, new object[] { "AdditionalStore", db.CertificateStore });
            }
                        
            for (int n = 1; n <= sigs.Count; n++)
            {
                LFDocumentSignature sig = sigs[n];
                if (listSigs.Contains(sig.SignatureID))
                {
                    SignatureValidityClass validity = new SignatureValidityClass();
                    SignatureStatus status = WACertificateInfo.GetSignatureStatus(sig, db, false, isVersionControlled);

                    validity.Status = status.Status;
                    validity.StatusIgnoreKeyValidity = -1;
                    validity.ValidationMessage = status.ValidationMessage;
                    validity.CounterSignaturesPreview = WACertificateInfo.GetCounterSignaturesString(sig, db);

                    signatureValidities[sig.SignatureID.ToString()] = validity;
                }
            }

            signatureValidities["validationTime"] = DateTimeUtil.GetShortDateTimeString(DateTime.Now);
            return signatureValidities;
        }
        /// <summary>
        /// Starts a validation run for the given entries through the shared manager. The returned
        /// integer is the key that GetStatus_ValidateByEntryList and Cancel_ValidateByEntryList
        /// take.
        /// </summary>
        [WAWebMethod]
        public int ValidateByEntryList(string repository, int[] entryList)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            return DigSigListValidationManager.Instance.StartGenerateList(repository, entryList, waSession);
        }

        [WAWebMethod]
        public DigSigValidationProgress GetStatus_ValidateByEntryList(int generatorKey)
        {
            return DigSigListValidationManager.Instance.GetProgress(generatorKey);
        }

        /// <summary>
        /// Asks the manager to cancel the run and always returns true.
        /// </summary>
        [WAWebMethod]
        public bool Cancel_ValidateByEntryList(int generatorKey)
        {
            DigSigListValidationManager.Instance.Cancel(generatorKey);
            return true;
        }

        /// <summary>
        /// Returns a slice of one cached validation list. startCount and endCount are 1-based and
        /// inclusive, so 1 and 20 give GetRange(0, 20), the first 20 items. A range past the end of
        /// the list makes GetRange throw.
        /// </summary>
        [WAWebMethod]
        public ValidateDocumentGridItem[] GetValidationListPage(int validationKeyValue, int startCount, int endCount, string listName)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            List<ValidateDocumentGridItem> paginated = null;
            // The session's list-cache lock is held while checking the key and copying the range,
            // so the lists are read under that lock.
            lock (waSession.ValidationListCacheLock)
            {           
                // A key that differs from the session's current ValidationKey is rejected rather
                // than serving pages from another run.
                if (waSession.ValidationKey != validationKeyValue)
                {
                    throw new Exception("List Key Not Valid.");
                }

                switch (listName)
                {
                    case "SIGNED":
                        paginated = waSession.ValidationSignedDocumentsList.GetRange(startCount - 1, endCount - startCount + 1);
                        break;
                    case "UNSIGNED":
                        paginated = waSession.ValidationUnsignedDocumentsList.GetRange(startCount - 1, endCount - startCount + 1);
                        break;
                    case "ALL_VALID_SIGNATURES":
                        paginated = waSession.ValidationValidSignedDocumentsList.GetRange(startCount - 1, endCount - startCount + 1);
                        break;
                    case "INVALID_SIGNATURES":
                        paginated = waSession.ValidationInvalidSignedDocumentsList.GetRange(startCount - 1, endCount - startCount + 1);
                        break;
                    // "ALL" is a recognized name that is rejected on purpose, with a different
                    // message from unknown names.
                    case "ALL":
                        throw new Exception("Error: List Name Not Supported.");
                    default:
                        throw new Exception("Error: List Name Unknown/Not Valid.");
                }
            }

            return paginated == null ? null : paginated.ToArray();
        }

        /// <summary>
        /// Checks if the shared connection is valid.
        /// </summary>
        [WAWebMethod]
        public bool CheckSharedConnectionValid(string repository)
        {
            // Clones the session's repository and reports whether the clone's connection is still
            // open, returning true when it is not terminated.
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            Repository repo = connMgr.GetRepositoryByNameEx(repository);
            LFConnection conn = repo.Clone().Conn;
            return ! conn.get_IsTerminatedEx(false); 
        }

        /// <summary>
        /// Looks up the exported briefcase file by token and opens it with true, where
        /// SignBriefcase passes false to open it for writing. The method then returns the
        /// briefcase's calculated hash.
        /// </summary>
        [WAWebMethod]
        public string GetBriefcaseHash(int exportToken)
        {
            ExportServiceManager expServiceMgr = ExportServiceManager.Instance;
            ExportEntry entry = expServiceMgr.GetExportEntry(exportToken);

            string path = entry.FilePath;
            LFBriefcaseSignature bdocSign = new LFBriefcaseSignatureClass();
            bdocSign.LoadBriefcase(path, true);

            // calculate the hash
            string hash = bdocSign.CalculateHash();

            // close the briefcase
            bdocSign.Close();
            return hash;
        }

        /// <summary>
        /// Opens the exported briefcase for writing and adds the decoded XML signature, image, mime
        /// type and comment. It then verifies all of the briefcase's signatures with flag 2 and
        /// returns that result after closing the file.
        /// </summary>
        [WAWebMethod]
        public bool SignBriefcase(int exportToken, string xmlSignature, string signatureComment, string signatureImage, string imageMimeType)
        {
            ExportServiceManager expServiceMgr = ExportServiceManager.Instance;
            ExportEntry entry = expServiceMgr.GetExportEntry(exportToken);

            string path = entry.FilePath;
            // open for writing
            LFBriefcaseSignature bdocSign = new LFBriefcaseSignatureClass();
            bdocSign.LoadBriefcase(path, false);

            // Empty strings become null arrays, and malformed base64 throws FormatException before
            // anything is added.
            byte[] xmlSignatureRawData = string.IsNullOrEmpty(xmlSignature) ?
                null : Convert.FromBase64String(xmlSignature);
            byte[] signatureImageRawData = string.IsNullOrEmpty(signatureImage) ? null :
                Convert.FromBase64String(signatureImage);

            // add the signature
            bdocSign.AddRawSignature(xmlSignatureRawData, signatureImageRawData, imageMimeType, signatureComment);

            // verify to make sure
            bool result = bdocSign.VerifySignatures(BriefcaseVerifySignatureFlags);


            // close the briefcase
            bdocSign.Close();
            return result;
        }

        /// <summary>
        /// The token is looked up as a string key in UploadManager. Any failure, whether a missing
        /// file or an unreadable briefcase, yields false.
        /// </summary>
        [WAWebMethod]
        public bool IsSignedBriefcase(int exportToken)
        {
            bool briefcaseSigned = false;
            LFBriefcaseSignature bdocSig = new LFBriefcaseSignatureClass();
            bool loaded = false;
            try
            {
                UploadManager uploadMgr = UploadManager.Instance;
                String path = uploadMgr.getFilePath(exportToken.ToString());
                bdocSig.LoadBriefcase(path, true);
                loaded = true;
                LFBriefcaseSignatureElement[] sigArray = bdocSig.SignatureElementInfo as LFBriefcaseSignatureElement[];
                briefcaseSigned = sigArray != null && sigArray.Length > 0;
            }
            catch (Exception) { }
            finally
            {
                // Close is called only when LoadBriefcase succeeded.
                if (loaded && bdocSig != null)
                {
                    // close the briefcase
                    bdocSig.Close();
                }
            }
            return briefcaseSigned;
        }

        /// <summary>
        /// Computes the extra pixel height the import dialog needs for the signature at sigIdx.
        /// Invalid signatures add 28, and each comment line beyond the first adds 16.
        /// </summary>
        [WAWebMethod]
        public int GetImportBriefcaseDialogHeightOffset(string importToken, int sigIdx)
        {
            bool isSigned = true;
            int linesOccupied = 1;
            const int LINE_HEIGHT = 16;
            const int EXTRA_HEIGHT = 28;

            try
            {
                LFBriefcaseSignature sig = new LFBriefcaseSignatureClass();
                UploadManager uploadMgr = UploadManager.Instance;
                String path = uploadMgr.getFilePath(importToken);
                sig.LoadBriefcase(path, true);
                sig.VerifySignatures(BriefcaseVerifySignatureFlags);
                LFBriefcaseSignatureElement[] sigArray = (LFBriefcaseSignatureElement[])sig.SignatureElementInfo;
                if (sigArray != null && sigArray.Length > sigIdx)
                {
                    LFBriefcaseSignatureElement sigElem = sigArray[sigIdx];
                    isSigned = (sigElem.VerificationStatus == Signature_Verification_Status.VALID_SIGNATURE);
                    if (string.IsNullOrEmpty(sigElem.Comments))
                    {
                        linesOccupied = 1;
                    }
                    else
                    {
                        // each line accommodates 60 characters
                        linesOccupied = Math.Max(1, Math.Min(4, sigElem.Comments.Length / 60 + 1));
                    }
                }
                sig.Close();
            }
            catch (Exception e)
            {
                Logger.LogMessage(Logger.LogLevel.Debug, e.StackTrace);
                Logger.LogException(e); // safe to ignore
            }
            // Example: an invalid signature with 3 lines gives 28 + 32 = 60, and a valid one with
            // no comment gives 0. On errors or an out-of-range sigIdx, the defaults of valid and 1
            // line also give 0.
            return (isSigned ? 0 : EXTRA_HEIGHT) + (linesOccupied - 1) * LINE_HEIGHT;
        }

        /// <summary>
        /// Stores the certificate thumbprint, comment and image path exactly as given, then
        /// persists them with Update. The method returns true whenever no exception occurs.
        /// </summary>
        [WAWebMethod]
        public bool SetImportAutoSigningSettings(string repository, string certThumbprint, string signingComment, string signingImagePath)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            LFDatabase db = waSession.ConnectionManager.GetRepositoryByName(repository);
            Obnevio.WebAccess.Common.UserSettings.UserSettings uSettings = waSession.ConnectionManager.GetUserSettings(db);
            uSettings["[SETTINGS]SigningCertificateThumbprint"] = certThumbprint;
            uSettings["[SETTINGS]SigningComment"] = signingComment;
            uSettings["[SETTINGS]SigningImage"] = signingImagePath;
            uSettings.Update();
            return true;
        }

        /// <summary>
        /// Returns the stored strings unchanged, except UseDefaultImportSignature, which is
        /// normalized to "1" or "0". That key is read here but is not written by
        /// SetImportAutoSigningSettings.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, string> GetImportAutoSigningSettings(string repository)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            LFDatabase db = waSession.ConnectionManager.GetRepositoryByName(repository);
            Obnevio.WebAccess.Common.UserSettings.UserSettings uSettings = waSession.ConnectionManager.GetUserSettings(db);
            String certThumbPrint = "";
            String signingComment = "";
            String signingImage = "";
            String useDefaultImportSignature = "";

            certThumbPrint = uSettings["[SETTINGS]SigningCertificateThumbprint"];
            signingComment = uSettings["[SETTINGS]SigningComment"];
            signingImage = uSettings["[SETTINGS]SigningImage"];
            useDefaultImportSignature = uSettings["[SETTINGS]UseDefaultImportSignature"];

            Dictionary<string, string> dict = new Dictionary<string, string>();

            dict["SigningCertificateThumbprint"] = certThumbPrint;
            dict["SigningComment"] = signingComment;
            dict["SigningImage"] = signingImage;
            dict["UseDefaultImportSignature"] = StringUtil.IsYesTrueOrOne(useDefaultImportSignature) ? "1" : "0";

            return dict;
        }

        /// <summary>
        /// Reads the EnforceNSASuiteB user setting as a boolean that is true only for a yes-like
        /// value, and returns it in a single-entry dictionary.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, bool> GetEnforceNSASuiteBSettings(string repository)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            LFDatabase db = waSession.ConnectionManager.GetRepositoryByName(repository);
            Obnevio.WebAccess.Common.UserSettings.UserSettings uSettings = waSession.ConnectionManager.GetUserSettings(db);
            bool enforceNSASuiteB = StringUtil.IsYesTrueOrOne(uSettings["[SETTINGS]EnforceNSASuiteB"]);
            Dictionary<string, bool> dict = new Dictionary<string,bool>() { 
                { "EnforceNSASuiteB", enforceNSASuiteB } };

            return dict;
        }

        /// <summary>
        /// Sets AutoSignDocuments to "Yes" and persists it. Nothing in this class sets it back to
        /// "No".
        /// </summary>
        [WAWebMethod]
        public bool EnableImportAutoSigning(string repository)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            LFDatabase db = waSession.ConnectionManager.GetRepositoryByName(repository);
            Obnevio.WebAccess.Common.UserSettings.UserSettings uSettings = waSession.ConnectionManager.GetUserSettings(db);
            uSettings["[SETTINGS]AutoSignDocuments"] = "Yes";
            uSettings.Update();
            return true;
        }

        /// <summary>
        /// Deletes each entry by ID, loaded straight from the database rather than through the
        /// session's open-entry cache, and passes the option to ignore lock blockages. An exception
        /// on one ID stops the remaining deletions.
        /// </summary>
        [WAWebMethod]
        public bool PurgeAutoSignedEntries(string repository, int[] ids)
        {
            WebAccessSession waSession = WebAccessSession.GetSessionObject(context.Session);
            LFDatabase db = waSession.ConnectionManager.GetRepositoryByName(repository);

            foreach (int id in ids)
            {
                LFDocument doc = (LFDocument)db.GetEntryByID(id);
                doc.DeleteEx((int)Document_Delete_Option.DDO_IGNORE_LOCK_BLOCKAGES);
            }
            return true;
        }

        /// <summary>
        /// Gets the signing certificate info.
        /// </summary>
        [WAWebMethod]
        public Dictionary<string, string> GetSignatureInfo(string repository, int docID, int currentSigId)
        {
            // Builds display values for one signature as HTML-ready strings. Empty fields become
            // "&nbsp;" so table cells keep their layout.
            Dictionary<string, string> results = new Dictionary<string, string>();

            WebAccessSession waSession = WebAccessSession.GetSessionObject();

            // get the db and conn objects
            ConnectionManager connMgr = ConnectionManager.GetConnectionManager(context.Session);
            Repository repo = connMgr.GetRepositoryByNameEx(repository);
            LFDatabase db = repo.DB;

            // This lookup uses ShortcutOption.Semantic, where the other methods in this class use
            // ShortcutOption.Default.
            LFDocument doc = (LFDocument)waSession.OpenEntries.GetEntry(repository, docID, OpenOption.ReadOnly, ShortcutOption.Semantic);
            LFDocumentSignatureCollection sigs = doc.GetSignatures(Document_Signature_Property.DSP_ALL_FIELDS);

            LFDocumentSignature sig = null;
            // The scan does not stop at the first match, so if IDs were repeated the last match
            // would win.
            for (int n = 1; n <= sigs.Count; n++)
            {
                LFDocumentSignature docSig = sigs[n];
                if (docSig.SignatureID == currentSigId)
                {
                    sig = sigs[n];
                }
            }

            WACertificateInfo certInfo = GetCertificateInfo(sig, db);

            results["SignedByUser"] = HttpUtility.HtmlEncode(sig.SigningCertificateSubject);
            results["SignedDateTime"] = DateTimeUtil.GetShortDateLongTimeString(sig.Timestamp);
            results["Reason"] = string.IsNullOrEmpty(sig.Comments) ? "&nbsp;" : HttpUtility.HtmlEncode(sig.Comments);
            results["SignedVersion"] = sig.DocumentVersion.ToString();

            Document_Signature_Property counterSignatureProperty = (Document_Signature_Property)
                                           (Document_Signature_Property.DSP_EXCLUDE_SIGNATURE_DATA | Document_Signature_Property.DSP_EXCLUDE_FILE_FORMAT_GROUP);
            // Two hierarchies are rendered as dialog HTML: the signatures that countersign this
            // one, and the signatures this one countersigns.
            Dictionary<string, object> signedByHierarchy = WACertificateInfo.GetSignedBySignatures(sig, db, counterSignatureProperty);
            results["CountersignedBy"] = WACertificateInfo.GetSignInfoDialogHTML(signedByHierarchy, db, sig.DocumentID, "counterSignedBy");

            Dictionary<string, object> thisSigHierarchy = WACertificateInfo.GetCounterSignatures(sig, db, counterSignatureProperty);
            results["Countersigns"] = WACertificateInfo.GetSignInfoDialogHTML(thisSigHierarchy, db, sig.DocumentID, "counterSigns");

            byte[] signingImageRaw = (byte[])sig.Image;

            // The initial 96 and 192 are overwritten by GetEffectiveWidthHeight, which sets the
            // same defaults itself.
            int height = 96, width = 192;
            GetEffectiveWidthHeight(signingImageRaw, out height, out width);

            // Signatures without an image point to SigNoImage.aspx. All others point to
            // SignatureImage.aspx with the repository name, document ID and signature ID.
            string pathSignatureImage = (signingImageRaw == null || signingImageRaw.Length == 0) ?
                                    "../SigNoImage.aspx" : String.Format("../SignatureImage.aspx?repoName={0}&documentId={1}&signatureId={2}",
                                    db.Name, sig.DocumentID, sig.SignatureID);
            results["SigningImage"] = String.Format("<img align=\"left\" src=\"{0}\" style=\"width:{1}px;height:{2}px\">",
                                    pathSignatureImage, width, height);

            results["IssuedToOrganization"] = string.IsNullOrEmpty(certInfo.IssuedToName) ? "&nbsp;" : HttpUtility.HtmlEncode(certInfo.IssuedToName);
            results["SubjectInformation"] = string.IsNullOrEmpty(certInfo.IssuedToSubject) ? "&nbsp;" : HttpUtility.HtmlEncode(certInfo.IssuedToSubject);
            results["IssuedByOrganization"] = string.IsNullOrEmpty(certInfo.IssuedByName) ? "&nbsp;" : HttpUtility.HtmlEncode(certInfo.IssuedByName);
            // Dates, protocol and key size are shown only when the certificate info reports
            // IsLoaded. A key size of 0 is shown as blank.
            results["IssuedOn"] = certInfo.IsLoaded ? DateTimeUtil.GetShortDateLongTimeString(certInfo.IssuedOn) : "&nbsp;";
            results["ExpiresOn"] = certInfo.IsLoaded ? DateTimeUtil.GetShortDateLongTimeString(certInfo.ExpiresOn) : "&nbsp;";
            results["ProtocolName"] = !certInfo.IsLoaded || string.IsNullOrEmpty(certInfo.ProtocolName) ? "&nbsp;" : certInfo.ProtocolName;
            results["KeySize"] = !certInfo.IsLoaded || certInfo.KeySize == 0 ? "&nbsp;" : certInfo.KeySize.ToString();
            results["Fingerprint"] = string.IsNullOrEmpty(certInfo.Thumbprint) ? "&nbsp;" : certInfo.Thumbprint;

            results["SignatureID"] = sig.SignatureID.ToString();
            
            return results;
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Applies the locale to both the UI culture and the culture of the current thread, then
        /// stores the resulting culture name in the session. For example, "en" becomes "en-US"
        /// through CreateSpecificCulture, and GetShareConnectionKey later puts that name into the
        /// sharing key.
        /// </summary>
        [WAWebMethod]
        public bool SetLanguage(string localeString)
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CreateSpecificCulture(localeString);
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            context.Session["SessionLanguage"] = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            return true;
        }

        /// <summary>
        /// Loads the certificate bytes, ties them to the connection's SID and adds them to the
        /// repository's certificate store. A name-conflict COM error, meaning the certificate is
        /// already there, is swallowed. Any other COM error is rethrown, and other exceptions
        /// propagate untouched.
        /// </summary>
        private static void AddCertificateToLFCertStore(Repository repo, byte[] publicCertRawData)
        {
            if (repo.DB == null)
            {
                throw new ArgumentException("AddCertificateToLFCertStore db cannot be null");
            }
            if (publicCertRawData == null)
            {
                throw new ArgumentException("AddCertificateToLFCertStore publicCertRawData cannot be null");
            }
            object[] loadParams = new object[] { "Data", publicCertRawData };
            try
            {
                LFX509Certificate cert = new LFX509CertificateClass();
                cert.Load("LFLoadCertFromBuffer", loadParams);
                cert.AssociatedTrusteeSID = repo.Conn.SID;
                repo.DB.CertificateStore.AddCertificate(cert, false);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                int lfError = ErrorHandler.ConvertToLfError(e.ErrorCode);
                if (lfError != (int)LfErrorEnum.LF_E_NAMECONFLICT)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Fits an image into a 192 by 96 box, keeping its aspect ratio with integer division. For
        /// example, 400x100 becomes 192x48, 100x300 becomes 32x96, and 150x80 stays as it is. If
        /// the image cannot be decoded, the result stays at the 192x96 default.
        /// </summary>
        private static void GetEffectiveWidthHeight(byte[] imageRawData, out int effHeight, out int effWidth)
        {
            effHeight = 96;
            effWidth = 192;
            try
            {
                if (imageRawData != null && imageRawData.Length > 0)
                {
                    var stream = new MemoryStream(imageRawData);
                    var img = System.Drawing.Image.FromStream(stream);
                    if (img.Width > 0 && img.Height > 0)
                    {
                        if (img.Width >= 2 * img.Height && img.Width > 192)
                        {
                            effWidth = 192;
                            effHeight = img.Height * 192 / img.Width;
                        }
                        else if (2 * img.Height >= img.Width && img.Height > 96)
                        {
                            effHeight = 96;
                            effWidth = img.Width * 96 / img.Height;
                        }
                        else
                        {
                            effWidth = img.Width;
                            effHeight = img.Height;
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        #endregion

        /// <summary>
        /// Obtains the certificate info from database.
        /// Pre-conditions: the sig is valid and was obtained from db.
        /// </summary>
        /// <param name="sig">A valid digital signature.</param>
        /// <param name="db">The database into which the signature is stored.</param>
        private WACertificateInfo GetCertificateInfo(LFDocumentSignature sig, LFDatabase db)
        {
            // Builds certificate info for a signature that GetSignatureInfo has already located in
            // the given database.
            return  new WACertificateInfo(sig, db);
        }
    }
}
