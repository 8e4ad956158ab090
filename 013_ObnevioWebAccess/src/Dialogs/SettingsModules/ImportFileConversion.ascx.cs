/*
 * Shows the user's list of file extensions for import conversion. On the first request, it reads
 * [OPTIONS]ImportConversionList from the supplied settings and puts the comma-separated text into
 * a hidden field for client-side use. A built-in list is used when the setting is missing.
 * UserSettings must be assigned before that first load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class ImportFileConversion : System.Web.UI.UserControl
    {
        protected string hDirection;
        Common.UserSettings.UserSettings m_userSettings;
        protected HtmlInputHidden ExtensionsList;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            hDirection = Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

            if (!Page.IsPostBack)
            {
                LoadValues();
            }
        }

        protected void LoadValues()
        {
            string extensionStr = m_userSettings["[OPTIONS]ImportConversionList"];

            // Only null brings in the built-in list; a stored empty string is kept, leaving no
            // extensions.
            if (extensionStr == null)
            {
                extensionStr = "tif,tiff,bmp,pcx,jpg,jpeg,txt,gif,png";
            }

            ExtensionsList.Value = extensionStr;
        }

        public Common.UserSettings.UserSettings UserSettings
        {
            get { return m_userSettings; }
            set { m_userSettings = value; }
        }

    }
}
