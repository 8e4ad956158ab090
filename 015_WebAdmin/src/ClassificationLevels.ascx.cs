/*
 * User control code-behind that declares a search box, help toolbar and GridControl_jq grid as
 * protected fields; Page_Load is empty, so loading adds no server-side logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using WebAdmin.SourceCode;
using WebAdminShared.DataObjects;

namespace WebAdmin
{
    /// <summary>
    /// Summary description for ClassificationLevels
    /// </summary>
    public partial class ClassificationLevels : System.Web.UI.UserControl
    {
        protected SearchBox ClassificationLevelSearch;
        protected HelpToolbar Help_btn;
        protected GridControl_jq ClassificationLevelGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
