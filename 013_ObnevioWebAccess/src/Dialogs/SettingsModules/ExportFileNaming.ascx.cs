/*
 * Shows the page prefix and page-number length used when naming exported image pages. On every
 * load it wires both inputs to a client function prefixed with the control's ClientID, which
 * redraws a sample name. Stored values are loaded only on the first request, and UserSettings must
 * be set before OnLoad.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    /// <summary>
    /// Summary description for ExportFileNaming.
    /// </summary>
    public class ExportFileNaming : System.Web.UI.UserControl
    {
        protected HtmlInputText PagePrefixInput;
        protected HtmlInputText PageNumberLengthInput;

        private UserSettings m_userSettings;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Both keyup and change are hooked, so the sample refreshes while typing and also
            // after pastes or other changes that raise no key event.
            PagePrefixInput.Attributes["onkeyup"] = this.ClientID + "_UpdateSample();";
            PagePrefixInput.Attributes["onchange"] = this.ClientID + "_UpdateSample();";

            PageNumberLengthInput.Attributes["onkeyup"] = this.ClientID + "_UpdateSample();";
            PageNumberLengthInput.Attributes["onchange"] = this.ClientID + "_UpdateSample();";

            if (!this.Page.IsPostBack)
            {
                LoadValues();
            }
        }

        protected void LoadValues()
        {
            string pageName = m_userSettings["[SETTINGS]ExportImagePagePrefix"];
            // Only a missing setting uses the localized default prefix. A stored empty prefix
            // stays empty.
            if (pageName == null)
                pageName = Obnevio.WebAccess.Resources.StringTable.GetString("ExportImagePagePrefix_DEFAULT");

            PagePrefixInput.Value = pageName;

            int pageLength = 4;
            string pageLengthString = m_userSettings["[SETTINGS]ExportImagePageNumberLength"];
            if (pageLengthString != null)
                int.TryParse(pageLengthString, out pageLength);

            PageNumberLengthInput.Value = pageLength.ToString();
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
