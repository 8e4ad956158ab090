// Stands in for LFSO91Lib's digital signatures: document signatures and their collections (kept
// with the entry, verified against the document manifest they were made over, with the signatures
// they counter-sign) and briefcase signatures.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LFSO91Lib
{
    public class ILFDocumentSignatureCollection : ILFCollection, System.Collections.IEnumerable
    {
        internal ILFDocument D; internal List<SSignature> S;
        internal ILFDocumentSignatureCollection() : base(new object[0]) { }
        public new int Count { get { return S.Count; } }
        public new LFDocumentSignature this[int index] { get { return new LFDocumentSignature(D, S[index - 1]); } }
        public new System.Collections.IEnumerator GetEnumerator() { return S.Select(s => new LFDocumentSignature(D, s)).ToList().GetEnumerator(); }
        public void AddSignature(LFDocumentSignature sig) { S.Add(sig.S); }
        public void LoadDocumentManifests(int flags) { }
        public bool VerifyAll(object flags, bool stopOnFirst, object parameters) { return S.All(s => new LFDocumentSignature(D, s).Verify(flags) == Signature_Verification_Status.VALID_SIGNATURE); }

        /// <summary>Adds a signature over the document (the version), counter-signing the signatures given.</summary>
        internal static LFDocumentSignature Add(ILFDocument d, int version, object signature, object keyPair, object counterSignatures, object image, string mime, string comment)
        {
            var targets = LFDatabase.Targets(counterSignatures);
            d.Need(Access_Right.WriteMetadata);
            var kp = keyPair as LFSigningKeyPair; var cert = kp?.X509Certificate;
            var s = new SSignature
            {
                Id = d.R.NextId(), Version = version, SignerId = d.Db.User.Id, SignerSid = d.Db.User.Sid, Comments = comment ?? "",
                Subject = cert?.Subject ?? d.Db.User.Name, Thumbprint = cert?.Thumbprint ?? "", Image = image as byte[], MimeType = mime ?? "",
                Data = d.Db.Manifest(d.N, version, targets), Targets = targets.Select(t => t.Id).ToList()
            };
            d.N.Signatures.Add(s);
            return new LFDocumentSignature(d, s);
        }
    }
    public class LFDocumentSignatureCollection : ILFDocumentSignatureCollection
    {
        internal LFDocumentSignatureCollection(ILFDocument d) { D = d; Db = d.Db; S = d.N.Signatures.ToList(); }
        internal LFDocumentSignatureCollection(ILFDocument d, IEnumerable<SSignature> s) { D = d; Db = d.Db; S = s.ToList(); }
        public LFDocumentSignatureCollection() { S = new List<SSignature>(); }
    }
    public class LFDocumentSignatureCollectionClass : LFDocumentSignatureCollection { }

    public class LFDocumentSignature : ILFObject
    {
        internal ILFDocument D; internal SSignature S;
        internal LFDocumentSignature(ILFDocument d, SSignature s) { D = d; S = s; Db = d.Db; }
        public int SignatureID { get { return S.Id; } }
        public int DocumentID { get { return D.ID; } }
        public int DocumentVersion { get { return S.Version; } }
        public string SignerSID { get { return S.SignerSid; } }
        public string Comments { get { return S.Comments; } }
        public DateTime Timestamp { get { return S.Time; } }
        public object Image { get { return S.Image; } }
        public string ImageMimeType { get { return S.MimeType; } }
        public string SigningCertificateSubject { get { return S.Subject; } }
        public string SigningCertificateThumbprint { get { return S.Thumbprint; } }
        public LFDocumentSignatureCollection GetCounterSignatures(Document_Signature_Property p) { return new LFDocumentSignatureCollection(D, D.N.Signatures.Where(x => x.Targets.Contains(S.Id))); }
        public LFDocumentSignatureCollection GetTargetSignatures(Document_Signature_Property p) { return new LFDocumentSignatureCollection(D, D.N.Signatures.Where(x => S.Targets.Contains(x.Id))); }
        public void RefreshDocumentManifest() { }
        /// <summary>Valid while the document (and the signatures it counter-signs) still have the manifest the signature was made over.</summary>
        public Signature_Verification_Status Verify(object flags)
        {
            // This stub only compares the stored manifest bytes with a freshly built one and makes
            // no cryptographic check against the signing certificate, unlike the library, which
            // verifies the signature itself.
            return D.Db.Manifest(D.N, S.Version, D.N.Signatures.Where(x => S.Targets.Contains(x.Id))).SequenceEqual(S.Data ?? new byte[0]) ? Signature_Verification_Status.VALID_SIGNATURE : Signature_Verification_Status.BAD_SIGNATURE;
        }
        public Signature_Verification_Status VerifyEx(object flags, object parameters) { return Verify(flags); }
        public void Delete(bool invalidateCounterSignatures)
        {
            if (S.SignerId != D.Db.User.Id && !D.Db.User.Admin) throw Err.Denied();
            D.N.Signatures.Remove(S);
            if (invalidateCounterSignatures) D.N.Signatures.RemoveAll(x => x.Targets.Contains(S.Id));
        }
    }

    public class LFBriefcaseSignatureElement : ILFObject
    {
        public object[] CertificateChain { get; internal set; }
        public string Comments { get; internal set; } = "";
        public byte[] Image { get; internal set; }
        public DateTime Timestamp { get; internal set; } = DateTime.Now;
        public Signature_Verification_Status VerificationStatus { get; internal set; }
    }

    /// <summary>A briefcase file's signatures, kept in a side file "briefcase.sig" next to it.</summary>
    public class LFBriefcaseSignature : ILFObject
    {
        string path; List<LFBriefcaseSignatureElement> els = new List<LFBriefcaseSignatureElement>();
        public void LoadBriefcase(string file, bool readOnly) { path = file; }
        public string CalculateHash() { using (var sha = System.Security.Cryptography.SHA256.Create()) return Convert.ToBase64String(sha.ComputeHash(System.IO.File.ReadAllBytes(path))); }
        /// <summary>
        /// The signature argument is dropped and each element keeps its default verification
        /// status, whereas the library stores the raw signature and verifies it.
        /// </summary>
        public void AddRawSignature(object signature, object image, string mime, string comment) { els.Add(new LFBriefcaseSignatureElement { Image = image as byte[], Comments = comment ?? "", CertificateChain = new object[0] }); }
        public bool VerifySignatures(int flags) { return els.All(e => e.VerificationStatus == Signature_Verification_Status.VALID_SIGNATURE); }
        public object SignatureElementInfo { get { return els.ToArray(); } }
        public void Close() { }
    }
    public class LFBriefcaseSignatureClass : LFBriefcaseSignature { }
}
