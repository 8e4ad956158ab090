/*
 * Code-behind for an account detail page that declares tab controls for general info, groups,
 * rights, tags, auditing and attributes. It has no watermarks tab, and Page_Load does nothing.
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
    public partial class ObnevioAccountsInfo : AdminPage
    {
        /// <summary>
        /// Tabs on the Obnevio account detail page.
        /// </summary>
        protected LaserfiheAccountGeneral General;
        protected AccountsGroups          Groups;
        protected AccountsRights          Rights;
        protected AccountsTags            Tags;
        protected AccountsAuditing        Auditing;
        protected AccountsAttributes      Attributes;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
