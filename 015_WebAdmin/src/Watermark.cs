/*
 * User control code-behind with header and footer TokenSelector fields and a public string Type
 * property that any holder can set; Page_Load does no work.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    using System.Web.SessionState;
    using System.Web.UI;

    public class Watermark : System.Web.UI.UserControl
    {
        protected TokenSelector HeaderText;
        protected TokenSelector FooterText;

        #region property

        public string Type
        {
            get;
            set;
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
