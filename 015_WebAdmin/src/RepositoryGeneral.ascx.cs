/*
 * Code-behind for the repository General tab, which is built from three child controls, Lock,
 * Statistics and Volume; its load handler is empty.
 */
using System;
using WebAdmin.QuickRetrieval;
using WebAdminShared.DataObjects;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class RepositoryGeneral : System.Web.UI.UserControl
    {
        protected RepositoryGeneral_Lock Lock;
        protected RepositoryGeneral_Statistics Statistics;
        protected RepositoryGeneral_Volume Volume;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
