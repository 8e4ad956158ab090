/*
 * Code-behind for a user control that exposes a search box, a help toolbar and a grid as fields
 * assigned by matching ID; Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class CutoffInstructions : System.Web.UI.UserControl
    {
        protected SearchBox CutoffSearch;
        protected HelpToolbar HelpToolbar1;
        protected GridControl_jq CutoffGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
