/*
 * Pre-sets the text export options panel from the user's saved settings. OnLoad resolves the text
 * direction, sets captions, and wires three controls to a client-side script function named after
 * this control's ClientID. On the first request only, it loads the stored values; afterwards,
 * postbacks keep what the user changed. UserSettings must be assigned before the first load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class ExportText : System.Web.UI.UserControl
    {
        protected string hDirection;
        Common.UserSettings.UserSettings m_userSettings;

        protected CheckBox UnicodeCheck;
        protected CheckBox ReplaceTextCheck;
        protected HtmlInputText RedactionCharacterInput;
        protected RadioButton SeparateFilesButton;
        protected RadioButton SameFileButton;
        protected CheckBox InsertBreaksButton;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // hDirection becomes "right" when the string table's _DIRECTION entry is "rtl", and
            // "left" for any other value; the markup can read it.
            hDirection = Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

            UnicodeCheck.Text = Resources.StringTable.GetString("FORMAT_TEXT_USING_UNICODE");
            ReplaceTextCheck.Text = Resources.StringTable.GetString("REPLACE_REDACTED_TEXT");
            SeparateFilesButton.Text = Resources.StringTable.GetString("CREATE_FILE_PER_PAGE");
            SameFileButton.Text = Resources.StringTable.GetString("CREATE_SINGLE_FILE_ALL_PAGES");
            InsertBreaksButton.Text = Resources.StringTable.GetString("INSERT_PAGE_BREAK_BETWEEN_PAGES");

            // The script function name is built from this control's ClientID. For a ClientID of
            // "Opts_ExportText", the handler is "Opts_ExportText_UpdateGraying();", so each
            // instance calls its own function.
            ReplaceTextCheck.Attributes["onclick"] = ClientID + "_UpdateGraying();";
            SeparateFilesButton.Attributes["onclick"] = ClientID + "_UpdateGraying();";
            SameFileButton.Attributes["onclick"] = ClientID + "_UpdateGraying();";

            if (!Page.IsPostBack)
            {
                LoadValues();
            }
        }

        protected void LoadValues()
        {
            // Both boxes are on unless the stored text is exactly "0"; a missing setting leaves
            // them checked.
            UnicodeCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportTextUnicode"], "0");
            ReplaceTextCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportTextRedactText"], "0");

            string redactString = m_userSettings["[SETTINGS]ExportTextRedactChar"];
            // Only a missing setting defaults to "X"; a stored empty string stays empty.
            if (redactString == null)
            {
                redactString = "X";
            }
            RedactionCharacterInput.Value = redactString;

            // Exactly "0" selects one file per page. Any other value, including null, selects a
            // single file. Both buttons are set explicitly, so exactly one is checked.
            if (string.Equals(m_userSettings["[SETTINGS]ExportTextSingleFile"], "0"))
            {
                SameFileButton.Checked = false;
                SeparateFilesButton.Checked = true;
            }
            else
            {
                SeparateFilesButton.Checked = false;
                SameFileButton.Checked = true;
            }

            // Also on unless the stored text is exactly "0".
            InsertBreaksButton.Checked = !string.Equals(m_userSettings["[SETTINGS]ExportTextLineBreaks"], "0");     
        }

        public Common.UserSettings.UserSettings UserSettings
        {
            get { return m_userSettings; }
            set { m_userSettings = value; }
        }

    }
}
