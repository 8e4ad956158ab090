/*
 * Shows three PDF import options as check boxes in a settings module. Their captions come from the
 * string table, and their checked states come from the UserSettings object that the host assigns.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;

using Obnevio.WebAccess.Common;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

using Obnevio.WebAccess.Controls;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public partial class ImportPDF : System.Web.UI.UserControl
    {
        protected override void OnLoad(EventArgs e)
        {
            
            base.OnLoad(e);

            // The captions are set on every request. The checked states are set only on the first
            // request, so values posted back by the user are not overwritten.
            ConvertPdfToLFPagesCheck.Text = StringTable.GetString("CONVERT_PDF_TO_LF_PAGES");
            IncludePdfAnnotationsCheck.Text = StringTable.GetString("INCLUDE_PDF_ANNOTATIONS");
            ConvertPdfAnnotationsCheck.Text = StringTable.GetString("CONVERT_PDF_ANNOTATIONS");


            if (!IsPostBack)
            {
                LoadValues();
            }
        }


        protected void LoadValues()
        {
            // The match is ordinal and case-sensitive, so "yes", an empty value or a missing value
            // all leave the box unchecked.
            ConvertPdfToLFPagesCheck.Checked = String.Equals(m_userSettings["[SETTINGS]ImportPDFPages"], "Yes");
            IncludePdfAnnotationsCheck.Checked = String.Equals(m_userSettings["[SETTINGS]IncludePDFAnnots"], "Yes");
            ConvertPdfAnnotationsCheck.Checked = String.Equals(m_userSettings["[SETTINGS]ImportPDFAnnots"], "Yes");

        }


        private UserSettings m_userSettings;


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
