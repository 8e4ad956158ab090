/*
 * Fills the email export settings on the first request: the attachment-size warning toggle and
 * threshold, the combine-attachments option, and the default message and footer text. It also sets
 * the localized checkbox labels and the maximum-length warning. UpdateGrayingScript and the
 * warning checkbox's onclick both name a client function prefixed with this control's ClientID.
 * UserSettings must be set before OnLoad.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    /// <summary>
    /// Summary description for Email.
    /// </summary>
    public class Email : System.Web.UI.UserControl
    {
        /// <summary>
        /// MAX_LENGTH is placed into the maximum-characters warning text. ATTACH_SIZE is the
        /// warning threshold used when no size is stored.
        /// </summary>
        public const int MAX_LENGTH = 9000;
        public const int ATTACH_SIZE = 1000;

        /// <summary>
        /// Stays an empty string on postbacks, because it is assigned only on the first request.
        /// </summary>
        public string UpdateGrayingScript = "";

        protected HtmlGenericControl EmailSettingsSection;
        protected CheckBox WarnCheck;
        protected HtmlInputText WarnSizeInput;
        protected CheckBox CombineCheck;
        protected TextBox DefaultEmailMessage;
        protected HtmlGenericControl MaxCharsWarning;
        protected TextBox DefaultEmailFooter;
        protected HtmlGenericControl CannotModifyEmailSettings;

        private UserSettings m_userSettings;
        private LFDatabase m_db;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.Page.IsPostBack)
            {
                EmailSettingsSection.Visible = true;
                CannotModifyEmailSettings.Visible = false;

                UpdateGrayingScript = this.ClientID + "_UpdateGraying()";

                WarnCheck.Text = Obnevio.WebAccess.Resources.StringTable.GetString("SETTINGSMODULES_EMAIL_WARNCHECK");
                CombineCheck.Text = Obnevio.WebAccess.Resources.StringTable.GetString("SETTINGSMODULES_EMAIL_COMBINECHECK");

                WarnCheck.Attributes["onclick"] = this.ClientID + "_UpdateGraying()";

                LoadValues();

                // The format string's placeholder receives MAX_LENGTH, giving a warning that
                // mentions 9000.
                MaxCharsWarning.InnerHtml = string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("EMAIL_MAXIMUM_CHARACTERS_WARNING_FORMAT"), MAX_LENGTH);
            }
        }

        protected void LoadValues()
        {
            // Only the exact string "1" checks the box; this module stores these flags as "1"
            // rather than "Yes".
            WarnCheck.Checked = string.Equals(m_userSettings["[SETTINGS]ExportEmailCheckAttachSize"], "1");

            int warnSize = ATTACH_SIZE;
            string warnSizeString = m_userSettings["[SETTINGS]ExportEmailAttachSize"];
            // With no stored value the default of 1000 stays. An unparsable value such as "abc"
            // makes TryParse set warnSize to 0, and "2048" gives 2048.
            if (warnSizeString != null)
                int.TryParse(warnSizeString, out warnSize);

            WarnSizeInput.Value = warnSize.ToString();

            CombineCheck.Checked = string.Equals(m_userSettings["[SETTINGS]ExportEmailAttachZip"], "1");

            // Only a missing setting falls back to the localized default text. A stored empty
            // string is shown as empty.
            DefaultEmailMessage.Text = (m_userSettings["[SETTINGS]DefaultEmailMessage"] == null ?
                                        Obnevio.WebAccess.Resources.StringTable.GetString("DEFAULT_EMAIL_MESSAGE_MULTIPLE_WITH_TOKEN") :
                                        m_userSettings["[SETTINGS]DefaultEmailMessage"]);

            DefaultEmailFooter.Text = (m_userSettings["[SETTINGS]DefaultEmailFooter"] == null ? 
                                        Obnevio.WebAccess.Resources.StringTable.GetString("SENT_BY_USER_TOKEN_FROM_LFWA") :
                                        m_userSettings["[SETTINGS]DefaultEmailFooter"]);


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

        public LFDatabase Database
        {
            get
            {
                return m_db;
            }
            set
            {
                m_db = value;
            }
        }
    }
}
