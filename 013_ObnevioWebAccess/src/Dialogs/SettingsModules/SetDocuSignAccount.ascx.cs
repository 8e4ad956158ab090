/*
 * Settings user control for the DocuSign email. Every check reads UserSettings, so it must be
 * assigned before OnLoad. On each load, it first checks the stored email and username. It verifies
 * a stored MD5 hash of email, username and the current trustee SID, and makes a live template
 * fetch. If that check fails, the stored attributes are removed. If they pass, the first load
 * fills the email box and postbacks set ValidatedEmail.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using DocusignIntegration;
using DocusignIntegration.DocuSignAPI;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class SetDocuSignAccount : System.Web.UI.UserControl
    {
        #region Fields

        public string ValidatedEmail;
        UserSettings m_userSettings;

        protected HtmlInputText DocuSignEmail;
        protected HtmlButton DocuSignValidate;

        #endregion

        #region Event Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                ConnectionManager cm = ConnectionManager.GetConnectionManager(this.Session);
                if (cm != null)
                {
                    bool retVal = cm.IsAutoLoggedOn;
                }

                // Handler names are prefixed with the control's ClientID, so several instances
                // call separate script functions. "return false" stops the button's default
                // submit.
                DocuSignValidate.Attributes["onclick"] = ClientID + "_Validating(); return false;";
                DocuSignEmail.Attributes["onkeyup"] = ClientID + "_HideValidateMark(); return false;";
            }

            // This check runs on every request, postbacks included, so invalid attributes are
            // cleared whenever the control loads.
            if (CheckUserDocuSignAttribute())
            {
                if (!Page.IsPostBack)
                {
                    LoadValues();
                }
                else
                {
                    ValidatedEmail = m_userSettings["[SETTINGS]DocuSignEmail"];
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Loads the values from the UserSettings and assigns them to the appropriate controls
        /// </summary> 
        protected void LoadValues()
        {
            DocuSignEmail.Attributes["Value"] = m_userSettings["[SETTINGS]DocuSignEmail"];
            ValidatedEmail = DocuSignEmail.Attributes["Value"];
        }

        /// <summary>
        /// Verifies the stored DocuSign account attributes and clears them when they are no longer valid.
        /// </summary>
        /// <returns>true if the stored attributes are valid</returns>
        private bool CheckUserDocuSignAttribute()
        {
            string cur_Email = m_userSettings["[SETTINGS]DocuSignEmail"];
            string cur_Username = m_userSettings["[SETTINGS]DocuSignUsername"];
            string cur_emailHash = m_userSettings["[SETTINGS]DocuSignEmailHash"];
            WebAccessSession WASession = WebAccessSession.GetSessionObject();

            // A hash made for another trustee SID, or after the email or username changed, fails
            // this check.
            string md5ValidationString = cur_Email + cur_Username + WASession.CurrentTrusteeSID;

            if (!StringUtil.VerifyMD5(md5ValidationString, cur_emailHash))
            {
                ClearDocuSignAttributes();
                return false;
            }


            try
            {
                // The template fetch serves only as a live credential test. Only the two listed
                // messages clear the attributes; other exceptions still return true.
                DSProxy ds = WASession.DocuSignProxy;
                EnvelopeTemplateDefinition[] envDefs = ds.GetDocuSignTemplates();
            }
            catch (Exception e)
            {
                bool cred = e.Message.Trim().StartsWith("The UserID does not have a valid membership in this Account.") || e.Message.Trim().StartsWith("This User lacks sufficient permissions. Fail to resolve SendOnBehalfOf user");
                if (cred)
                {
                    ClearDocuSignAttributes();
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Removes all three keys together, so the email, username and hash are never left partly
        /// set.
        /// </summary>
        private void ClearDocuSignAttributes()
        {
            m_userSettings.RemoveAttribute("[SETTINGS]DocuSignEmail");
            m_userSettings.RemoveAttribute("[SETTINGS]DocuSignUsername");
            m_userSettings.RemoveAttribute("[SETTINGS]DocuSignEmailHash");
        }

        #endregion

        #region Properties

        public Obnevio.WebAccess.Common.UserSettings.UserSettings UserSettings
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

        #endregion
    }
}
