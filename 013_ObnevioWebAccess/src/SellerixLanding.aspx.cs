/*
 * Declares a class with only a form field and an empty constructor, deriving from no page class.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Obnevio.WebAccess {
    public class SellerixLanding {
        protected HtmlForm form1;
        public SellerixLanding() {}
    }
}
