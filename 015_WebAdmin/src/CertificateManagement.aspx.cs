/*
 * Page code-behind deriving from AdminPage that holds the nested certificate management user
 * control; its Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebAdmin.Controls.CertificateManagement;

namespace WebAdmin
{
    /// <summary>
    /// Summary description for CertificateManagement
    /// </summary>
    public partial class CertificateManagement : AdminPage
    {
        /// <summary>
        /// Fully qualified because the bare name CertificateManagement would resolve to this page
        /// class itself.
        /// </summary>
        protected WebAdmin.Controls.CertificateManagement.CertificateManagement CertificateManagement1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
