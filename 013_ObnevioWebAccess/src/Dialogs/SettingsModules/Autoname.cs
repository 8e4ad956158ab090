/*
 * User control for automatic document naming: the default name, which ways of creating a document
 * apply it, and the starting counter. OnLoad sets the checkbox labels on every request but fills
 * values from UserSettings only on the first request, so posted values stand on postback. The host
 * page must assign UserSettings and the two right flags before this control's OnLoad, and the
 * settings page does that in its own OnLoad.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class Autoname : System.Web.UI.UserControl
    {
        private UserSettings m_userSettings;

        protected HtmlInputText DocumentNameInput;
        protected CheckBox ImportCheck;
        protected CheckBox BlankDocCheck;
        protected CheckBox FromPagesCheck;
        protected CheckBox EmailCheck;
        protected CheckBox ScanCheck;
        protected HtmlInputText CountInput;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ImportCheck.Text = StringTable.GetString("IMPORTING_FILES");
            BlankDocCheck.Text = StringTable.GetString("CREATING_A_BLANK_DOCUMENT");
            FromPagesCheck.Text = StringTable.GetString("CREATING_A_DOCUMENT_FROM_EXISTING_PAGES");
            EmailCheck.Text = StringTable.GetString("IMPORTING_EMAILS_AND_ATTACHMENTS");
            ScanCheck.Text = StringTable.GetString("SCANNING_A_DOCUMENT");

            if (!Page.IsPostBack)
            {
                LoadValues();
            }
        }

        protected void LoadValues()
        {
            // A missing name falls back to the localized "UNTITLED" string.
            String name = m_userSettings["[SETTINGS]AutonameDefDocName"];
            if (name == null)
            {
                name = StringTable.GetString("UNTITLED");
            }
            DocumentNameInput.Value = name;

            // Import, blank document and email naming are on only for an exact "Yes", so a missing
            // key means off. The from-pages and scan checks work the other way: they are on unless
            // the value is exactly "No", so a missing key means on.
            ImportCheck.Checked = string.Equals(m_userSettings["[SETTINGS]AutonameImports"], "Yes");

            BlankDocCheck.Checked = string.Equals(m_userSettings["[SETTINGS]AutonameBlanks"], "Yes");

            FromPagesCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]AutonameThumbs"], "No");

            EmailCheck.Checked = string.Equals(m_userSettings["[SETTINGS]AutonameEmails"], "Yes");

            ScanCheck.Checked = !string.Equals(m_userSettings["[SETTINGS]AutonameScans"], "No");

            // The counter defaults to "1". The loaded value is also kept as
            // OriginalAutonameCounter in ViewState, so it survives postbacks next to the editable
            // input.
            String count = m_userSettings["[SETTINGS]AutonameCounter"];
            if (count == null)
            {
                count = "1";
            }

            CountInput.Value = count;
            OriginalAutonameCounter = count;
            
            // The checkbox is hidden with CSS display:none rather than removed, so it still exists
            // in the page; the import checkbox below is handled the same way.
            if (!HasScanRight)
            {
                ScanCheck.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "none";
            }

            if (!HasImportRight)
            {
                ImportCheck.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "none";
            }
        }

        public UserSettings UserSettings
        {
            get { return m_userSettings; }
            set { m_userSettings = value; }
        }
        
        public bool HasImportRight
        {
            get;
            set;
        }

        public bool HasScanRight
        {
            get;
            set;
        }

        /// <summary>
        /// The getter calls ToString on the ViewState entry, which LoadValues stores on the first
        /// request.
        /// </summary>
        public string OriginalAutonameCounter
        {
            get 
            { 
                return this.ViewState["OriginalAutonameCounter"].ToString(); 
            }
            set
            {
                this.ViewState["OriginalAutonameCounter"] = value;
            }
        }
    }
}
