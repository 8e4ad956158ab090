/*
 * User control code-behind declaring a GridControl_jq field; Page_Load is empty and adds no
 * server-side logic.
 */
using System;
using WebAdmin.SourceCode;
using WebAdmin.QuickRetrieval;

namespace WebAdmin.Controls.RepositoryHome
{
    public partial class RepositoryOption_OutlookImport : System.Web.UI.UserControl
    {
        protected GridControl_jq FieldsPropertyGrid;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
