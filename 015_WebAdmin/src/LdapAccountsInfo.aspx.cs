/*
 * Code-behind for the LDAP account detail page. It declares a clone control and tabs for general
 * info, groups, rights, tags, auditing, watermarks and attributes; Page_Load does nothing.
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
    public partial class LdapAccountsInfo : AdminPage
    {
        protected WebAdmin.Controls.Commom.Clone Clone1;

        /// <summary>
        /// The general tab uses the WindowsAccountGeneral control.
        /// </summary>
        protected WindowsAccountGeneral General;
        protected AccountsGroups        Groups;
        protected AccountsRights        Rights;
        protected AccountsTags          Tags;
        protected AccountsAuditing      Auditing;
        protected AccountsWatermarks    Watermarks;
        protected AccountsAttributes    Attributes;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
