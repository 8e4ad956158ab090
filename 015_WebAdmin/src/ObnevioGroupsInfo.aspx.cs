/*
 * Code-behind for the group detail page. It declares a clone control and tabs for general info,
 * members, rights, tags, auditing, watermarks and attributes, with no load logic.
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
    public partial class ObnevioGroupsInfo : AdminPage
    {
        protected WebAdmin.Controls.Commom.Clone Clone1;
        protected ObnevioGroupsGeneral        General;
        protected ObnevioGroupsMembers        Members;
        protected AccountsRights                 Rights;
        protected AccountsTags                   Tags;
        protected AccountsAuditing               Auditing;
        protected AccountsWatermarks             Watermarks;
        protected AccountsAttributes             Attributes;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
