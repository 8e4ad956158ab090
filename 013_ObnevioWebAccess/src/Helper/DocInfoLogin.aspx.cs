using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Helper
{
    public partial class DocInfoLogin : Page
    {        
    }
}
