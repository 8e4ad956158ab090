/*
 * Code-behind for the page hosting the fields list control; its OnLoad override only calls the
 * base page's OnLoad.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebAdmin.QuickRetrieval;
using WebAdminShared;
using WebAdminShared.DataObjects;

namespace WebAdmin
{
    public class Fields1 : AdminPage
    {
        protected Fields FieldTab;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
    }
}
