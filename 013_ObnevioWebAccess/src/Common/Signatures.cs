using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common
{
    /// <summary>Links digital signatures to their counter-signatures.</summary>
    public static class SignatureUtil
    {
        /// <summary>
        /// Fills, for the document's signatures: each signature's signer; for each signature, the
        /// counter-signatures that preserve it; and for each counter-signature, the signatures it
        /// preserves.
        /// </summary>
        public static void GetDocCounterSigLists(WebAccessSession session, LFDocument document, LFDocumentSignatureCollection signatures,
            Dictionary<int, string> signerNames, Dictionary<int, List<int>> preservers, Dictionary<int, List<int>> preserved)
        {
            foreach (LFDocumentSignature signature in signatures)
            {
                signerNames[signature.SignatureID] = WACertificateInfo.SignerName(signature, document.Database);
                foreach (LFDocumentSignature counter in signature.GetCounterSignatures(0))
                {
                    Add(preservers, signature.SignatureID, counter.SignatureID);
                    Add(preserved, counter.SignatureID, signature.SignatureID);
                    signerNames[counter.SignatureID] = WACertificateInfo.SignerName(counter, document.Database);
                }
            }
        }

        static void Add(Dictionary<int, List<int>> lists, int key, int value)
        {
            List<int> list;
            if (!lists.TryGetValue(key, out list))
            {
                lists[key] = list = new List<int>();
            }
            if (!list.Contains(value))
            {
                list.Add(value);
            }
        }
    }

    /// <summary>The rows of the digital signatures dialog.</summary>
    public static class ViewSignaturesGrid
    {
        static readonly Stopwatch s_statusTimer = new Stopwatch(), s_certificateTimer = new Stopwatch();

        public static void ClearTimers()
        {
            s_statusTimer.Reset();
            s_certificateTimer.Reset();
        }

        public static void LogTimers()
        {
            Logger.LogMessage(Logger.LogLevel.ExtremeDetail, "ViewSignaturesGrid: verification {0}ms, certificates {1}ms", s_statusTimer.ElapsedMilliseconds, s_certificateTimer.ElapsedMilliseconds);
        }

        /// <summary>
        /// One signature as a table row: its state, signer, time, version (unless one version is
        /// shown), reason and counter-signature links, with a box to remove it when the user signed
        /// it or owns the document (which then sets <paramref name="canRemove"/>).
        /// </summary>
        public static string RenderGridRow(LFDocumentSignature signature, LFDatabase database, string userSid, LFDocument document, bool canSign, bool oneVersion,
            string ownerSid, bool userHasOwnerRights, Dictionary<int, List<int>> preservers, Dictionary<int, List<int>> preserved, Dictionary<int, string> signerNames,
            ref bool canRemove)
        {
            s_statusTimer.Start();
            SignatureStatus status = WACertificateInfo.GetSignatureStatus(signature, database, false, document.VersionControlInfo.IsVersionControlled);
            s_statusTimer.Stop();
            s_certificateTimer.Start();
            string signer;
            if (!signerNames.TryGetValue(signature.SignatureID, out signer))
            {
                signer = WACertificateInfo.SignerName(signature, database);
            }
            s_certificateTimer.Stop();
            bool removable = string.Equals(signature.SignerSID, userSid, StringComparison.OrdinalIgnoreCase) || string.Equals(ownerSid, userSid, StringComparison.OrdinalIgnoreCase) || userHasOwnerRights;
            canRemove |= removable;

            StringBuilder row = new StringBuilder();
            row.AppendFormat(CultureInfo.InvariantCulture, "<tr class=\"DigSigRow {0}\" sigId=\"{1}\">", status.IsSignatureValid ? "ValidSignature" : "InvalidSignature", signature.SignatureID);
            row.AppendFormat("<td>{0}</td>", removable ? string.Format(CultureInfo.InvariantCulture, "<input type=\"checkbox\" class=\"RemoveSignature\" value=\"{0}\"/>", signature.SignatureID) : "");
            row.AppendFormat("<td class=\"SigStatus\" title=\"{0}\">{1}</td>", HttpUtility.HtmlAttributeEncode(status.ValidationMessage ?? ""), HttpUtility.HtmlEncode(StringTable.GetString(status.IsSignatureValid ? "VALID" : "INVALID")));
            row.AppendFormat("<td class=\"SigSigner\">{0}</td>", HttpUtility.HtmlEncode(signer));
            row.AppendFormat("<td class=\"SigTime\">{0}</td>", HttpUtility.HtmlEncode(DateTimeUtil.GetShortDateTimeString(signature.Timestamp)));
            if (!oneVersion)
            {
                row.AppendFormat(CultureInfo.InvariantCulture, "<td class=\"SigVersion\">{0}</td>", signature.DocumentVersion);
            }
            row.AppendFormat("<td class=\"SigReason\">{0}</td>", HttpUtility.HtmlEncode(signature.Comments));
            row.AppendFormat("<td class=\"SigLinks\">{0}{1}</td>", Links(preservers, signature.SignatureID, signerNames, "COUNTERSIGNATURES"), Links(preserved, signature.SignatureID, signerNames, "SIGNATURES_COUNTERSIGNED_BY_PROMPT"));
            row.Append("</tr>");
            return row.ToString();
        }

        static string Links(Dictionary<int, List<int>> lists, int id, Dictionary<int, string> names, string title)
        {
            List<int> ids;
            if (!lists.TryGetValue(id, out ids) || ids.Count == 0)
            {
                return string.Empty;
            }
            string name;
            return string.Format("<div class=\"SigLinkList\">{0} {1}</div>", HttpUtility.HtmlEncode(StringTable.GetString(title)),
                string.Join(", ", ids.Select(i => string.Format(CultureInfo.InvariantCulture, "<a href=\"#\" sigId=\"{0}\">{1}</a>", i, HttpUtility.HtmlEncode(names.TryGetValue(i, out name) ? name : i.ToString(CultureInfo.InvariantCulture))))));
        }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>The properties of signatures a listing asks for.</summary>
    [Flags]
    public enum DocumentSignature
    {
        Timestamp = Document_Signature_Property.DSP_Timestamp,
        UserName = Document_Signature_Property.DSP_UserName,
        Signers_Certificate = Document_Signature_Property.DSP_SigningCertificateSubject,
        Status_Message = Document_Signature_Property.DSP_ValidationStatusCode,
        /// <summary>The signer's comment is read with the signature itself.</summary>
        Reason = Document_Signature_Property.DSP_SigID
    }

    /// <summary>Whether a signature still holds for the document, and why not.</summary>
    public class SignatureStatus
    {
        public const int Status_Valid = (int)Signature_Verification_Status.VALID_SIGNATURE;

        /// <summary>The <see cref="Signature_Verification_Status"/> number.</summary>
        public int Status { get; set; }
        public bool IsSignatureValid { get; set; }
        /// <summary>Whether the signing certificate was found and trusted.</summary>
        public bool IsCertificateVerified { get; set; }
        /// <summary>Why the signature does not hold (empty when it does).</summary>
        public string ValidationMessage { get; set; }
    }

    /// <summary>
    /// The certificate a signature was made with, as the repository's certificate store holds it
    /// (found by thumbprint); <see cref="IsLoaded"/> is false when the store has none.
    /// </summary>
    public class WACertificateInfo
    {
        /// <summary>Verification results by the names the reports use.</summary>
        public static class VerificationResultEnum
        {
            public const int Success = SignatureStatus.Status_Valid;
        }

        public WACertificateInfo(LFX509Certificate certificate)
        {
            Read(certificate);
            IsLoaded = !string.IsNullOrEmpty(certificate.Thumbprint);
        }

        public WACertificateInfo(LFDocumentSignature signature, LFDatabase database)
        {
            LFX509Certificate certificate = Find(database, signature.SigningCertificateThumbprint);
            if (certificate != null)
            {
                Read(certificate);
            }
            else
            {
                Read(signature.SigningCertificateSubject, signature.SigningCertificateThumbprint);
            }
            IsLoaded = certificate != null;
        }

        /// <summary>A signature of a briefcase: its certificate chain holds the signer's certificate first.</summary>
        public WACertificateInfo(LFBriefcaseSignatureElement element)
        {
            LFX509Certificate certificate = element.CertificateChain == null ? null : element.CertificateChain.FirstOrDefault() as LFX509Certificate;
            if (certificate == null)
            {
                return;
            }
            Read(certificate);
            IsLoaded = true;
        }

        void Read(LFX509Certificate certificate)
        {
            Read(certificate.Subject, certificate.Thumbprint);
            IssuedByName = Part(certificate.Issuer, "CN") ?? certificate.Issuer;
            IssuedOn = certificate.ValidFrom;
            ExpiresOn = certificate.ValidTo;
            KeySize = certificate.KeyLength;
            ProtocolName = certificate.SignatureAlgorithm;
        }

        void Read(string subject, string thumbprint)
        {
            IssuedToSubject = subject ?? string.Empty;
            IssuedToName = Part(IssuedToSubject, "CN") ?? IssuedToSubject;
            Thumbprint = thumbprint ?? string.Empty;
            IssuedByName = string.Empty;
            ProtocolName = string.Empty;
        }

        static string Part(string distinguishedName, string key)
        {
            return distinguishedName.Split(',').Select(p => p.Trim()).Where(p => p.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                .Select(p => p.Substring(key.Length + 1).Trim('"')).FirstOrDefault();
        }

        static LFX509Certificate Find(LFDatabase database, string thumbprint)
        {
            return string.IsNullOrEmpty(thumbprint) ? null : database.CertificateStore.GetAllCertificatesInStore().Cast<LFX509Certificate>()
                .FirstOrDefault(c => string.Equals(c.Thumbprint, thumbprint, StringComparison.OrdinalIgnoreCase));
        }

        public bool IsLoaded { get; private set; }
        public string IssuedToName { get; private set; }
        public string IssuedToSubject { get; private set; }
        /// <summary>The issuer, dates, key size and algorithm: known only for a certificate the store holds.</summary>
        public string IssuedByName { get; private set; }
        public DateTime IssuedOn { get; private set; }
        public DateTime ExpiresOn { get; private set; }
        public int KeySize { get; private set; }
        public string ProtocolName { get; private set; }
        public string Thumbprint { get; private set; }

        /// <summary>The signer's name from the certificate, else the unknown-signer text.</summary>
        internal static string SignerName(LFDocumentSignature signature, LFDatabase database)
        {
            string name = new WACertificateInfo(signature, database).IssuedToName;
            return string.IsNullOrEmpty(name) ? StringTable.GetString("UNKNOWN_SIGNER") : name;
        }

        public static SignatureStatus GetSignatureStatus(LFDocumentSignature signature, LFDatabase database, bool verifyCertificateChain)
        {
            return GetSignatureStatus(signature, database, verifyCertificateChain, false);
        }

        /// <summary>Verifies the signature against the document (the version it signed, when the document is versioned).</summary>
        public static SignatureStatus GetSignatureStatus(LFDocumentSignature signature, LFDatabase database, bool verifyCertificateChain, bool isVersionControlled)
        {
            Signature_Verification_Status result = signature.Verify(verifyCertificateChain ? 0 : (int)Signature_Verification_Flag.LFM_DSIG_IGNORE_CERT_CHAIN_VERIFICATION);
            bool certificate = Find(database, signature.SigningCertificateThumbprint) != null;
            return new SignatureStatus
            {
                Status = (int)result,
                IsSignatureValid = result == Signature_Verification_Status.VALID_SIGNATURE,
                IsCertificateVerified = certificate,
                ValidationMessage = result == Signature_Verification_Status.VALID_SIGNATURE ? string.Empty
                    : StringTable.GetString(result == Signature_Verification_Status.BAD_SIGNATURE ? "SIGNATURE_VERIFICATION_INVALID_SIGNATURE_MSG"
                        : result == Signature_Verification_Status.VALID_SIGNATURE_CHAIN_UNKNOWN ? "SIGNATURE_VERIFICATION_UNTRUSTED_SIGNATURE" : "SIGNATURE_VERIFICATION_UNKNOWN")
            };
        }

        /// <summary>The signers of the signatures that counter-sign this one, joined by "; ".</summary>
        public static string GetCounterSignaturesString(LFDocumentSignature signature, LFDatabase database)
        {
            return string.Join("; ", Lfso.Items(signature.GetCounterSignatures(0)).Select(s => SignerName(s, database)));
        }

        /// <summary>The signers of the signatures this one counter-signs, joined by "; ".</summary>
        public static string GetSignedBySignaturesString(LFDocumentSignature signature, LFDatabase database)
        {
            return string.Join("; ", Lfso.Items(signature.GetTargetSignatures(0)).Select(s => SignerName(s, database)));
        }

        /// <summary>
        /// The signatures that counter-sign this one, by signature ID, each as "Signature" and the
        /// "Signatures" that counter-sign it in turn.
        /// </summary>
        public static Dictionary<string, object> GetCounterSignatures(LFDocumentSignature signature, LFDatabase database, Document_Signature_Property properties)
        {
            return Hierarchy(signature, s => s.GetCounterSignatures(properties), new HashSet<int> { signature.SignatureID });
        }

        /// <summary>The signatures this one counter-signs, by signature ID, as <see cref="GetCounterSignatures"/> gives them.</summary>
        public static Dictionary<string, object> GetSignedBySignatures(LFDocumentSignature signature, LFDatabase database, Document_Signature_Property properties)
        {
            return Hierarchy(signature, s => s.GetTargetSignatures(properties), new HashSet<int> { signature.SignatureID });
        }

        static Dictionary<string, object> Hierarchy(LFDocumentSignature signature, Func<LFDocumentSignature, LFDocumentSignatureCollection> next, HashSet<int> seen)
        {
            Dictionary<string, object> level = new Dictionary<string, object>();
            foreach (LFDocumentSignature s in Lfso.Items(next(signature)).Where(s => seen.Add(s.SignatureID)))
            {
                level[s.SignatureID.ToString(CultureInfo.InvariantCulture)] = new Dictionary<string, object> { { "Signature", s }, { "Signatures", Hierarchy(s, next, seen) } };
            }
            return level;
        }

        /// <summary>
        /// A signature hierarchy as nested lists (the list's id is <paramref name="id"/>): each signer
        /// and time, linked to the signature; empty when there is none.
        /// </summary>
        public static string GetSignInfoDialogHTML(Dictionary<string, object> hierarchy, LFDatabase database, int documentId, string id)
        {
            if (hierarchy.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder html = new StringBuilder();
            html.AppendFormat("<ul id=\"{0}\" class=\"SigHierarchy\">", HttpUtility.HtmlAttributeEncode(id));
            AppendLevel(html, hierarchy, database, documentId);
            return html.Append("</ul>").ToString();
        }

        static void AppendLevel(StringBuilder html, Dictionary<string, object> level, LFDatabase database, int documentId)
        {
            foreach (KeyValuePair<string, object> node in level)
            {
                Dictionary<string, object> item = (Dictionary<string, object>)node.Value;
                LFDocumentSignature signature = (LFDocumentSignature)item["Signature"];
                Dictionary<string, object> children = (Dictionary<string, object>)item["Signatures"];
                html.AppendFormat(CultureInfo.InvariantCulture, "<li><a href=\"#\" docId=\"{0}\" sigId=\"{1}\">{2}</a> {3}", documentId, node.Key,
                    HttpUtility.HtmlEncode(SignerName(signature, database)), HttpUtility.HtmlEncode(DateTimeUtil.GetShortDateTimeString(signature.Timestamp)));
                if (children.Count > 0)
                {
                    html.Append("<ul>");
                    AppendLevel(html, children, database, documentId);
                    html.Append("</ul>");
                }
                html.Append("</li>");
            }
        }
    }

    /// <summary>Names of signature algorithms.</summary>
    public static class OidHelper
    {
        /// <summary>The name of the signing algorithm an OID stands for (e.g. "sha256RSA"); an OID with no known name is given back as it is.</summary>
        public static string ToSigningAlgorithmString(string oid)
        {
            string name = string.IsNullOrEmpty(oid) ? null : new System.Security.Cryptography.Oid(oid).FriendlyName;
            return string.IsNullOrEmpty(name) ? oid : name;
        }
    }
}
