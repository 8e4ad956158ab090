/*
 * Code-behind for the server home page with general, settings, session and named-user panes. It
 * titles the page after the server.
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
    public partial class ServerHome : AdminPage
    {
        protected ServerGeneral GeneralPane;
        protected ServerSettings SettingsPane;
        protected ServerSession SessionPane;
        protected NamedUsers1 NamedUsersPane;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set after base.OnLoad, from the inherited LfServer value.
            PageTitle = LfServer;
        }
    }
}
