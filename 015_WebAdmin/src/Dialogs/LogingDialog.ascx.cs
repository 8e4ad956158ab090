/*
 * Code-behind for the login dialog control, exposing two HTML spans, one for the repository name
 * and one for login errors.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace WebAdmin.Dialogs
{
	public class LoginDialog : System.Web.UI.UserControl
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl RepositoryNameSpan;
		protected System.Web.UI.HtmlControls.HtmlGenericControl LoginErrorSpan;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
