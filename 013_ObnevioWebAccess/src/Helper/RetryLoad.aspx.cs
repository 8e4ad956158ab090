using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Helper
{
    public partial class RetryLoad : Page
    {
    }
}
