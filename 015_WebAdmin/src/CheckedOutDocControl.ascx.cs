/*
 * User control code-behind that declares fields for a help button and a grid control, and leaves
 * child-control creation to the base class.
 */
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
	using System.Web.SessionState;
	using System.Web.UI;
	
	public class CheckedOutDocControl : System.Web.UI.UserControl
	{
		protected System.Web.UI.UserControl Help_btn;
		protected WebAdmin.GridControl_jq CheckedoutDocGrid;

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
        }
	}
}
