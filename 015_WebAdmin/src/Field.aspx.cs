/*
 * Code-behind for the field page, which hosts a FieldDetails control and exposes the request's
 * "tab" value as SelectedTab, null when absent.
 */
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
    public class Field : AdminPage
    {
        protected FieldDetails FieldDetailsCtrl;
        public string SelectedTab
        {
            get
            {
                return Request["tab"];
            }
        }
    }
}
