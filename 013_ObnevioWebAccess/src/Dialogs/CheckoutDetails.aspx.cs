/*
 * Shows the check-out details of one document. OnLoad resolves the document from the r and i query
 * parameters, following a shortcut only when it points to a document, and reads its lock data. It
 * fills in the name, full path, lock date, owner and comment. The comment box becomes read-only
 * unless the current user owns the lock and ro is not set.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using Obnevio.WebAccess.Common;
    using Obnevio.WebAccess.Common.Util;
    using Obnevio.WebAccess.Resources;

    public class CheckoutDetails : DialogPage
    {

        public string RepositoryName;
        public int DocID;
        public bool IsReadOnly;

        // Web control references
        protected HtmlForm form1;
        protected HtmlGenericControl DocName;
        protected HtmlGenericControl DocPath;
        protected HtmlGenericControl CheckoutDate;
        protected HtmlGenericControl CheckoutOwner;
        protected HtmlTextArea CommentContent;

        protected override void OnLoad(EventArgs e)
        {
            // Setup the UI
            this.OKName = StringTable.GetString("OK");
            this.OKFunc = "OKClicked";
            this.HelpFile = Configuration.GetHelpUrl("#Check%20In%20Check%20Out.htm");
            base.OnLoad(e);

            // Finish setting up the UI from the parameters
            this.RepositoryName = Request.QueryString["r"];
            this.DocID = Int32.Parse(Request.QueryString["i"]);
            // Only the exact strings "true" and "True" make the dialog read-only; "TRUE", "1" or a
            // missing value do not.
            this.IsReadOnly = (string.Equals(Request.QueryString["ro"], "true")) || (string.Equals(Request.QueryString["ro"], "True"));

            Common.ConnectionManager man = WebAccess.Common.ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
            LFSO91Lib.LFDatabase repo = man.GetRepositoryByName(this.RepositoryName);
            LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)repo.GetEntryByID(this.DocID);
            LFSO91Lib.LFDocument doc = null;
            // Same resolution as in the check-in dialog: any other entry type, or a shortcut to a
            // non-document, leaves doc null.
            if (entry.EntryType == LFSO91Lib.EntryType.etDocument)
            {
                doc = (LFSO91Lib.LFDocument)entry;
            }
            else if (entry.EntryType == LFSO91Lib.EntryType.etShortcut)
            {
                LFSO91Lib.ILFShortcut shortcut = (LFSO91Lib.ILFShortcut)entry;
                if (shortcut.EntryReferencedType == LFSO91Lib.EntryType.etDocument)
                {
                    doc = (LFSO91Lib.LFDocument)shortcut.EntryReferenced;
                }
            }
            LFSO91Lib.ILFPLockData plock = doc.PLockData;

            DocName.InnerText = doc.Name;
            // A backslash is appended to the parent path only when it lacks one, then the name
            // follows. For example, repository "Repo", parent path "\Folder" and name "Report"
            // give "Repo\Folder\" and then "Repo\Folder\Report".
            string path = repo.Name + doc.ParentFolder.FullPath;
            if (!path.EndsWith("\\"))
            {
                path += "\\";
            }
            DocPath.InnerText =  path + doc.Name;
            // The lock date is formatted through DateTimeUtil.GetString rather than DateTime's own
            // formatting.
            CheckoutDate.InnerText = DateTimeUtil.GetString(plock.DateLocked);
            CheckoutOwner.InnerText = plock.OwnerName;
            CommentContent.Value = plock.Comment;

            // Read-only is applied as the HTML readonly attribute plus the Readonly CSS class; the
            // comment text is still written into the page.
            if (!plock.IsOwnedByMe || this.IsReadOnly)
            {
                CommentContent.Attributes["readonly"] = "readonly";
                CommentContent.Attributes["class"] = "Readonly";
            }
        }
    }
}
