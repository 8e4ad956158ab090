/*
 * Admin page holding a catalog dialog control field. Its OnLoad override calls base.OnLoad so the
 * Load event still fires, and Page_Load then does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Obnevio.RepositoryAccess;
namespace WebAdmin
{
    public class ViewEvents : AdminPageBase
    {
        protected WebAdmin.Controls.RepositoryHome.RepositoryGeneral_CatalogDlg Catalog;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
    }
}
