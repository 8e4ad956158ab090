/*
 * Prepares a page-selection dialog for one document, which may be reached through a shortcut. It
 * reads the repository name, entry id and optional version from the request and resolves the
 * document. It then stores the page count of the requested version, or of the current pages, in a
 * hidden field for the client. Any failure switches the dialog to an error view with only a close
 * button.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs
{
    public class PagePickerPage : DialogPage
    {
        protected HtmlForm form1;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl MainForm;
        protected PagePickerCtrl PagePicker;
        protected HiddenField PageCount;

        protected override void OnLoad(System.EventArgs e)
        {
            try
            {
                string repositoryName = Request["r"];
                int entryID = int.Parse(Request["i"]);
                string sVersion = Request["v"];
                int? versionNumber;
                // Only a missing "v" means no version; any value that is supplied must parse as an
                // integer, or the error view is shown.
                if (sVersion != null)
                    versionNumber = int.Parse(sVersion);
                else
                    versionNumber = null;

                // Only accept what we know as a valid repositoryAdapter.
                // This will throw an exception if we pass a bogus repository name.
                ConnectionManager cManager = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                LFSO91Lib.LFDatabase repository = cManager.GetRepositoryByName(repositoryName);
                LFSO91Lib.ILFEntry entry = repository.GetEntryByID(entryID);
                if (entry != null && entry.EntryType == LFSO91Lib.EntryType.ShortcutLink)
                {
                    // A shortcut is replaced by its target. The cast below throws for anything
                    // that is not a document, and that exception lands in the catch.
                    entry = (entry as LFSO91Lib.LFShortcut).EntryReferenced;
                }
                LFSO91Lib.LFDocument doc = (LFSO91Lib.LFDocument)entry;

                // Determine the number of pages.

                LFSO91Lib.LFDocumentPages pages = null;
                // If the document is not version-controlled, the requested version is ignored and
                // the current pages are counted.
                if (versionNumber != null && doc.VersionControlInfo.IsVersionControlled)
                {
                    LFSO91Lib.LFVersionHistory versionHistory = doc.VersionControlInfo.VersionHistory;
                    LFSO91Lib.LFDocumentVersion version = (LFSO91Lib.LFDocumentVersion)versionHistory.get_VersionByNumber(versionNumber.Value);
                    pages = version.Pages;
                }
                else
                {
                    pages = doc.Pages;
                }

                PageCount.Value = pages.Count + "";

                // The OK button and the help link are set only when loading succeeds.
                OKFunc = "OKClick";
                ShowButtons = true;
                ShowCancel = true;
                HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Exporting%20Text.htm");
            }
            catch (Exception ex)
            {
                ErrorMessage.Style["display"] = "";
                MainForm.Style["display"] = "none";

                // The error view hides OK and relabels Cancel as "OK", so the dialog can only be
                // closed.
                OKFunc = null;
                ShowButtons = true;
                ShowOK = false;
                ShowCancel = true;
                HelpFile = null;
                CancelName = Obnevio.WebAccess.Resources.StringTable.GetString("OK");

                ErrorMessage.InnerText = Server.HtmlEncode(ErrorHandler.Standardize(ex).Message);
            }
            finally
            {
                // Runs on both the success path and the error path, after the button properties
                // have been set.
                base.OnLoad(e);
            }
        }
    }
}
