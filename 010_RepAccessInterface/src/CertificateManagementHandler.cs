/*
 * Manages the certificates in the repository's certificate store for the session held by the
 * connection. It lists them as display objects, imports uploaded certificate files with an
 * optional trustee SID, exports a certificate's raw bytes, removes certificates by thumbprint, and
 * checks the GetCertificates privilege. Every operation opens a new LfCertificateStore over that
 * same session rather than keeping one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using System.Security.Principal;
using WebAdminResources.Properties;
using System.Security.Cryptography.X509Certificates;

namespace RepAccessInterface
{
    public class CertificateManagementHandler : ICertificateManagement
    {
        private RepositoryConnection _repConn;
        private string _serverName;
        /// <summary>
        /// Exposes the same connection as _repConn, so members may use either one.
        /// </summary>
        public RepositoryConnection m_repConn { get { return _repConn; } }

        public CertificateManagementHandler(RepositoryConnection repConn)
        {
            _repConn = repConn;
            // Stored as "server:port"; left null when the session has no repository.
            if (repConn.Session.Repository != null)
                _serverName = repConn.Session.Repository.ServerName + ":" + repConn.Session.Repository.Port;
        }

        public WebCertificateManagement[] GetCertificateManagements()
        {
            List<WebCertificateManagement> certList = new List<WebCertificateManagement>();
            // Dates are formatted for the session's locale after being converted to UTC, while
            // Ticks keeps the unconverted value.
            SessionLocale local = m_repConn.Session.GetSessionLocale();
            foreach (LfX509Certificate cert in new LfCertificateStore(_repConn.Session).GetAllCertificates())
            {
                // Make our x509 certificates safe for parsing
                certList.Add(new WebCertificateManagement()
                {
                    ID = cert.Certificate.Thumbprint,
                    KeySize = cert.Certificate.PublicKey.Key.KeySize,
                    Thumbprint = cert.Certificate.Thumbprint.ToLower(),
                    Subject = HttpUtility.HtmlEncode(cert.Certificate.GetNameInfo(X509NameType.SimpleName, false)),
                    IssuedBy = HttpUtility.HtmlEncode(cert.Certificate.GetNameInfo(X509NameType.SimpleName, true)),
                    ValidFrom = new WebDateTime()
                    {
                        Ticks = cert.Certificate.NotBefore.Ticks,
                        LocaleFormatedTicks = local.Format(cert.Certificate.NotBefore.ToUniversalTime(), LocaleFormat.DateTime)
                    },
                    ValidTo = new WebDateTime()
                    {
                        Ticks = cert.Certificate.NotAfter.Ticks,
                        LocaleFormatedTicks = local.Format(cert.Certificate.NotAfter.ToUniversalTime(), LocaleFormat.DateTime)
                    }, 
                    SignatureAlgorithm = cert.Certificate.SignatureAlgorithm.FriendlyName,
                    AssociatedTrustee = GetTrusteeName(cert.AssociatedSid)
                });
            }
            return certList.ToArray();
        }

        private string GetTrusteeName(SecurityIdentifier sid)
        {
            // A certificate with no associated trustee shows an empty name.
            if (sid == null)
                return "";
            AccountReference reference = new AccountReference(sid, m_repConn.Session);
           
            // LDAP trustees are shown by their friendly name and all others by account name.
            if (reference.TrusteeType == TrusteeType.Ldap) // LDAP
                return reference.LdapFriendlyName;
            return reference.AccountName;
        }

        // get the subject name of the certificate based upon thumbprint
        public string GetSubject(string thumbprint)
        {
            // Passing false to GetNameInfo selects the subject's simple name; true would select
            // the issuer.
            return new LfCertificateStore(_repConn.Session).GetCertificate(thumbprint).Certificate.GetNameInfo(X509NameType.SimpleName, false);
        }

        public bool GetCertificatesPri()
        {
            return _repConn.Session.HasAnyPrivileges(Privileges.GetCertificates);
        }

        public void CreateCertificate(byte[] bytes, string pwd, string associatedTrustee)
        {
            X509Certificate2 cert;
            X509Certificate2Collection certCollection = new X509Certificate2Collection();
            try
            {
                // associatedTrustee is a SID in string form; null or empty means no trustee is
                // associated.
                SecurityIdentifier trusteeSid = String.IsNullOrEmpty(associatedTrustee) ? null : new SecurityIdentifier(associatedTrustee);
                if (String.IsNullOrEmpty(pwd))
                {
                    // Without a password the bytes are loaded as a single certificate.
                    cert = new X509Certificate2(bytes);
                    new LfCertificateStore(_repConn.Session).AddCertificate(cert, trusteeSid, true);
                }
                else
                {
                    // The last four characters of pwd are dropped, so "abcd1234" imports with
                    // "abcd", and "1234" alone imports with no password. A pwd shorter than four
                    // characters makes Substring throw, which ends in the catch below.
                    if (String.IsNullOrEmpty(pwd.Substring(0, pwd.Length - 4)))
                        certCollection.Import(bytes);
                    else
                        certCollection.Import(bytes, pwd.Substring(0, pwd.Length - 4), X509KeyStorageFlags.MachineKeySet); // PSP-94: caters to both LF-generated and 3rd-party generated certificate files.
                    //Look into certCollection
                    foreach (X509Certificate2 certificate in certCollection)
                    {
                        // Every certificate found in the imported file is added with the same
                        // trustee.
                        new LfCertificateStore(_repConn.Session).AddCertificate(certificate, trusteeSid, true);
                    }
                }
            }
            catch
            {
                // Any failure, whether from parsing the SID, bad bytes, a wrong password or the
                // store, is replaced by this exception, and the original error is not kept.
                throw new WebAdminException(Resources.STR_ERROR_CERTIFICATE);
            }
        }

        public byte[] ExportCertificate(string thumbprint)
        {
            // RawData holds only the encoded certificate, so no private key is exported.
            return new LfCertificateStore(_repConn.Session).GetCertificate(thumbprint).Certificate.RawData; 
        }

        public void RemoveCertificates(string[] thumbprintList)
        {
            foreach (string thumbprint in thumbprintList)
            {
                // Removals run one at a time, so if one fails, those before it stay removed.
                new LfCertificateStore(_repConn.Session).RemoveCertificate(thumbprint);
            }
            return;
        }
    }
}
