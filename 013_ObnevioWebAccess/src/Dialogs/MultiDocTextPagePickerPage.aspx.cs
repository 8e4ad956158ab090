/*
 * Sets up a page-range step for one document, or for one of its versions, with its icon and path
 * shown. The "r", "i" and optional "v" request values choose the repository, entry and version;
 * the page count is stored in a hidden field and used as the picker's default range. Any exception
 * switches the page to an error view with a single Cancel button labelled OK. In the finally
 * block, after base OnLoad, a script sets the browser title to a position such as "[2/5]" when
 * both index values parse.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using System;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class MultiDocTextPagePickerPage : DialogPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected System.Web.UI.HtmlControls.HtmlImage EntryIcon;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tbEntryPath;
        protected System.Web.UI.WebControls.TextBox tbEntryPathTextBox;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MainForm;
        protected PagePickerCtrl PagePicker;
        protected System.Web.UI.WebControls.CheckBox ApplyToAllCB;
        protected System.Web.UI.WebControls.HiddenField PageCount;
        protected System.Web.UI.WebControls.Literal SetDocTitle;

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                string repoName = Request["r"];
                int entryId = int.Parse(Request["i"]);
                string versionNumber = Request["v"];

                // Stays null when "v" is missing or empty; a non-numeric value throws and leads to
                // the error view.
                int? versionNumberInt = null;
                if (!String.IsNullOrEmpty(versionNumber))
                {
                    versionNumberInt = int.Parse(versionNumber);
                }

                // Connect to the Repository to open up the document
                ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                LFDatabase database = connectionManager.GetRepositoryByName(repoName);

                // The cast expects a document; any other entry type throws here and the error view
                // is shown.
                LFDocument doc = (LFDocument)database.GetEntryByID(entryId);
                LFDocumentPages pages = null;
                ILFDocumentVersion revision = null;
                // A version's pages are used only when a version was asked for and the document is
                // version controlled; otherwise the current pages are used, even if "v" was given.
                if (versionNumberInt != null && doc.VersionControlInfo.IsVersionControlled)
                {
                    ILFVersionHistory versionHistory = doc.VersionControlInfo.VersionHistory;
                    revision = versionHistory.get_VersionByNumber(versionNumberInt.Value);
                    pages = revision.Pages;
                }
                else
                {
                    pages = doc.Pages;
                }

                Obnevio.WebAccess.Common.UserSettings.UserSettings settings = connectionManager.GetUserSettings(database);
                ApplyToAllCB.Checked = String.Equals(settings["[WEBACCESS]MultiExportApplyAllState"], "1");
                ApplyToAllCB.Text = StringTable.GetString("APPLY_SETTINGS_TO_ALL_DOCUMENTS");

                // Example: a 12-page document stores "12" in PageCount and gets a default range of
                // "1-12"; a document with no pages gets "1-0".
                int PageTotal = pages.Count;
                PageCount.Value = PageTotal.ToString();
                PagePicker.DefaultPageRange = "1-" + PageTotal.ToString();

                // revision is null unless a version was loaded above, and LoadDocInfo adds the
                // version number to the path only in that case.
                LoadDocInfo(doc, revision);

                OKFunc = "OKClick";
                OKName = "Next";
                ShowButtons = true;
                ShowCancel = false;
                HelpFile = Configuration.GetHelpUrl("#Exporting%20Text.htm");
            }
            catch (Exception ex)
            {
                ErrorMessage.Style["display"] = "";
                MainForm.Style["display"] = "none";

                // With OKFunc cleared and OK hidden, Cancel, relabelled "OK" below, is the only
                // way to close the dialog.
                OKFunc = null;
                ShowButtons = true;
                ShowOK = false;
                ShowCancel = true;
                HelpFile = Configuration.GetHelpUrl("#Exporting%20Text.htm");

                CancelName = StringTable.GetString("OK");
                ErrorMessage.InnerText = Server.HtmlEncode(ErrorHandler.Standardize(ex).Message);
            }
            finally
            {
                // Because this is the finally block, the title script below is added even after an
                // error.
                base.OnLoad(e);

                string curIdx = Request["curIndex"];
                string totalIdx = Request["totalIndex"];
                int visibleIndex;
                int totalCount;
                // The raw index strings are put into the script only after both have parsed as
                // integers.
                if (int.TryParse(curIdx, out visibleIndex) && int.TryParse(totalIdx, out totalCount))
                {
                    string sendScript = string.Format("document.title = '{0} [{1}/{2}]';",
                        StringTable.GetString("EXPORT_ZIP_PICKER_PAGE_TITLE"),  //Export Page
                        curIdx,     //current index right now in which it is pointing to
                        totalIdx);  //total amount of documents being exported at the moment
                    // The script is wrapped in script tags and output through the Literal control.
                    SetDocTitle.Text = String.Format("{0}{1}{2}", "<script>", sendScript, "</script>");
                }
            }
        }

        private void LoadDocInfo(LFDocument doc, ILFDocumentVersion version)
        {
            LFDatabase database = doc.Database;
            EntryIcon.Attributes["src"] = "../../" + EntryHelper.GetIconPathFromEntry(doc.ID, database, Server);
            string entryPath = database.Name + doc.FullPath;
            entryPath = entryPath.TrimEnd('\\');
            if (version != null)
            {
                // When a version was loaded, the path and the version number are combined through
                // a localized format string before the path is shown or split.
                entryPath = String.Format(StringTable.GetString("DOC_NAME_AND_REV_FORMATTER"), entryPath, version.VersionNumber);
            }
            tbEntryPathTextBox.Text = entryPath;
            // The split uses the text box's value, so it includes the version text added above.
            string[] pathParts = tbEntryPathTextBox.Text.Split('\\');
            // For right-to-left text with at least two parts, the text box is hidden and the path
            // is rebuilt as separately embedded segments; otherwise the text box shows the full
            // path and tbEntryPath is hidden.
            if (StringTable.GetString("_DIRECTION") == "rtl" && pathParts.Length > 1)
            {
                int maxLength = 65;  //Maximum length of path allowed.

                tbEntryPathTextBox.Visible = false;
                int charCount = 0;

                //Add first part of the path to the control.
                tbEntryPath.Controls.Add(new LiteralControl("<nobr><span style=\"unicode-bidi:embed;\">&lrm;" +
                    HttpUtility.HtmlEncode(pathParts[0]) + "&lrm;</span>"));
                // The first and last parts are always shown, and charCount counts their characters
                // plus one separator.
                charCount += pathParts[0].Length;

                tbEntryPath.Controls.Add(new LiteralControl("<span >\\</span>"));

                tbEntryPath.Controls.Add(new LiteralControl("<span style=\"unicode-bidi:embed;\">&lrm;" +
                        HttpUtility.HtmlEncode(pathParts[pathParts.Length - 1]) + "&lrm;</span></nobr>"));
                charCount += pathParts[pathParts.Length - 1].Length + 1;

                // Walking backwards and inserting each part with its separator at index 2, right
                // after the first part and its separator, keeps the middle parts in their original
                // order.
                for (int i = pathParts.Length - 2; i > 0; i--)
                {
                    charCount += (pathParts[i].Length + 1);
                    // Example: with parts "Repo", "A", "B", "Doc", charCount is 8, then 10 after
                    // "B" and 12 after "A", both below 65, so the full path "Repo\A\B\Doc" is
                    // shown.
                    if (charCount < maxLength)
                    {
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span>\\</span>"));
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span style=\"unicode-bidi:embed;\">&lrm;" + HttpUtility.HtmlEncode(pathParts[i]) + "&lrm;</span>"));
                    }
                    else
                    {
                        // Once the limit is reached, "...\" stands in for this part and for every
                        // earlier middle part.
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span>...\\</span>"));
                        break;
                    }

                }
            }
            else
            {
                tbEntryPath.Visible = false;
            }
        }
    }
}
