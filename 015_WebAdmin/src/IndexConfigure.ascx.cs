/*
 * User control code-behind declaring an AddIndexTaskDialog field; Page_Load is empty.
 */
using System;

namespace WebAdmin
{
    /// <summary>
    /// Summary description for IndexConfigure
    /// </summary>
    public partial class IndexConfigure : System.Web.UI.UserControl
    {
        protected WebAdmin.Dialogs.AddIndexTaskDialog AddIndexTaskDlg;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
