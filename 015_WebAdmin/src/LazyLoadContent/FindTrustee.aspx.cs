/*
 * Dialog page that declares a protected SearchTrusteeGrid control field and calls SetLanguage on
 * each load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebAdmin.LazyLoadContent
{
    public class FindTrustee : AdminPageBase
    {
        protected GridControl_jq SearchTrusteeGrid;
        protected void Page_Load(object sender, EventArgs e)
        {
            SetLanguage();
        }
    }
}
