/*
 * AdminPage-derived page whose load handler is empty.
 */
using System;

namespace WebAdmin
{
    public partial class Home : AdminPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
