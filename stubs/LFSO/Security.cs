// Stands in for LFSO91Lib's security objects: trustees (users, groups), effective rights, access
// control lists and entries, audit events, classification levels, certificates and signing keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LFSO91Lib
{
    public class ILFEffectiveRights : ILFObject
    {
        internal int Allow, Deny;
        public bool HasRight(Access_Right right) { return (Allow & (int)right) == (int)right && right != 0; }
        public bool get_HasRight(Access_Right right) { return HasRight(right); }
        /// <summary>Feature-right spellings asked of entry rights: document creation and adding versions.</summary>
        public bool HasRight(Feature_Right right) { return HasRight(right == Feature_Right.FEATURE_CREATE_DOCUMENT ? Access_Right.CreateDocument : right == Feature_Right.FEATURE_VER_GROUP_ADD_VERSION ? Access_Right.WriteContent : Access_Right.Read); }
        public bool get_HasDeny(Access_Right right) { return (Deny & (int)right) != 0; }
        public string RightsString
        {
            get { return string.Join(", ", Enum.GetValues(typeof(Access_Right)).Cast<Access_Right>().Distinct().Where(r => (int)r != 0 && HasRight(r)).Select(r => r.ToString()).Distinct()); }
        }
    }
    public class LFEffectiveRights : ILFEffectiveRights { internal LFEffectiveRights(int allow, int deny = 0) { Allow = allow; Deny = deny; } }

    internal static class LFTrusteeFactory
    {
        public static ILFTrustee Wrap(LFDatabase db, STrustee t) { return t.IsGroup ? (ILFTrustee)new LFGroup { Db = db, T = t } : new LFUser { Db = db, T = t }; }
    }

    public class ILFTrustee : ILFObject
    {
        internal STrustee T;
        public string Name { get { return T.Name; } }
        public bool IsUser { get { return !T.IsGroup; } }
        public int ID { get { return T.Id; } }
    }
    public class ILFSecurableTrustee : ILFTrustee
    {
        public string SID { get { return T.Sid; } }
        public Trustee_Type TrusteeType { get { return T.IsGroup ? Trustee_Type.Trustee_Group : Trustee_Type.TRUSTEE_USER; } }
        public bool ReadOnlyAccess { get { return T.ReadOnly; } }
        public LFGroupNameCollection GetGroupNames() { return new LFGroupNameCollection(T.Groups.Select(g => Db.R.Trustees[g].Name)); }
    }
    public class LFSecurableTrustee : ILFSecurableTrustee { }
    public class ILFDomainAccount : ILFSecurableTrustee { }
    public class LFGroup : ILFSecurableTrustee { }

    public class ILFUser : ILFSecurableTrustee
    {
        string oldPw, newPw;
        public int TemporaryPassword { get { return T.TemporaryPassword; } }
        /// <summary>Checks the old password at once (LOGIN_FAILED, 9010); Update stores the new one.</summary>
        public void SetAccountPassword(string oldPassword, string newPassword)
        {
            bool self = Db.Conn != null && Db.Conn.U == T;
            if (self && oldPassword != T.Password) throw Err.Make(LFError.LOGIN_FAILED, "The old password is incorrect.");
            if (!self && !Db.User.Admin) throw Err.Denied();
            oldPw = oldPassword; newPw = newPassword ?? "";
        }
        public void set_AccountPassword(string oldPassword, string newPassword) { SetAccountPassword(oldPassword, newPassword); }
        public void Update() { if (newPw != null) { T.Password = newPw; T.Expired = false; T.TemporaryPassword = -1; newPw = null; } }
    }
    public class LFUser : ILFUser { }

    public class LFLDAPServerProfile : ILFObject { public string DistinguishedNameBase { get; internal set; } = ""; }
    public class LFLDAPListEntry : ILFObject { }

    /// <summary>
    /// The entry's own access control entries, then, while it inherits, those its folders pass down to
    /// their children (copies, whose Object is the folder they come from); only its own are written back.
    /// </summary>
    public class ILFAccessRights : ILFObject, System.Collections.IEnumerable
    {
        internal ILFEntry E; List<SAce> acl; bool inherits;
        internal ILFAccessRights(ILFEntry e) { E = e; Db = e.Db; acl = e.N.Acl.Select(a => new SAce { Sid = a.Sid, Scope = a.Scope, Allow = a.Allow, Deny = a.Deny }).ToList(); inherits = e.N.InheritsRights; }
        public bool InheritsRights { get { return inherits; } set { inherits = value; } }
        List<LFAccessControlEntry> All()
        {
            var all = acl.Select(a => new LFAccessControlEntry(this, a)).ToList();
            for (var c = E.N.Id == 1 || !inherits ? null : Db.R.Node(E.N.ParentId); c != null; c = c.Id == 1 || !c.InheritsRights ? null : Db.R.Node(c.ParentId))
            {
                var from = LFEntry.Wrap((LFDatabase)Db, c);
                all.AddRange(c.Acl.Where(a => (a.Scope & EntryAce_Scope.Children) != 0)
                    .Select(a => new LFAccessControlEntry(this, new SAce { Sid = a.Sid, Scope = a.Scope, Allow = a.Allow, Deny = a.Deny }) { From = from }));
            }
            return all;
        }
        public int Count { get { return All().Count; } }
        public LFAccessControlEntry this[int index] { get { return All()[index - 1]; } }
        public System.Collections.IEnumerator GetEnumerator() { return All().GetEnumerator(); }
        string Sid(string trustee)
        {
            if (string.Equals(trustee, "Everyone", StringComparison.OrdinalIgnoreCase) || trustee == SRepo.EveryoneSid) return SRepo.EveryoneSid;
            var t = Db.R.Trustee(trustee); if (t == null) throw Err.Make(LFError.ENTRY_NOT_FOUND, "The trustee '" + trustee + "' was not found."); return t.Sid;
        }
        public LFAccessControlEntry AddAccessControlEntryByName(string trustee, EntryAce_Scope scope)
        {
            var sid = Sid(trustee);
            if (acl.Any(x => x.Sid == sid && x.Scope == scope)) throw Err.Make(LFError.NAME_CONFLICT, "'" + trustee + "' already has an access control entry of that scope.");
            var a = new SAce { Sid = sid, Scope = scope }; acl.Add(a); return new LFAccessControlEntry(this, a);
        }
        public LFAccessControlEntry RetrieveAccessControlEntryByName(string trustee, EntryAce_Scope scope, ILFObject obj)
        {
            var sid = Sid(trustee); var a = acl.FirstOrDefault(x => x.Sid == sid && x.Scope == scope);
            if (a == null) throw Err.Make(LFError.ENTRY_NOT_FOUND, "No access control entry for '" + trustee + "'.");
            return new LFAccessControlEntry(this, a);
        }
        public void RemoveAccessControlEntry(LFAccessControlEntry ace) { acl.Remove(ace.A); }
        public void Update() { E.Need(Access_Right.WriteSecurity); E.N.Acl = acl.ToList(); E.N.InheritsRights = inherits; E.Touch(); }
    }
    public class LFAccessRights : ILFAccessRights { internal LFAccessRights(ILFEntry e) : base(e) { } }

    public class LFAccessControlEntry : ILFObject
    {
        internal ILFAccessRights Owner; internal SAce A; internal ILFEntry From;
        internal LFAccessControlEntry(ILFAccessRights owner, SAce a) { Owner = owner; A = a; Db = owner.Db; }
        STrustee T { get { return Db.R.Trustees.Values.FirstOrDefault(t => t.Sid == A.Sid); } }
        /// <summary>The entry the access control entry belongs to: this one, or the folder it is inherited from.</summary>
        public object Object { get { return From ?? Owner.E; } }
        public EntryAce_Scope Scope { get { return A.Scope; } set { A.Scope = value; } }
        public object Trustee { get { var t = T; return t == null ? new LFSecurableTrustee { Db = Db, T = new STrustee { Name = "Everyone", Sid = SRepo.EveryoneSid, IsGroup = true } } : LFTrusteeFactory.Wrap(Db, t); } }
        public string TrusteeName { get { var t = T; return t == null ? "Everyone" : t.Name; } }
        public Trustee_Type TrusteeType { get { var t = T; return t == null || t.IsGroup ? Trustee_Type.Trustee_Group : Trustee_Type.TRUSTEE_USER; } }
        public bool get_Allow(Access_Right r) { return (A.Allow & (int)r) != 0; }
        public bool get_Deny(Access_Right r) { return (A.Deny & (int)r) != 0; }
        public void set_Allow(Access_Right r, bool on) { A.Allow = on ? A.Allow | (int)r : A.Allow & ~(int)r; }
        public void set_Deny(Access_Right r, bool on) { A.Deny = on ? A.Deny | (int)r : A.Deny & ~(int)r; }
    }

    public class ILFAuditEvent : ILFObject
    {
        internal string Reason;
        public Audit_Event EventType { get; set; }
        public string Format { get; set; } = "";
        public string PageRange { get; set; } = "";
        public int Version { get; set; }
        public void SetAuditReason(object reason) { var r = reason as ILFAuditReason; Reason = r != null ? r.ReasonText : Convert.ToString(reason); }
        /// <summary>Records the event in the repository's audit trail.</summary>
        public void ReportAuditEvent(object entry, string comment)
        {
            var e = (ILFEntry)entry; e.Db.R.Audited(EventType, e.Db.User.Id, e.N.Id, (Reason + " " + comment).Trim());
        }
    }
    public class LFAuditEvent : ILFAuditEvent { }
    public class LFAuditEventClass : LFAuditEvent { }

    public class LFClassificationLevel : ILFObject { public int LevelNumber { get; internal set; } public string Name { get; internal set; } }

    public class ILFX509Certificate : ILFObject
    {
        internal System.Security.Cryptography.X509Certificates.X509Certificate2 C;
        public string Subject { get { return C?.Subject ?? ""; } }
        public string Thumbprint { get { return C?.Thumbprint ?? ""; } }
        public string Issuer { get { return C?.Issuer ?? ""; } }
        public DateTime ValidFrom { get { return C?.NotBefore ?? DateTime.MinValue; } }
        public DateTime ValidTo { get { return C?.NotAfter ?? DateTime.MinValue; } }
        public int KeyLength { get { return C == null ? 0 : C.PublicKey.Key.KeySize; } }
        public string SignatureAlgorithm { get { return C?.SignatureAlgorithm.FriendlyName ?? ""; } }
        public string AssociatedTrusteeSID { get; set; } = "";
        /// <summary>Loads a certificate from raw bytes (DER or base64) given as data, or as the name/value pairs "Data" (the bytes) or "Path" (a file holding them).</summary>
        public void Load(string how, object data)
        {
            var pairs = data as object[];
            for (int i = 0; pairs != null && i + 1 < pairs.Length; i += 2)
                if ("Data".Equals(pairs[i])) data = pairs[i + 1]; else if ("Path".Equals(pairs[i])) data = System.IO.File.ReadAllBytes((string)pairs[i + 1]);
            var bytes = data as byte[] ?? Convert.FromBase64String(Convert.ToString(data));
            C = new System.Security.Cryptography.X509Certificates.X509Certificate2(bytes);
        }
        public void Update() { }
    }
    public class LFX509Certificate : ILFX509Certificate { }
    public class LFX509CertificateClass : LFX509Certificate { }

    public class ILFCertificateStore : ILFObject
    {
        internal static readonly List<LFX509Certificate> Certs = new List<LFX509Certificate>();
        public ILFCollection GetAllCertificatesInStore() { lock (Certs) return new LFCollection(Certs.ToList()); }
        /// <summary>Adds the certificate; one the store already holds raises NAME_CONFLICT unless it is to be replaced.</summary>
        public void AddCertificate(LFX509Certificate c, bool replace)
        {
            lock (Certs)
            {
                int i = Certs.FindIndex(x => string.Equals(x.Thumbprint, c.Thumbprint, StringComparison.OrdinalIgnoreCase));
                if (i >= 0 && !replace) throw Err.Make(LFError.NAME_CONFLICT, "The certificate is already in the store.");
                if (i >= 0) Certs[i] = c; else Certs.Add(c);
            }
        }
    }

    public class LFSigningKeyPair : ILFObject { public LFX509Certificate X509Certificate { get; internal set; } internal object Key; }
    public class LFSigningKeyPairFactory : ILFObject
    {
        /// <summary>The key pair of a certificate object, or of the certificate loaded the way named ("LFLoadKeyFromFile") from the name/value pairs given.</summary>
        public LFSigningKeyPair GetSigningKeyPair(object certificate, object privateKey)
        {
            // The private key is kept as given and never loaded or matched to the certificate
            // here, unlike the library, which loads the key and fails when it cannot be read.
            var c = new LFX509CertificateClass(); if (certificate is LFX509Certificate) c = (LFX509CertificateClass)certificate; else if (certificate is string && privateKey is object[]) c.Load((string)certificate, privateKey); else if (certificate != null) c.Load("", certificate);
            return new LFSigningKeyPair { X509Certificate = c, Key = privateKey };
        }
    }
    public class LFSigningKeyPairFactoryClass : LFSigningKeyPairFactory { }
}
