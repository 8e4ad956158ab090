/*
 * Code-behind for a user control holding three grids, a search box and a help toolbar. On load, it
 * asks the cycle service whether the requested server and repository have clipboard objects.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class CycleDefinitions : System.Web.UI.UserControl
    {
        protected GridControl_jq AnnualDefinitionGrid;
        protected GridControl_jq WeeklyDefinitionGrid;
        protected SearchBox CycleSearch;
        protected HelpToolbar Help_btn;
        protected GridControl_jq CycleGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception from decoding or from the cycle service is swallowed, so the control
            // still renders.
            try
            {
                // Both values come from the request and are URL-decoded before use; a key missing
                // from the request gives null.
                String server = HttpUtility.UrlDecode(Request["server"]);
                String repository = HttpUtility.UrlDecode(Request["repository"]);
				bool b = new QuickRetrieval.CycleService(HttpContext.Current).HasClipboardObjects(server, repository);
            }
            catch (Exception ex)
            {
                // do nothing
            }
        }
    }
}
