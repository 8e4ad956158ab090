/*
 * User control holding a merge-field grid and a field list. LFServer and LFRepo re-read "server"
 * and "repository" from the request on each access.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebAdmin.QuickRetrieval;

namespace WebAdmin
{
    public partial class MergeField : System.Web.UI.UserControl
    {
        protected GridControl_jq    MergeFieldGrid;
        protected FieldItemList     FieldItemListCtrl;

        public string LFServer
        {
            get { return Request["server"]; }
        }
        public string LFRepo
        {
            get { return Request["repository"]; }
        }
    }
}
