/*
 * Admin page whose only member is a field for the checked-out documents user control.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class CheckedOutDocuments : AdminPage
    {
        protected CheckedOutDocControl CheckedOutDocControl;
    }
}
