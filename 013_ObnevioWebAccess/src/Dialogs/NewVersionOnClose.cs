/*
 * Handles closing a document and asks whether to create a new version. On first load, request
 * values are copied into view state; the work then happens in the hidden submit button's click
 * handler on postback. Without a new version, it locks the document if it has no lock and reports
 * success. With a new version, it temporarily puts the editor's comment on the document and either
 * updates the checked-out latest version or adds a new version with the editor's labels. It then
 * restores the document's earlier comment and unlocks or closes the entry. A duplicate label
 * registers a confirm-and-resubmit script; other errors become an alert script exposed through
 * ErrorScript.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Controls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Dialog that is fetched when a document is closed.
    /// </summary>
    public class NewVersionOnClose : DialogPage
    {
        /// <summary>
        /// {0} is the encoded confirmation text, {1} the hidden override field's client id and {2}
        /// the OK function; doubled braces are literal braces under string.Format.
        /// </summary>
        private const string kConfirmOverrideScriptFormat = "dojo.addOnLoad(function(){{" +
                                                            "if(confirm('{0}')){{" +
                                                                "dojo.byId('{1}').value='1';" +
                                                                "{2}();" +
                                                            "}}" +
                                                        "}});";

        private const string kConfirmOverrideScriptKey = "confirmOverride";

        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected RadioButton DoNotCreateVersion;
        protected RadioButton CreateVersion;
        protected VersionDetailsEditor VersionDetailsEditor;
        protected HtmlInputHidden BoolOverrideLabel;
        protected Button SubmitButton;

        /// <summary>
        /// Stays empty unless the click handler caught an exception; then it holds a script tag
        /// that alerts the message.
        /// </summary>
        string m_errorScript = string.Empty;
        
        /// <summary>
        /// Id, Repository and UnlockOnly live in view state so they survive postbacks. Their
        /// getters throw if read before the first load stored them.
        /// </summary>
        public int Id
        {
            set { this.ViewState["id"] = value; }
            get { return int.Parse(this.ViewState["id"].ToString()); }
        }

        public string Repository
        {
            set { this.ViewState["Repository"] = value; }
            get { return this.ViewState["Repository"].ToString(); }
        }

        public bool UnlockOnly
        {
            set { this.ViewState["UnlockOnly"] = value; }
            get { return (bool)this.ViewState["UnlockOnly"]; }
        }
        
        public string ErrorScript
        {
            get { return m_errorScript; }
        }

        protected override void OnLoad(EventArgs e)
        {
            SubmitButton.Style[HtmlTextWriterStyle.Display] = "none";
            // The handler is attached on every load because ASP.NET raises the postback Click
            // event after Load.
            SubmitButton.Click += SubmitButton_Click;

            this.ShowButtons = true;
            this.ShowCancel = false;
            this.HideCloseButton = true;
            this.OKName = StringTable.GetString("OK");
            this.CancelName = StringTable.GetString("CANCEL");
            this.OKFunc = "OKClick";
            
            if (!IsPostBack)
            {
                Id = Int32.Parse(Request["i"].ToString());
                Repository = Request["r"].ToString();
                // Any non-empty UnlockOnly value counts as true.
                UnlockOnly = !string.IsNullOrEmpty(Request["UnlockOnly"]);
            }
            
            // Don't create a new version
            DoNotCreateVersion.Checked = true;

            base.OnLoad(e);
        }

        private void SubmitButton_Click(object sender, EventArgs e)
        {
            LFDocument doc = null;
            string editComment = null;
            try
            {
                LFDatabase database = ConnectionManager.GetConnectionManager(Session).GetRepositoryByName(Repository);

                // If the document has no lock, one is set with an empty comment and success is
                // reported. If it is already locked, nothing changes and Closed keeps its current
                // value.
                if (CreateVersion.Checked == false)
                {
                    doc = (LFDocument) database.GetEntryByID(Id);
                    LFPLockData pLockData = doc.PLockData;
                    
                    if (pLockData.IsLocked == false)
                    {
                        pLockData.IsLocked = true;
                        pLockData.Comment = "";
                        pLockData.Update();
                        Closed = true;
                        ObjectValueToSet = "{ succeed: true }";
                        UpdateInitializeScript();
                    }
                }
                else
                {
                    WebAccessSession webaccessSession = WebAccessSession.GetSessionObject();
                    doc = (LFDocument)webaccessSession.OpenEntries.OpenEntry(Repository, Id,
                             OpenOption.Default, ShortcutOption.Default);
                
                    //store edit comment prior to calling CreateNewVersion because we don't want to save it as the new version's comment
                    editComment = doc.Comment;
                    doc.Comment = VersionDetailsEditor.Comment;
                    doc.Update();

                    LFVersionControlInfo ctrlInfo = doc.VersionControlInfo;
                    // CreateNewVersion sets Closed, which decides below whether the entry is
                    // unlocked or closed.
                    CreateNewVersion(ctrlInfo);

                    // Restore the original comment so we don't mess up the edit comment that was made by the user
                    if (doc != null)
                    {
                        doc.Comment = editComment;
                        doc.Update();
                    }

                    // False means a label conflict or a refused update, so the entry stays open
                    // for another attempt.
                    if (Closed)
                    {
                        try
                        {
                            
                            if (UnlockOnly)
                            {
                                // In this case, we only want to unlock the document and not close out of the applet
                                ILFEntry entry = null;
                                try
                                {
                                    entry = webaccessSession.OpenEntries.OpenEntry(Repository, Id,
                                             OpenOption.Default, ShortcutOption.Default);
                                }
                                catch (Exception)
                                {
                                    // If we can't open the entry, this indicates that it has already closed automatically
                                }

                                // Only unlock the entry if it hasn't already closed
                                if (entry != null && entry.LockType != Lock_Type.OBJ_NOLOCK)
                                {
                                    entry.UnlockObject();
                                }
                            }
                            else 
                            {
                                // Active pages are cleared before the document itself is closed.
                                webaccessSession.ClearActivePages();
                                // Close the document
                                webaccessSession.OpenEntries.Close(Repository, Id);
                            }
                        }
                        catch (Exception ex)
                        {
                            // This rethrow is caught by the outer handler below and turned into
                            // the alert script.
                            throw ErrorHandler.Standardize(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Exception standardEx = ErrorHandler.Standardize(ex);
                // The message goes through JsEscape because it is placed inside a double-quoted
                // alert argument.
                this.m_errorScript = string.Format("<script>alert(\"{0}\");</script>", StringUtil.JsEscape(standardEx.Message));
            }
        }
        /// <summary>
        /// Reports its outcome through Closed: true after a successful update, false on a label
        /// conflict or refused update. Labels already used by another version are checked before
        /// anything is written, so declining the confirmation leaves the history unchanged.
        /// </summary>
        private void CreateNewVersion(LFVersionControlInfo versionControlInfo)
        {
            bool userHasLocked = false;

            LFVersionHistory versionHistory = versionControlInfo.VersionHistory;
            string[] labels = this.VersionDetailsEditor.Labels;
            bool overwriteLabel = !string.IsNullOrEmpty(this.BoolOverrideLabel.Value);

            bool labelExistsInAnotherVersion = VersionDetailsUpdater.LabelExistsInAnotherVersion(labels, versionHistory);
            if (labelExistsInAnotherVersion && !overwriteLabel)
            {
                this.AddConfirmOverwriteScript();
                this.Closed = false;
                return;
            }
                       

            // userHasLocked ends true exactly when the document is version controlled and checked
            // out by the current user.
            if (versionControlInfo.IsVersionControlled && versionControlInfo.IsCheckedOutByMe)
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();

                if (versionControlInfo.IsCheckedOutByMe)
                {
                    userHasLocked = true;
                }
            }

            if (userHasLocked)
            {
                versionHistory = versionControlInfo.VersionHistory;
                // history[history.Count] is taken as the latest version; this path edits it
                // instead of adding one.
                LFDocumentVersion version = versionHistory[versionHistory.Count];
                VersionDetailsUpdater versionDetailsUpdater = new VersionDetailsUpdater(version);
                // On this path the editor's comment goes through the updater together with the
                // labels.
                if (versionDetailsUpdater.Update(labels, this.VersionDetailsEditor.Comment, overwriteLabel))
                {
                    this.Closed = true;
                    this.ObjectValueToSet = "{ succeed: true }";
                    this.UpdateInitializeScript();
                }
                else
                {
                    if (versionDetailsUpdater.DupLabel)
                    {
                        this.AddConfirmOverwriteScript();
                    }
                    if (versionDetailsUpdater.LabelErrMsg != null)
                    {
                        this.VersionDetailsEditor.LabelsErrorMessage = versionDetailsUpdater.LabelErrMsg;
                    }
                    if (versionDetailsUpdater.CommentErrMsg != null)
                    {
                        this.VersionDetailsEditor.CommentErrorMessage = versionDetailsUpdater.CommentErrMsg;
                    }
                    this.Closed = false;
                }
            }
            else
            {
                LFSO91Lib.LFDocumentVersion version;
                // Ok, user hasn't locked the document, and the document is not checked out, create a new
                // version 
                version = versionHistory.Add(null, //creates a blank file 
                                                this.VersionDetailsEditor.Comment,
                                                null);

                VersionDetailsUpdater updater = new VersionDetailsUpdater(version);
                if (updater.Update(labels, null, overwriteLabel))
                {
                    this.Closed = true;
                    this.ObjectValueToSet = "{ succeed: true }";
                    this.UpdateInitializeScript();
                }
                else
                {
                    if (updater.DupLabel)
                    {
                        this.AddConfirmOverwriteScript();
                    }
                    if (updater.LabelErrMsg != null)
                    {
                        this.VersionDetailsEditor.LabelsErrorMessage = updater.LabelErrMsg;
                    }
                    if (updater.CommentErrMsg != null)
                    {
                        this.VersionDetailsEditor.CommentErrorMessage = updater.CommentErrMsg;
                    }
                    this.Closed = false;
                }
            }
        }

        private bool GetOverwriteLabels()
        {
            return !string.IsNullOrEmpty(BoolOverrideLabel.Value);
        }
        
        private void AddConfirmOverwriteScript()
        {
            string script = string.Format(kConfirmOverrideScriptFormat, System.Web.HttpUtility.JavaScriptStringEncode(StringTable.GetString("CONFIRM_OVERRIDE_VERSION_LABEL")), BoolOverrideLabel.ClientID, this.OKFunc);
            
            ClientScript.RegisterClientScriptBlock(this.GetType(), kConfirmOverrideScriptKey, script, true);
        }
    }
}
