using System;
using System.Web.UI;

namespace WebAdmin
{
    /// <summary>
    /// Lock and unlock panel of the repository's general tab. Its content comes from the markup and is filled by client script.
    /// </summary>
    public class RepositoryGeneral_Lock : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
