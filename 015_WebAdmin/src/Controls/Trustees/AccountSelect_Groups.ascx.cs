/*
 * Code-behind for the AccountSelectGroups user control; it declares no fields, and its empty
 * Page_Load adds no server-side behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using WebAdmin.SourceCode;
using WebAdminShared.DataObjects;
using WebAdmin.QuickRetrieval;

namespace WebAdmin.Controls.Trustees
{
    /// <summary>
    /// Summary description for AccountSelectGroups
    /// </summary>
    public partial class AccountSelectGroups : System.Web.UI.UserControl
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
