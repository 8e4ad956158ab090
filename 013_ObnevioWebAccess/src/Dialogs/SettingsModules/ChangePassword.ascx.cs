/*
 * Shows, on the first request, which account is logged in. It then either wires the
 * change-password button to a client-side script or hides the button and shows a message instead.
 * The button is offered only for an Obnevio account that was not auto-logged-on. SaveValues does
 * nothing, and UserSettings must be set before OnLoad.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    /// <summary>
    /// Summary description for ChangePassword.
    /// </summary>
    public class ChangePassword : System.Web.UI.UserControl
    {
        protected HtmlGenericControl AccountInfo;
        protected HtmlButton ChangePasswordButton;
        protected HtmlGenericControl CannotChangePasswordMsg;

        private UserSettings m_userSettings;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.Page.IsPostBack)
            {
                ConnectionManager manager = ConnectionManager.GetConnectionManager(Session);
                // When no connection manager exists for the session, the user is treated as not
                // auto-logged-on.
                bool autoLoggedOn = manager != null && manager.IsAutoLoggedOn;
                AccountInfo.InnerText = String.Format(Resources.StringTable.GetString("LOGGED_IN_AS_FORMATTER"), UserSettings.AccountName);
                if(UserSettings.IsObnevioAccount && !autoLoggedOn)
                {
                    // The trailing "return false;" stops the button's click from also submitting
                    // the form.
                    ChangePasswordButton.Attributes["onclick"] = this.ClientID + "_ChangePassword(); return false;";
                    CannotChangePasswordMsg.Visible = false;
                }
                else
                {
                    ChangePasswordButton.Visible = false; // disable the change password button
                    CannotChangePasswordMsg.Visible = true;

                }
            }
        }

        public void SaveValues()
        {
        }

        public UserSettings UserSettings
        {
            get
            {
                return m_userSettings;
            }
            set
            {
                m_userSettings = value;
            }
        }
    }
}
