/*
 * Sets up the dialog shown when an imported PDF needs a choice between converting it to pages and
 * generating searchable text.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public class PDFImportConflict : DialogPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Literal m_message;
        protected System.Web.UI.WebControls.RadioButtonList m_options;
        protected System.Web.UI.WebControls.ListItem m_genImgsRadioButton;
        protected System.Web.UI.WebControls.ListItem m_genTextRadioButton;

        protected override void OnLoad(EventArgs e)
        {
            m_message.Text = StringTable.GetString("PDF_TEXT_CONFLICT_MESSAGE");
            m_genImgsRadioButton.Text = StringTable.GetString("CONVERT_PDF_TO_LF_PAGES");
            // Conversion is the preselected option; OK and Cancel call the client functions
            // OKClick and CancelClick.
            m_genImgsRadioButton.Selected = true;
            m_genTextRadioButton.Text = StringTable.GetString("GENERATE_SEARCHABLE_TEXT");
            ShowButtons = true;
            ShowOK = true;
            ShowCancel = true;
            OKFunc = "OKClick";
            CancelFunc = "CancelClick";

            base.OnLoad(e);
        }
    }
}
