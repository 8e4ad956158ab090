/*
 * Banner user control that reports, from the current request path, whether a logout option is
 * needed.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WebAdmin
{
    public partial class LogoBanner : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Drops the leading slash and compares the path case-sensitively with the two home pages.
        /// For example, "/lfs/Home.aspx" gives false and every other path gives true.
        /// </summary>
        public bool NeedLogout
        {
            get
            {
                //if page in lfs folder need login information show otherwise we dnt need it
                String strPath = this.Parent.Page.Request.Path.Substring(1);
                if (strPath == "lfs/ServerHome.aspx" || strPath == "lfs/Home.aspx")
                    return false;
                else
                    return true;
            }
        }
        /// <summary>
        /// Explicit values start at 1, so the default value 0 matches neither member.
        /// </summary>
        protected enum Mode
        {
            Site = 1,
            Repository = 2
        }
    }
}
