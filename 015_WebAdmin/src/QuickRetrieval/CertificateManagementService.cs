/*
 * Lets the admin pages list the certificates stored in a repository, remove them and check the
 * related flag. Each call gets an ICertificateManagement handler from the session's cached
 * connection and forwards to it. JqGridHandler shapes the list for a jqGrid.
 */
using System;
using System.Linq;
using System.Web;
using LfAuthenticationLib;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using RepAccessInterface;

namespace WebAdmin.QuickRetrieval
{
    public class CertificateManagementService : QuickRetrievalType
    {
        public CertificateManagementService() { }

        public CertificateManagementService(HttpContext c)
        {
            this.Context = c;
        }

        ICertificateManagement GetCertificateManagementHandler(string serverName, string repoName)
        {
            IRepositoryConnection iRepoCon = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName, repoName, Context.Session);
            return iRepoCon.CertificateManagement();
        }

        /// <summary>
        /// Fetches every certificate and passes the whole list, with the grid request, to
        /// JqGridHandler.Process.
        /// </summary>
        public JqGrid<WebCertificateManagement> GetLists(String server, String repository, JqRequestData reqData)
        {
            ICertificateManagement cerHandler = GetCertificateManagementHandler(server, repository);
            WebCertificateManagement[] certificates = cerHandler.GetCertificateManagements();

            return new JqGridHandler().Process<WebCertificateManagement>(reqData, certificates.ToList<WebCertificateManagement>());
        }

        /// <summary>
        /// Certificates are chosen by thumbprint strings, which are forwarded to the handler
        /// unchanged.
        /// </summary>
        public void RemoveCertificates(String server, String repository, String[] thumbprintList)
        {
            ICertificateManagement cerHandler = GetCertificateManagementHandler(server, repository);

            cerHandler.RemoveCertificates(thumbprintList);
        }

        public bool GetCertificatesPri(String server, String repository)
        {
            ICertificateManagement cerHandler = GetCertificateManagementHandler(server, repository);
            return cerHandler.GetCertificatesPri();
        }
    }
}
