/*
 * Code-behind for the trustee-selection dialog, exposing two jq grids for single and multiple
 * trustee search. Its pre-render and load steps add nothing to the base behaviour.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;

namespace WebAdmin.Dialogs
{
    public class SelectTrustee : System.Web.UI.UserControl
    {
        protected GridControl_jq SearchTrusteeGrid;
        protected GridControl_jq SearchMultiTrusteeGrid;

        override protected void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
