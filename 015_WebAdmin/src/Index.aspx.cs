/*
 * Code-behind for the index page that declares its configure, status and extension tab controls;
 * loading defers to AdminPage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public partial class Index : AdminPage
    {
        protected IndexConfigure   IndexConfigureTab;
        protected IndexStatus      IndexStatusTab;
        protected IndexExtensions  IndexExtensionTab;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
    }
}
