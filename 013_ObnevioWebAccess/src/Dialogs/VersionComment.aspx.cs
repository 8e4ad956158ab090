/*
 * Shows a version comment dialog with only an OK button. It resolves the entry from "i" and "r" to
 * a document, following a shortcut when it points at a document. When the current user has the
 * document checked out under version control, it prefills the comment box with the document's
 * comment; otherwise it uses the lock comment when PLockData reports a lock.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;


namespace Obnevio.WebAccess.Dialogs
{
    public partial class VersionComment : DialogPage
    {

        protected override void OnLoad(EventArgs e)
        {

            OKName = StringTable.GetString("OK");
            OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = false;
            base.OnLoad(e);

            // Int32.Parse throws when "i" is missing or not numeric. This happens after
            // base.OnLoad has already run.
            int entryID = Int32.Parse(Request["i"]);
            string repoName = Request["r"];
            if (!string.IsNullOrEmpty(Request["title"]))
            {
                // A caller-supplied title is HTML-encoded; when none is given, the string table's
                // default title is used.
                this.Page.Title = HttpUtility.HtmlEncode(Request["title"]);
            }
            else
            {
                this.Page.Title = StringTable.GetString("VERSION_COMMENT_TITLE");
            }

            Common.ConnectionManager cm = Common.ConnectionManager.GetConnectionManager(System.Web.HttpContext.Current.Session);
            LFSO91Lib.LFDatabase repository = cm.GetRepositoryByName(repoName);
            LFSO91Lib.ILFEntry entry = (LFSO91Lib.ILFEntry)repository.GetEntryByID(entryID);
            LFDocument doc = null;

            if (entry.EntryType == LFSO91Lib.Entry_Type.eDocument)
            {
                doc = (LFDocument)entry;
            }
            else if (entry.EntryType == LFSO91Lib.Entry_Type.eShortcut)
            {
                LFShortcut sc = (LFShortcut)entry;
                if (sc.EntryReferencedType == LFSO91Lib.Entry_Type.eDocument)
                {
                    doc = (LFDocument)sc.EntryReferenced;
                }
            }

            // Folders, series, and shortcuts to anything other than a document stop here, leaving
            // the comment box as the markup set it.
            if (doc == null)
            {
                return;
            }

            LFVersionControlInfo vci = doc.VersionControlInfo;
            // All three checks must hold for the document's own comment to be used.
            if (vci.IsVersionControlled && vci.IsCheckedOut && vci.IsCheckedOutByMe)
            {
                VersionCommentTB.Text = doc.Comment;
            }
            else
            {
                ILFPLockData pData = doc.PLockData;
                // With no lock, the box is left unchanged.
                if (pData.IsLocked)
                {
                    VersionCommentTB.Text = pData.Comment;
                }

            }

        }
    }
}
