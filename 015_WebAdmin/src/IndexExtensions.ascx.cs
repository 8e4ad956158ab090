/*
 * User control code-behind declaring a GridControl_jq field; its Page_Load is empty.
 */
using System;

namespace WebAdmin
{
    /// <summary>
    /// Summary description for IndexExtensions
    /// </summary>
    public partial class IndexExtensions : System.Web.UI.UserControl
    {
        protected GridControl_jq ExtensionGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
