namespace WebAdmin
{
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// The page for Account's LDAP option configuration
    /// </summary>
    public partial class AccountLDAP : AdminPage
    {
    }
}
