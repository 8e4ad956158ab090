/*
 * User control for group members that declares a help toolbar, a groups box and a domain list
 * editor; Page_Load is empty.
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
    public partial class ObnevioGroupsMembers : System.Web.UI.UserControl
    {
        protected HelpToolbar Help_ObnevioGroupsGeneral;
        protected GroupsBox GroupsBox;
        protected DomainListEditer Domain;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
