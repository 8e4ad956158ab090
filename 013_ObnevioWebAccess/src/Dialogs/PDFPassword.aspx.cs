/*
 * Runs the dialog that asks for the password of an encrypted PDF during an import. OnLoad reads
 * the import id, an optional warning message and a hideContinue flag from the query string, and
 * the submit button restarts that import with the typed password.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Dialogs;


namespace Obnevio.WebAccess.Dialogs
{
	public class PDFPassword : DialogPage
	{
        protected Nullable<int> m_importID;
        private bool m_hideContinue;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Literal prompt;
        protected System.Web.UI.HtmlControls.HtmlInputPassword PasswordBox;
        protected System.Web.UI.WebControls.Label warningMsg;
        protected System.Web.UI.HtmlControls.HtmlInputButton SubmitButton;

		protected override void OnLoad(EventArgs e)
		{
			this.Title = StringTable.GetString("PDF_ENCRYPTED");
			prompt.Text = StringTable.GetString("ENTER_PDF_PASSWORD_PROMPT");
            
            // The m text is HTML-encoded before display, and the plain "Password needed" message
            // is not shown as a warning.
            string warning = HttpUtility.HtmlEncode(Request.QueryString["m"]);
            
            if (!String.IsNullOrEmpty(warning) && !String.Equals(warning, "Password needed"))
            {
                warningMsg.Text = warning;
            }

            string importIDstring = Request.QueryString["id"];

            try
            {
                // A missing or non-numeric id leaves m_importID null, and the submit button then
                // does nothing.
                m_importID = Int32.Parse(importIDstring);
            }
            catch
            {
                m_importID = null;
            }

            m_hideContinue = StringUtil.IsYesTrueOrOne(Request.QueryString["hideContinue"]);
            
            this.ShowButtons = true;
            this.ShowOK = true;
            this.ShowCancel = true;
			this.OKFunc = "OKClick";
			this.CancelFunc = "CancelClick";

			base.OnLoad(e);
		}

        /// <summary>
        /// Returns a CSS display value: "none" when hideContinue was yes, true or one, otherwise an
        /// empty string.
        /// </summary>
        public string HideContinue
        {
            get { 
                if (!m_hideContinue)
                    return "";
                return "none";
            }
        }


        protected void SubmitButton_ServerClick(object sender, EventArgs e)
        {
            if (m_importID.HasValue)
            {
                // Restarts the pending import identified by the query id, passing the password
                // typed into the box.
                Common.PdfImporterManager.Instance.Restart(m_importID.Value, PasswordBox.Value);
            }
            
        }
	}
}
