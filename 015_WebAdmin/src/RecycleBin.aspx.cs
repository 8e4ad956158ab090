/*
 * Code-behind for the recycle bin page that declares its configuration dialog, restore dialog,
 * help toolbar and grid; Page_Load does nothing.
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
    public partial class RecycleBin : AdminPage
    {
        #region Fields (4) 

        protected WebAdmin.Dialogs.RecycleBinConfig RBConfig;
        protected WebAdmin.Dialogs.RestoreDialog RestoreDialog;
        protected HelpToolbar Help_btn;
        protected GridControl_jq RecycleBinGrid;

        #endregion Fields 

        #region Methods (1) 

        // Protected Methods (1) 

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #endregion Methods 
    }
}
