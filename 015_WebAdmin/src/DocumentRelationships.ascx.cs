/*
 * AdminPage code-behind holding a DocLinks tab field; Page_Load adds no behavior.
 */
using System;

using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class DocumentRelationships : AdminPage
    {
        protected DocLinks DocLinkTab;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }
}
}
