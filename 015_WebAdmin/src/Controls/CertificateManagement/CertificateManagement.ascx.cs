/*
 * User control code-behind holding protected references to a help toolbar, a search box and a grid
 * control; its empty Page_Load adds no server-side logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebAdmin.Controls.CertificateManagement
{
    public partial class CertificateManagement : System.Web.UI.UserControl
    {
        protected HelpToolbar Help_btn;
        protected SearchBox search;
        protected GridControl_jq GridControl1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
