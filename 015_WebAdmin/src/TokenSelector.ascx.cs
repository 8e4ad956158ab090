/*
 * User control whose OnLoad override only calls the base implementation.
 */
using System;
using System.Web.UI;

namespace WebAdmin
{
    public class TokenSelector : System.Web.UI.UserControl
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
    }
}
