/*
 * User control for the named-users pane that declares a help toolbar, a search box, a grid and an
 * edit control; Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public partial class NamedUsers1 : System.Web.UI.UserControl
    {
        protected HelpToolbar Help_btn;
        protected SearchBox Search;
        protected GridControl_jq NamedUserGrid;
        protected NamedUserEdit NamedUserEdit;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
