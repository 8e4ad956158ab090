/*
 * AdminPage code-behind that exposes a help toolbar and an entry lock grid as fields assigned by
 * ID; Page_Load adds no server-side behavior.
 */
using System;
using RepAccessInterface;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class EntryLocks : AdminPage
    {
        protected HelpToolbar Help_btn;
        protected GridControl_jq EntryLockGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
    }
}
