/*
 * Admin page exposing the request's tab value as SelectedTab, which is null when the request has
 * none.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.RepositoryAccess;
using WebAdmin.Util;

namespace WebAdmin
{
    public partial class Template : AdminPage
    {
        public string SelectedTab
        {
            get
            {
                return Request["tab"];
            }
        }

    }
}
