/*
 * AdminPage code-behind that exposes a search box, a help toolbar and a grid as fields; it
 * declares no methods of its own.
 */
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class Auditing : AdminPage
    {
        protected SearchBox Search;
        protected HelpToolbar HelpRL_btn;
        protected GridControl_jq RolloverLogGrid;
    }
}
