/*
 * Code-behind for the document-links control, holding a search box, a help toolbar and a jq grid;
 * its load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class DocLinks : System.Web.UI.UserControl
    {
        protected SearchBox DocLinkSearch;
        protected HelpToolbar Help_btn;
        protected GridControl_jq DocLinkGrid;

        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
