/*
 * Runs the dialog that records a new version of a document, following a shortcut to its target.
 * The first request copies the entry id, repository, optional upload token and item count from the
 * query into the page and prefills the version comment. The OK action later posts back through a
 * hidden submit button. With no upload token the document is checked in as a new version and
 * labels are applied to it; with a token, an import task is started instead. Results reach the
 * client through ObjectValueToSet, an overwrite-confirm script, or ErrorScript when a step throws.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Runtime.InteropServices;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Controls;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class NewVersion : DialogPage
    {
        /// <summary>
        /// Doubled braces are literal braces for string.Format. The slots are the confirm text, the
        /// hidden field's client id and the OK function name; if the user confirms, the script sets
        /// the field to '1' and calls that function again.
        /// </summary>
        const string kConfirmOverrideScriptFormat = @"dojo.addOnLoad(function(){{if(confirm('{0}')){{dojo.byId('{1}').value='1';{2}();}}}});";
        const string kConfirmOverrideScriptKey = "confirmOverride";

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected Label LblHint;
        protected VersionDetailsEditor VersionDetailsEditor;
        protected CheckBox ChkApplyToAll;
        protected HtmlInputHidden BoolOverrideLabel;
        protected Button SubmitButton;

        /// <summary>
        /// Kept in ViewState so it survives postbacks. Reading it before it has been set throws,
        /// because ViewState["id"] is then null.
        /// </summary>
        public int Id
        {
            get
            {
                return int.Parse(ViewState["id"].ToString());
            }
            set
            {
                ViewState["id"] = value;
            }
        }

        public string Repository
        {
            get
            {
                return ViewState["Repository"].ToString();
            }
            set
            {
                ViewState["Repository"] = value;
            }
        }

        /// <summary>
        /// Not kept in ViewState, so it is set only on the first request and stays 0 on postbacks.
        /// </summary>
        public int Count
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the "t" query value was absent, which sends the submit down the path without
        /// import.
        /// </summary>
        public string UploadToken
        {
            get
            {
                return ViewState["Token"] as string;
            }
            set
            {
                ViewState["Token"] = value;
            }
        }

        public string ErrorScript
        {
            get
            {
                return m_errorScript;
            }
        }

        // Get's the document we're editing
        private LFDocument GetDocument()
        {
            // Follows one level of shortcut to the referenced entry. If the target is not an
            // LFDocument, the final cast yields null.
            LFEntry entry = Common.ConnectionManager.GetConnectionManager(Session).GetRepositoryByName(Repository).GetEntryByID(Id) as LFEntry;
            if (entry.EntryType == Entry_Type.ETYPE_SHORTCUT)
            {
                entry = (entry as LFShortcut).EntryReferenced as LFEntry;
            }
            return entry as LFDocument;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The submit button stays in the page but is hidden. The handler is attached on every
            // load because ASP.NET raises postback click events after Load.
            SubmitButton.Style[HtmlTextWriterStyle.Display] = "none";
            SubmitButton.Click += SubmitButton_Click;

            ShowButtons = true;
            OKName = StringTable.GetString("OK");
            CancelName = StringTable.GetString("CANCEL");
            OKFunc = "OKClick";
            Title = StringTable.GetString("NEW_VERSION");
            ChkApplyToAll.Text = StringTable.GetString("APPLY_TO_ALL");

            if (!IsPostBack)
            {
                // The i, r and t values are read from the query only on the first request, and
                // later postbacks get them from ViewState. A missing i or r throws here.
                Id = int.Parse(Request["i"].ToString());
                Repository = Request["r"].ToString();
                UploadToken = Request["t"];
                // A non-numeric l throws from Convert.ToInt32. The apply-to-all box is shown only
                // when Count exceeds 1: l=3 shows it, while l=1 or an empty l hides it.
                Count = string.IsNullOrEmpty(Request["l"]) ? 0 : System.Convert.ToInt32(Request["l"].ToString());
                if (Count > 1)
                {
                    ChkApplyToAll.Style[HtmlTextWriterStyle.Display] = "";
                }
                else
                {
                    ChkApplyToAll.Style[HtmlTextWriterStyle.Display] = "none";
                }

                LFDocument doc = GetDocument();
                LFVersionControlInfo versionControlInfo = doc.VersionControlInfo;
                if (!versionControlInfo.IsVersionControlled)
                {
                    LblHint.Text = StringTable.GetString("PROVIDE_COMMENT_FOR_INITIAL_VERSION");
                }
                else
                {
                    LblHint.Text = "";
                }
                Title = string.Format("{0} - {1} ", StringTable.GetString("NEW_VERSION"), doc.Name);
                // A versioncomment query value takes precedence. Otherwise the comment of a
                // persistent lock, if one exists, prefills the editor.
                string versionComment = Request.QueryString["versioncomment"];
                if (string.IsNullOrEmpty(versionComment))
                {
                    LFPLockData doLock = doc.PLockData;
                    if (doLock.IsLocked)
                    {
                        VersionDetailsEditor.Comment = doLock.Comment;
                    }
                }
                else
                {
                    VersionDetailsEditor.Comment = versionComment;
                }
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Releases a persistent lock owned by the current user, then creates the version either by
        /// check-in or by import. Afterwards it clears the document comment, and any failure of
        /// that clearing is ignored so it cannot turn a created version into an error.
        /// </summary>
        private void SubmitButton_Click(object sender, EventArgs e)
        {
            LFDocument doc = null;
            try
            {
                doc = GetDocument();
                LFPLockData doLock = doc.PLockData;
                if (doLock.IsLocked && doLock.IsOwnedByMe)
                {
                    doLock.IsLocked = false;
                    doLock.Update();
                }
                string timestamp = doc.Comment;

                LFVersionControlInfo versionControlInfo = doc.VersionControlInfo;
                if (UploadToken == null) //new version wasn't imported
                {
                    CreateNewVersionWithoutImport(versionControlInfo);
                }
                else
                {
                    CreateNewVersionAndImport(versionControlInfo, UploadToken);
                }
                try
                {
                    doc.Comment = "";
                    doc.Update();
                }
                catch (System.Exception)
                {

                }
            }
            catch (Exception ex)
            {
                // handle specific cases correctly
                if (ex is COMException)
                {
                    int lfError = ErrorHandler.ConvertToLfError((ex as COMException).ErrorCode);
                    // These converted error codes go to the lost-connection handler with OKClick
                    // as callback. The repository name is escaped for the JS string
                    // literal.
                    if (lfError == 772 ||
                        lfError == 790 ||
                        lfError == 9037)
                    {
                        m_errorScript = string.Format(@"
                            <script>
                                waWindow.Obnevio.Exception.lostConnectionFunc('{0}', function() {{ OKClick(); }})
                            </script>", EncodeJsStringContent(Repository));

                        return;
                    }
                }
                // Any other failure becomes a JavaScript alert carrying the standardized message,
                // escaped for a double-quoted string.
                Exception e3 = ErrorHandler.Standardize(ex);
                m_errorScript = string.Format("<script>alert(\"{0}\");</script>", Common.StringUtil.JsEscape(e3.Message));
            }
        }

        /// <summary>
        /// Writes the editor's comment onto the document and then versions it. An unversioned
        /// document is put under version control; otherwise the document is checked out if needed
        /// and checked in. If another user holds the checkout, the method returns without setting
        /// Closed or the result object.
        /// </summary>
        private void CreateNewVersionWithoutImport(LFVersionControlInfo versionControlInfo)
        {
            string[] v = VersionDetailsEditor.Labels;
            // A non-empty hidden value means the user agreed in the confirm script to overwrite
            // labels.
            bool overwriteLabel = (!String.IsNullOrEmpty(BoolOverrideLabel.Value));

            try
            {
                LFDocument doc = versionControlInfo.Document;
                doc.Comment = VersionDetailsEditor.Comment;
                doc.Update();
            }
            catch (Exception ex)
            {
                // If saving the comment fails, the dialog stays open with the message and nothing
                // about versioning changes.
                VersionDetailsEditor.CommentErrorMessage = ex.Message;
                Closed = false;
                return;
            }

            if (!versionControlInfo.IsVersionControlled)
            {
                versionControlInfo.PutUnderVersionControl();
            }
            else
            {
                if (!versionControlInfo.IsCheckedOut)
                {
                    versionControlInfo.CheckOut();
                }
                else if (!versionControlInfo.IsCheckedOutByMe)
                {
                    return;
                }
                versionControlInfo.CheckIn(0);
            }

            LFVersionHistory history = versionControlInfo.VersionHistory;
            // The entry at index Count is treated as the newest version, the one just created.
            LFDocumentVersion myVersion = history[history.Count];

            VersionDetailsUpdater u = new VersionDetailsUpdater(myVersion);
            // A duplicate-label error reported through LabelErr also closes the dialog as a
            // success.
            if (u.Update(v, null, overwriteLabel) || u.LabelErr == LFError.ERR_DUPLICATE_VERSION_LABEL)
            {
                Closed = true;

                if (ChkApplyToAll.Checked)
                {
                    string comment = EncodeJsStringContent(VersionDetailsEditor.Comment);
                    string v2 = "";
                    // first becomes true after the first label is written, so a comma comes before
                    // every later label: labels a and b give Labels: ["a","b"].
                    bool first = false;
                    foreach (string i in v)
                    {
                        if (first) v2 += ",";
                        v2 += "\"" + EncodeJsStringContent(i) + "\"";
                        first = true;
                    }
                    ObjectValueToSet = "{ succeed: true, applyToAll:true, Comment: \"" + comment + "\", Labels: [" + v2 + "]}";
                }
                else
                {
                    ObjectValueToSet = "{ succeed: true, applyToAll:false }";
                }
                UpdateInitializeScript();
            }
            else
            {
                Closed = false;
                if (u.LabelErrMsg != null)
                {
                    VersionDetailsEditor.LabelsErrorMessage = u.LabelErrMsg;
                }
                if (u.CommentErrMsg != null)
                {
                    VersionDetailsEditor.CommentErrorMessage = u.CommentErrMsg;
                }
                // A duplicate label asks the user to confirm; if they agree, the form is submitted
                // again with BoolOverrideLabel set.
                if (u.DupLabel)
                {
                    AddConfirmOverwriteScript();
                }
            }
        }

        /// <summary>
        /// Puts an unversioned document under version control before checking labels, so this
        /// happens even when the check then asks for confirmation. With consent, or with no label
        /// used by another version, it starts an ImportTask for the upload token and returns the
        /// task id to the client as { t: '&lt;id&gt;' }.
        /// </summary>
        private void CreateNewVersionAndImport(LFVersionControlInfo versionControlInfo, string uploadToken)
        {
            if (!versionControlInfo.IsVersionControlled)
            {
                versionControlInfo.PutUnderVersionControl();
            }

            string[] v = VersionDetailsEditor.Labels;
            if (GetOverwriteLabels() || !VersionDetailsUpdater.LabelExistsInAnotherVersion(v, versionControlInfo.VersionHistory))
            {
                ImportParameters importParameters = new ImportParameters();
                importParameters.NewVersionEntryId = versionControlInfo.Document.ID;
                importParameters.VersionComment = VersionDetailsEditor.Comment;
                importParameters.VersionLabel = v;
                importParameters.Handle = uploadToken;

                ImportTask importTask = new ImportTask(importParameters);
                string taskId = importTask.Start();

                Closed = true;
                ObjectValueToSet = string.Format("{{ t: '{0}' }}", taskId);
                UpdateInitializeScript();
            }
            else
            {
                AddConfirmOverwriteScript();
            }
        }

        private static string EncodeJsStringContent(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'")
                .Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t")
                .Replace("<", "\\u003c").Replace(">", "\\u003e").Replace("&", "\\u0026")
                .Replace("\u2028", "\\u2028").Replace("\u2029", "\\u2029");
        }

        private bool GetOverwriteLabels()
        {
            return !String.IsNullOrEmpty(BoolOverrideLabel.Value);
        }

        private void AddConfirmOverwriteScript()
        {
            string scriptEcma = string.Format(kConfirmOverrideScriptFormat, HttpUtility.JavaScriptStringEncode(StringTable.GetString("CONFIRM_OVERRIDE_VERSION_LABEL")), BoolOverrideLabel.ClientID, OKFunc);
            // The fixed key registers at most one such block per request.
            ClientScript.RegisterClientScriptBlock(GetType(), kConfirmOverrideScriptKey, scriptEcma, true);
        }

        private string m_errorScript = string.Empty;
    }
}
