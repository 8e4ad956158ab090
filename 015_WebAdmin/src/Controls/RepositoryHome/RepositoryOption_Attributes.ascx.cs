/*
 * User control code-behind exposing a help toolbar field; Page_Load is empty.
 */
using System;
using WebAdmin.SourceCode;

namespace WebAdmin.Controls.RepositoryHome
{
    public partial class RepositoryOption_Attributes : System.Web.UI.UserControl
    {
        protected HelpToolbar HelpBtn;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
