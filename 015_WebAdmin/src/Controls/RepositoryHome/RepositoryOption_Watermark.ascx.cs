/*
 * User control code-behind with no fields and an empty Page_Load.
 */
using System;
using WebAdmin.SourceCode;

namespace WebAdmin.Controls.RepositoryHome
{
    public partial class RepositoryOption_Watermark : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
