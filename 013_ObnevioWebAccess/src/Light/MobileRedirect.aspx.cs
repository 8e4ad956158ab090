/*
 * Declares a form and a header control for the page and adds no behavior beyond the base Page
 * class.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
  public class MobileRedirect : System.Web.UI.Page
  {
    protected HtmlForm form1;
    protected Header MainHeader;
  }
}
