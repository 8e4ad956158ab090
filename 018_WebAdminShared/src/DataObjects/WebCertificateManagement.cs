/*
 * Describes one certificate: thumbprint, subject, key size, issuer, validity window as WebDateTime
 * values, an ID, the associated trustee and the signature algorithm.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebCertificateManagement
    {
        public String Thumbprint;
        public String Subject;
        public int KeySize;
        public String IssuedBy;
        public WebDateTime ValidFrom;
        public WebDateTime ValidTo;
        public String ID;
        public string AssociatedTrustee;
        public string SignatureAlgorithm;

    }
}
