namespace WebAdmin.common
{
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// The container page of Home Page.
    /// This page redirects to the home page from the home icon in the header panel.
    /// </summary>
    public partial class Home : AdminPageBase
    {
    }
}
