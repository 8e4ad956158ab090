/*
 * Code-behind for a user control that composes Account_LF_Users, Account_LF_Groups,
 * Account_LF_PasswordPolicy and Account_LF_AccountLockout children as fields assigned by ID.
 * Page_Load adds no server-side behavior.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class Accounts_obnevio : System.Web.UI.UserControl
    {
        protected Account_LF_Users Users;
        protected Account_LF_Groups Groups;
        protected Account_LF_PasswordPolicy PasswordPolicy;
        protected Account_LF_AccountLockout AccountLockout;

        protected void Page_Load ( object sender, EventArgs e )
        {
        }
    }
}
