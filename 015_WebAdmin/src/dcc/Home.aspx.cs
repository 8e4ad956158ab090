using System;
using WebAdmin.SourceCode;

namespace WebAdmin.dcc
{
    /// <summary>
    /// Summary description for Home
    /// </summary>
    public partial class Home : DistributeProcessPage
    {
        /// <summary>
        /// Nothing is done on load; the base page handles setup.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
