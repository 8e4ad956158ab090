/*
 * Code-behind for the fields list control, combining a field property editor, a merge control,
 * help, search and a jq field grid.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class Fields : System.Web.UI.UserControl
    {

        protected FieldProperty FieldPropertyCtrl;
        protected MergeField MergeFieldCtrl;
        protected HelpToolbar Help_FieldDiv_btn;
        protected SearchBox FieldSearch;
        protected GridControl_jq FieldGrid;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
