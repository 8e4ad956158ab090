using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebAdmin
{
    public partial class TagDetails : System.Web.UI.UserControl
    {
    }
}
