/*
 * Code-behind for a user control that exposes a search box, a help toolbar and a grid as fields
 * assigned by matching ID. Page_Load adds no server-side behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RepAccessInterface;

using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using Resources = WebAdminResources.Properties.Resources;


namespace WebAdmin
{
    public class ExternalTables : System.Web.UI.UserControl
    {
        protected SearchBox ExtTableSearch;
        protected HelpToolbar Help_btn;
        protected GridControl_jq ExtTableGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }

}
