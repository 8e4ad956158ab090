/*
 * Asks whether to start version tracking, with Yes/No buttons mapped to client handlers. It
 * HTML-encodes the repository from the query string and splits the id list. When more than one id
 * is given, it hides the open-for-editing option. The title and checkbox texts are set after the
 * base load runs.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public class StartTrackingVersionConfirm : DialogPage
    {
        private string m_repository = string.Empty;
        public string[] idList;
        protected HtmlForm form1;
        protected HtmlGenericControl divOpenDoc;
        protected CheckBox OepnDocumentForEdit;
        protected CheckBox cbDoNotDisplayAgain;

        protected override void OnLoad(EventArgs e)
        {
            this.OKFunc = "YesClick";
            this.OKName = StringTable.GetString("BOOLEAN_TRUE");            
            this.CancelFunc = "NoClick";
            this.CancelName = StringTable.GetString("BOOLEAN_FALSE");
            this.ShowButtons = true;
            this.ShowCancel = true;
            this.HelpFile = Common.Configuration.GetHelpUrl("#Versioning%5FStartTracking.htm");

            // Encoded once here, so markup reading Repository receives the HTML-encoded form.
            m_repository = Server.HtmlEncode(Request.QueryString["r"]);
            // A missing or empty "i" gives an empty list rather than one empty id. For example,
            // "4,9" gives two ids and hides the open-document option.
            idList = string.IsNullOrEmpty(Request["i"]) ? new string[0] : Request["i"].Split(",".ToCharArray());
            if (idList.Length > 1)
            {
                this.divOpenDoc.Style.Add(System.Web.UI.HtmlTextWriterStyle.Display, "none");
            }
                        
            base.OnLoad(e);
            this.Page.Title = StringTable.GetString("ENABLE_VERSIONING");
            this.OepnDocumentForEdit.Text = StringTable.GetString("OPEN_DOC_FOR_EDITING_PROMPT");
            this.cbDoNotDisplayAgain.Text = StringTable.GetString("DO_NOT_SHOW_DIALOG_AGAIN");
        }

        public string Repository
        {
            get { return m_repository; }
        }
    }
}
