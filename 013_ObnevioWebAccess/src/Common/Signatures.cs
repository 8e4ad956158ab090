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
            Read(certificate.Subject, certificate.Thumbprint);
            IsLoaded = !string.IsNullOrEmpty(certificate.Thumbprint);
        }

        public WACertificateInfo(LFDocumentSignature signature, LFDatabase database)
        {
            Read(signature.SigningCertificateSubject, signature.SigningCertificateThumbprint);
            IsLoaded = Find(database, signature.SigningCertificateThumbprint) != null;
        }

        /// <summary>A signature of a briefcase: its certificate chain holds the signer's certificate first.</summary>
        public WACertificateInfo(LFBriefcaseSignatureElement element)
        {
            object first = element.CertificateChain is object[] ? ((object[])element.CertificateChain).FirstOrDefault() : element.CertificateChain;
            byte[] data = first as byte[];
            if (data == null)
            {
                return;
            }
            LFX509Certificate certificate = new LFX509CertificateClass();
            certificate.Load("", data);
            Read(certificate.Subject, certificate.Thumbprint);
            IsLoaded = true;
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
        /// <summary>The issuer, dates, key size and algorithm: the repository library's certificates tell none of them, so they stay empty.</summary>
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
    }
}
