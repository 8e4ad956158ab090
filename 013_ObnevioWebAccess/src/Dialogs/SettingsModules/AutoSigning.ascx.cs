/*
 * Fills the automatic signing settings panel from the user settings of the repository named by the
 * "db" query value. An Everyone-level AutoSignDocuments setting forces both import-signing boxes
 * on and locks the automatic one. Otherwise the stored per-user choices load on the first request,
 * and the automatic box is locked off whenever signing on import is unchecked. Stored values are
 * read only when the request is not a postback, so edits the user posted survive a postback.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class AutoSigning : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.CheckBox UseDefaultSignature;
        protected System.Web.UI.WebControls.Button ConfigureSignaturesBttn;
        protected System.Web.UI.WebControls.CheckBox SignImportedCheck;
        protected System.Web.UI.WebControls.CheckBox EnforceNSASuiteB;
        protected System.Web.UI.WebControls.CheckBox AutoSigningCheck;
        protected System.Web.UI.WebControls.TextBox tbSigningCertificateThumbprint;
        protected System.Web.UI.WebControls.TextBox tbSigningComment;
        protected System.Web.UI.WebControls.TextBox tbSigningImage;

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase repository = session.ConnectionManager.GetRepositoryByName(Request.QueryString["db"]);
            Common.UserSettings.UserSettings userSettings = session.ConnectionManager.GetUserSettings(repository);


            SignImportedCheck.Text = StringTable.GetString("SIGN_DOCUMENTS_ON_IMPORT");

            AutoSigningCheck.Text = StringTable.GetString("AUTOMATICALLY_SIGN_DOCUMENTS_ON_IMPORT");

            UseDefaultSignature.Text = StringTable.GetString("USE_DEFAULT_SIGNATURE");

            EnforceNSASuiteB.Text = StringTable.GetString("ENFORCE_NSA_SUITE_B");

            // The key built here is "[SETTINGS]AutoSignDocuments". It is read from the Everyone
            // trustee instead of from the user's own settings.
            bool banSign = StringUtil.IsYesTrueOrOne(Common.UserSettings.UserSettings.RetrieveAttribute(userSettings.GetEveryoneTrustee, string.Format("[{0}]{1}", "SETTINGS", "AutoSignDocuments")));
            if (!IsPostBack)
            {
                EnforceNSASuiteB.Checked = StringUtil.IsYesTrueOrOne(userSettings["[SETTINGS]EnforceNSASuiteB"]);
            }
            // This branch runs on every request, postbacks included, so the forced values override
            // whatever was posted.
            if (banSign)
            {
                SignImportedCheck.Checked = true;
                AutoSigningCheck.Checked = true;
                // Disabling through the raw HTML attribute leaves the server-side Enabled property
                // unchanged.
                AutoSigningCheck.Attributes["disabled"] = "disabled";
            }
            else
            {
                if (!IsPostBack)
                {
                    SignImportedCheck.Checked = StringUtil.IsYesTrueOrOne(userSettings["[SETTINGS]SignOnImport"]);
                }
                // On a postback this tests the posted state of the sign-on-import box. Unchecking
                // that box therefore forces the automatic box off and disabled on the same round
                // trip.
                if (SignImportedCheck.Checked)
                {
                    if (!IsPostBack)
                    {
                        AutoSigningCheck.Checked = StringUtil.IsYesTrueOrOne(userSettings["[SETTINGS]AutoSignDocuments"]);
                    }
                }
                else
                {
                    AutoSigningCheck.Checked = false;
                    AutoSigningCheck.Attributes["disabled"] = "disabled";
                }
            }
            

            // Like the other stored values, the default-signature choice is loaded only on the
            // first request.
            if (!IsPostBack)
            {
                UseDefaultSignature.Checked = StringUtil.IsYesTrueOrOne(userSettings["[SETTINGS]UseDefaultImportSignature"]);
            }
            ConfigureSignaturesBttn.Text = StringTable.GetString("CONFIGURE_EXPANDO");
            if (!IsPostBack)
            {
                // The certificate thumbprint, comment and image are copied into text boxes once.
                // After that, the posted text stands.
                tbSigningCertificateThumbprint.Text = userSettings["[SETTINGS]SigningCertificateThumbprint"];
                tbSigningComment.Text = userSettings["[SETTINGS]SigningComment"];
                tbSigningImage.Text = userSettings["[SETTINGS]SigningImage"];
            }
        }
    }
}
