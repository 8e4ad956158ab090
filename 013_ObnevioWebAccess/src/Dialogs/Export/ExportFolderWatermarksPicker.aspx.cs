/*
 * Shows a document's icon and repository path and hands its available watermarks to a picker
 * control. On load, the "r" and "i" request values give the repository name and document ID, which
 * are kept in ViewState. The entry, or the document a document shortcut points to, is found, and
 * the connection's effective group watermarks and the document's tag watermarks are passed to the
 * control. Any exception instead hides the main form, shows the standardized error text and leaves
 * a single Cancel button labelled OK, and base OnLoad runs afterwards in either case.
 */
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Controls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using System;
using System.Linq;
using System.Text;




namespace Obnevio.WebAccess.Dialogs.Export
{
    public partial class ExportFolderWatermarksPickerPage : DialogPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl ErrorMessage;
        protected System.Web.UI.HtmlControls.HtmlImage EntryIcon;
        protected System.Web.UI.HtmlControls.HtmlGenericControl tbEntryPath;
        protected System.Web.UI.WebControls.TextBox tbEntryPathTextBox;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MainForm;
        protected System.Web.UI.HtmlControls.HtmlGenericControl WatermarkPanel;
        protected Obnevio.WebAccess.Common.Controls.WatermarksControl2 WatermarksCtrl;
        protected System.Web.UI.WebControls.CheckBox ApplyToAllCB;

        /// <summary>
        /// Kept in ViewState, like DocumentId, so the value survives postbacks.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                return (string)ViewState["repositoryName"];
            }
            set
            {
                ViewState["repositoryName"] = value;
            }
        }

        /// <summary>
        /// Must be set before it is read, because casting a missing ViewState entry to int throws.
        /// </summary>
        public int DocumentId
        {
            get
            {
                return (int)ViewState["documentId"];
            }
            set
            {
                ViewState["documentId"] = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // The error panel starts hidden and is shown again only by the catch block.
                ErrorMessage.Style["display"] = "none";

                OKFunc = "OKClick";
                OKName = StringTable.GetString("NEXT");
                ShowButtons = true;
                HelpFile = "";

                RepositoryName = Request["r"];
                // A missing or non-numeric "i" value makes int.Parse throw, which switches the
                // page to the error view.
                DocumentId = int.Parse(Request["i"]);

                ConnectionManager connectionManager = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                Repository repo = connectionManager.GetRepositoryByNameEx(RepositoryName);
                LFDatabase database = repo.DB;
                LFConnection connection = repo.Conn;

                Obnevio.WebAccess.Common.UserSettings.UserSettings settings = connectionManager.GetUserSettings(database);
                // The box is ticked only when the stored setting is exactly "1"; any other value,
                // or none at all, leaves it clear.
                ApplyToAllCB.Checked = String.Equals(settings["[WEBACCESS]MultiExportApplyAllState"], "1");
                ApplyToAllCB.Text = StringTable.GetString("APPLY_WATERMARKS_TO_ALL_DOCUMENTS");
                ILFEntry entry = database.GetEntryByID(DocumentId);

                //determine if it's a shortcut
                LFDocument doc = null;
                // A document is used as it is; a document shortcut is followed to its target only
                // when that target is itself a document.
                if (entry.EntryType == LFSO91Lib.LFEntryType.leDocument)
                    doc = (LFDocument)entry;

                if (entry.EntryType == LFSO91Lib.LFEntryType.leDocumentShortcut)
                {
                    LFShortcut shortcut = (LFShortcut)entry;
                    if (shortcut.EntryReferencedType == LFSO91Lib.LFEntryType.leDocument)
                        doc = (LFDocument)shortcut.EntryReferenced;
                }

                //the watermarks in these doc
                LFGroupWatermarks groupWatermarks = connection.GetEffectiveWatermarks();
                LFSO91Lib.ILFTagWatermarkListing tagListings = doc.GetTagWatermarks();

                // With neither group watermarks nor tag watermarks there is nothing to pick, so
                // this throws into the error view.
                if (groupWatermarks.Count < 1 && tagListings.RowCount < 1)
                    throw new InvalidConstraintException();

                WatermarksCtrl.tagListings = tagListings;
                WatermarksCtrl.groupWatermarks = groupWatermarks;

                WatermarksCtrl.RepositoryName = RepositoryName;
                WatermarksCtrl.EntryID = DocumentId.ToString();
                WatermarksCtrl.AutoLoadJavascript = false;

                LoadDocInfo(doc);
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
                HelpFile = null;

                CancelName = StringTable.GetString("OK");
                ErrorMessage.InnerText = Server.HtmlEncode(ErrorHandler.Standardize(ex).Message);
            }
            finally
            {
                // Runs after either branch, so base OnLoad sees whichever button settings were set
                // above.
                base.OnLoad(e);
            }
        }

        private void LoadDocInfo(LFDocument doc)
        {
            LFDatabase database = doc.Database;
            EntryIcon.Attributes["src"] = "../../" + EntryHelper.GetIconPathFromEntry(doc.ID, database, Server);
            string entryPath = database.Name + doc.FullPath;
            // The trailing backslash is removed so that the split below does not end in an empty
            // part.
            entryPath = entryPath.TrimEnd('\\');
            tbEntryPathTextBox.Text = entryPath;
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

                // Middle parts are walked from the last one back, and each part with its separator
                // is inserted at index 2, right after the first part and its separator, so the
                // parts end up in their original order.
                for (int i = pathParts.Length - 2; i > 0; i--)
                {
                    charCount += (pathParts[i].Length + 1);
                    // Example: with first part "Repo" (4) and last part "Doc" (3 plus 1),
                    // charCount is 8; a 60-character middle part adds 61 to reach 69, which is not
                    // below 65, so "...\" stands in for it and for every part before it.
                    if (charCount < maxLength)
                    {
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span>\\</span>"));
                        tbEntryPath.Controls.AddAt(2, new LiteralControl("<span style=\"unicode-bidi:embed;\">&lrm;" + HttpUtility.HtmlEncode(pathParts[i]) + "&lrm;</span>"));
                    }
                    else
                    {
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
