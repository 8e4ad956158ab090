/*
 * User control for repository options that declares tabs for general, Outlook import, attributes,
 * group watermark and classification levels; Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebAdmin.QuickRetrieval;

namespace WebAdmin
{
    public partial class RepositoryOptions : System.Web.UI.UserControl
    {
        protected WebAdmin.Controls.RepositoryHome.RepositoryOption_General GeneralTab;
        protected WebAdmin.Controls.RepositoryHome.RepositoryOption_OutlookImport OutlookImportTab;
        protected WebAdmin.Controls.RepositoryHome.RepositoryOption_Attributes AttributesTab;
        protected Watermark GroupWatermarkTab;
        protected ClassificationLevels ClassificationLevelsCtrl;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
