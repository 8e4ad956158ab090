/*
 * Certificate operations: listing, a privilege check, creation from raw bytes and a password, and
 * removal, export and subject lookup, each by thumbprint.
 */
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface ICertificateManagement
    {
        WebCertificateManagement[] GetCertificateManagements();
        bool GetCertificatesPri();
        void CreateCertificate(byte[] bytes, string pwd, string AssociatedTrustee);
        void RemoveCertificates(string[] thumbprintList);
        byte[] ExportCertificate(string thumbprint);
        string GetSubject(string thumbprint);
    }
}
