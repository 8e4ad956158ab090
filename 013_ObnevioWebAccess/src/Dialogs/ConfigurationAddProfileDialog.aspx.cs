/*
 * Prepares the dialog for adding an auto-logon profile to the repository named in the repository
 * request value. On first load it fills the logon-type drop-down. It offers the
 * AutoLogonType.Normal option only under the classic license regime, and otherwise hides the user
 * name, password and connection type rows. It also records the server, repository and SSL flag for
 * the page. On every load it registers a startup script that sets waWindow.profileNames to a
 * JavaScript array of the existing profile names, always including an empty name and
 * WAAutoLogonProfile.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public class ConfigurationAddProfileDialog : DialogPage
    {
        #region Private Members

        private string m_useSSL = string.Empty;
        private string m_repository = string.Empty;
        private string m_serverName = string.Empty;
        #endregion

        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            this.OKName = StringTable.GetString("OK");
            this.OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;

            base.OnLoad(e);
            string repositoryName = Request["repository"];
            IRepositoryConfiguration repoConfiguration = ConnectionManager.GetRepositoryConfiguration(repositoryName);
            bool isClassicLicenseRegime = repoConfiguration.IsClassicLicenseRegime;
            // Items and the m_ fields are filled only on first load. On a postback the fields keep
            // their empty defaults, so Repository and ServerName return empty strings and UseSSL
            // returns "false".
            if (!Page.IsPostBack)
            {
                ListItem listAuto = new ListItem(
                    StringTable.GetString("CONFIG_OPTION_AUTO_LOGIN_WITH_LF_ACC"),
                    Convert.ToString((int)AutoLogonType.Normal));

                ListItem listAutoWin = new ListItem(
                    StringTable.GetString("CONFIG_OPTION_AUTO_LOGIN_WITH_WIN_AUTH"),
                    Convert.ToString((int)AutoLogonType.Windows));

                if (isClassicLicenseRegime)
                {
                    this.DropDownList1.Items.Add(listAuto);
                }
                else
                {
                    this.userNameRow.Style[HtmlTextWriterStyle.Display] = "none";
                    this.passwordRow.Style[HtmlTextWriterStyle.Display] = "none";
                    this.ConnectionTypeDropDown.Style[HtmlTextWriterStyle.Display] = "none";
                    this.Name.Disabled = true;
                }
                // The Windows option is always added: second under the classic regime, and the
                // only item otherwise.
                this.DropDownList1.Items.Add(listAutoWin);

                m_serverName = repoConfiguration.ServerName;
                m_repository = repositoryName;
                m_useSSL = repoConfiguration.UseSSL.ToString();
            }

            // The list starts with '' and 'WAAutoLogonProfile', and the loop skips empty names and
            // that reserved name, so neither appears twice. For example, profiles A and B produce
            // " waWindow.profileNames = [ '','WAAutoLogonProfile','A','B' ]; ".
            List<string> profileNamesToAdd = new List<string>();
            profileNamesToAdd.Add("''");
            profileNamesToAdd.Add(string.Format("'{0}'", "WAAutoLogonProfile"));

            foreach (IAutoLogon autoLogon in repoConfiguration.Profiles)
            {
                string profileName = autoLogon.ProfileName;
                if (!string.IsNullOrEmpty(profileName) && profileName != "WAAutoLogonProfile")
                {
                    // The name is JavaScript-string-encoded so it cannot end the JavaScript
                    // string literal or the script block. Example: O'Neil
                    // becomes 'O\u0027Neil'.
                    profileNamesToAdd.Add(string.Format("'{0}'", HttpUtility.JavaScriptStringEncode(profileName)));
                }
            }
            string profileJavaScriptBlock = string.Format(" waWindow.profileNames = [ {0} ]; ", string.Join(",", profileNamesToAdd.ToArray()));
            ClientScriptManager clientScript = this.Page.ClientScript;
            // Registered on every request, including postbacks, under a key built from ClientID;
            // the true argument makes ASP.NET wrap the block in script tags.
            clientScript.RegisterStartupScript(this.GetType(), this.ClientID + "ProfilesScript", profileJavaScriptBlock, true);
        }

        #endregion Protected Methods

        #region Protected Controls

        protected HtmlForm form1;
        protected ScriptManager ScriptManager;
        protected HtmlTable UserInfoTable;
        protected HtmlInputText ProfileName;
        protected HtmlTableRow ConnectionTypeDropDown;
        protected DropDownList DropDownList1;
        protected HtmlTableRow userNameRow;
        protected HtmlInputText Name;
        protected HtmlTableRow passwordRow;
        protected HtmlInputPassword Password;
        protected HtmlGenericControl ErrorMessage;

        #endregion

        #region Properties

        /// <summary>
        /// Returns "true" only when the stored text equals true ignoring case, otherwise "false".
        /// On first load the stored text comes from bool.ToString(), so it is "True" or "False".
        /// </summary>
        public string UseSSL
        {
            get
            {
                if (string.IsNullOrEmpty(m_useSSL) || (m_useSSL.ToLower() != "true"))
                {
                    return "false";
                }
                else
                {
                    return "true";
                }
            }
        }

        public string Repository
        {
            get { return m_repository; }
        }

        public string ServerName
        {
            get { return m_serverName; }
        }

        #endregion Properties
    }
}
