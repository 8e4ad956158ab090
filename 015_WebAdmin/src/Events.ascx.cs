/*
 * Code-behind for a user control that exposes a search box, a help toolbar and an event grid as
 * fields. ASP.NET assigns them from child controls with matching IDs, and Page_Load adds no
 * server-side behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebAdminShared.DataObjects;
using RepAccessInterface;
using WebAdmin.QuickRetrieval;
using WebAdminShared;


using Resources = WebAdminResources.Properties.Resources;
namespace WebAdmin
{
    public class Events : System.Web.UI.UserControl
    {
        protected SearchBox EventSearch;
        protected HelpToolbar HelpToolbarEvent;
        protected GridControl_jq EventGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
