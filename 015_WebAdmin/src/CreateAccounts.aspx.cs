/*
 * Code-behind for the account-creation page, which holds three account-creation controls,
 * including Windows and group variants, and applies the user's language on load.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;

using WebAdminShared.DataObjects;

namespace WebAdmin
{
    public class CreateAccounts : AdminPageBase
    {
        protected CreateAccounts_Windows Windows;
        protected CreateAccounts_group Group;
        protected CreateAccounts_obnevio Obnevio;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            SetLanguage();
        }

        /// <summary>
        /// Raw "type" value from the request, or null when the request has none.
        /// </summary>
        protected string Type
        {
            get
            {
                return Request["type"];
            }
        }
    }
}
