/*
 * Admin page whose OnLoad override only forwards to the base AdminPage load handling.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebAdmin.Util;

namespace WebAdmin
{
    public partial class Templates1 : AdminPage
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
    }
}
