/*
 * Fills a login dialog's hidden inputs with the caller's Windows logon name and with the
 * lowercased result of WindowsAuthentication.TestEndPointOn. IndentityName also returns the logon
 * name on demand.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using RepAccessInterface;

namespace WebAdmin.Dialogs
{
    public class WindowsAuthenticationLoginDialog : System.Web.UI.UserControl
    {
        protected System.Web.UI.HtmlControls.HtmlInputText WinAuth_Name;
        protected System.Web.UI.HtmlControls.HtmlInputHidden IsAuthenServiceOn;

        public string IndentityName
        {
            get
            {
                // The impersonation context taken from the serialized connection is disposed after
                // the name is read; null means there is none to dispose.
                LfAuthenticationLib.ImpersonationContext wi = WindowsAuthentication.GetWindowsContextFromSerializedConnection(this.Context);

                // The name comes from the request's logon identity, not from the impersonation
                // context.
                string username = HttpContext.Current.Request.LogonUserIdentity.Name;
                if (wi != null)
                    wi.Dispose();
                return username;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Off Windows (Mono) there is no Windows logon identity: its request throws NotImplementedException.
            WinAuth_Name.Value = Environment.OSVersion.Platform == PlatformID.Win32NT ? Request.LogonUserIdentity.Name : "";
            // ToString followed by ToLower turns a bool result into "true" or "false" for the
            // page.
            IsAuthenServiceOn.Value = WindowsAuthentication.TestEndPointOn().ToString().ToLower();
        }
    }
}
