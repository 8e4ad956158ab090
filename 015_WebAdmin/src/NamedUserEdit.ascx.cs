using System;
using System.Web.UI;

namespace WebAdmin
{
    /// <summary>
    /// Edit dialog of the named-user list. Its content comes from the markup and is filled by
    /// client script.
    /// </summary>
    public class NamedUserEdit : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
