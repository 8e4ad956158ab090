/*
 * Prepares the check-out dialog for one document. OnLoad reads the repository name and id from the
 * query string, looks the entry up through the session's connection manager and follows a shortcut
 * to its target. It then sets the dialog buttons and help before calling base.OnLoad. Afterwards
 * it titles the page with the document name and chooses which controls to show, depending on
 * whether the document has an electronic file.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs
{
    public class CheckOutDocPage : SingleEntryDialogPage
    {
        /// <summary>
        /// These defaults hold only until OnLoad replaces them from the r and i query parameters.
        /// </summary>
        protected string RepositoryName = "";
        protected Int32 DocumentID = -1;

        // Controls
        protected HtmlForm form1;
        protected HtmlGenericControl IconAndName;
        protected TextBox CommentsTB;
        protected CheckBox OpenFileCheckbx;
        protected HtmlGenericControl CheckoutInstructions;

        protected override void OnLoad(EventArgs e)
        {
            //Reset the Local values:
            this.RepositoryName = Request.QueryString["r"];
            this.DocumentID = Int32.Parse(Request.QueryString["i"]);

            Common.Util.WebAccessSession wa_session = WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase repo = wa_session.ConnectionManager.GetRepositoryByName(this.RepositoryName);

            //Must load everything AFTER the RepoName and DocID is determined.
            this.Entry = repo.GetEntryByID(DocumentID) as LFSO91Lib.ILFEntry;
            this.IconContainer = IconAndName;
            // A shortcut is replaced by the entry it references, so the title and controls
            // describe the target. When the final entry is not an ILFDocument, doc is null.
            if (Entry.EntryType == LFSO91Lib.EntryType.etShortcut)
                Entry = (LFSO91Lib.ILFEntry)((LFSO91Lib.ILFShortcut)(Entry as LFSO91Lib.LFShortcut)).EntryReferenced;
            LFSO91Lib.ILFDocument doc = Entry as LFSO91Lib.ILFDocument;

            // DIALOG PROPERTIES:
            this.OKName = Resources.StringTable.GetString("CHECK_OUT");
            this.OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;
            this.HelpFile = Common.Configuration.GetHelpUrl("#Check%20In%20Check%20Out.htm");
            base.OnLoad(e);

            // AFTER DIALOG STUFF: Page Properties, etc:
            this.Page.Title = String.Format(
                Obnevio.WebAccess.Resources.StringTable.GetString("CHECK_OUT_DOCUMENT_FORMATTER"),
                doc.Name);

            if (doc.ElectFileSize > 0)  // if this is an e-doc
            {
                // For an electronic document the instructions are shown and the open-for-editing
                // checkbox is hidden with display:none.
                CheckoutInstructions.Visible = true;
                OpenFileCheckbx.Style.Add(HtmlTextWriterStyle.Display, "none");
            }
            else
            {
                CheckoutInstructions.Visible = false;
                OpenFileCheckbx.Text = Obnevio.WebAccess.Resources.StringTable.GetString("OPEN_DOC_FOR_EDITING_PROMPT");

                // For a document without an electronic file the checkbox is labelled and shown,
                // unless he is yes/true/one, which hides it the same way.
                if (Common.StringUtil.IsYesTrueOrOne(Request.QueryString["he"]))
                    OpenFileCheckbx.Style.Add(HtmlTextWriterStyle.Display, "none");
            }
        }
    }
}
