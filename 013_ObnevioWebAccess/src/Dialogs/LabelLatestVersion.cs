/*
 * Applies labels to the latest version of one or more documents. On every load it collects those
 * versions into m_latest, either from the children of a folder whose id comes first in the request
 * or from the listed document ids. A first load shows the existing labels when there is a single
 * version, and a postback saves the edited labels. When saving meets a duplicate label, a client
 * script asks the user to confirm, sets the hidden override field and calls the OK handler again,
 * so the next postback overwrites. When a multi-version save fails, the versions already changed
 * are restored.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Controls;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public class LabelLatestVersion : DialogPage
    {
        /// <summary>
        /// Placeholders: {0} is the encoded confirmation text, {1} the client id of the hidden
        /// override field and {2} the OK function name. Doubled braces become literal braces under
        /// string.Format. The script runs after page load; only if the user confirms does it set
        /// the field to '1' and call the OK function.
        /// </summary>
        private const string kConfirmOverrideScriptFormat = "dojo.addOnLoad(function(){{" +
                                                            "if(confirm('{0}')){{" +
                                                                "dojo.byId('{1}').value='1';" +
                                                                "{2}();" +
                                                            "}}" +
                                                        "}});";
        /// <summary>
        /// Key under which the script block is registered for this page type; registering again
        /// with the same type and key does not add a second block.
        /// </summary>
        private const string kConfirmOverrideScriptKey = "confirmOverride";

        protected string hDirection;
        /// <summary>
        /// Refilled by GetLatestVersions on every load, before FillLabels or SaveLabels read it.
        /// </summary>
        private LFDocumentVersion[] m_latest;
        protected HtmlForm form1;
        protected VersionDetailsEditor VersionDetailsEditor;
        protected HtmlInputHidden BoolOverrideLabel;

        protected override void OnLoad(EventArgs e)
        {
            this.hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";
            // Must run before FillLabels and SaveLabels, since both read m_latest.
            this.GetLatestVersions();
            this.VersionDetailsEditor.Configure(false, false, false, true); //show only labels
            this.OKFunc = "OKClick";
            HelpFile = Common.Configuration.GetHelpUrl("#Versioning_WorkingWithVersions.htm");

            if (this.IsPostBack)
            {
                this.SaveLabels();
            }
            else
            {
                this.FillLabels();
            }

            base.OnLoad(e);
        }

        private void GetLatestVersions()
        {
            // user clicks the label version main menu option.
            // retrieve the latest version for requested id

            WebAccessSession session = WebAccessSession.GetSessionObject();
            // "i" holds comma-separated entry ids; for example "12,15" gives two ids.
            string[] ids = Request.QueryString["i"].Split(",".ToCharArray());
            string repository = Request.QueryString["r"];

            List<LFDocumentVersion> tempVersions = new List<LFDocumentVersion>();

            if (ids.Length > 0)
            {
                ILFFolder folder = null;
                try
                {
                    // The first id is tried as a folder. If it opens as something else, the failed
                    // cast is swallowed by the same catch, folder stays null, and every id is then
                    // treated as a document.
                    folder = (ILFFolder)session.OpenEntries.OpenEntry(repository, Int32.Parse(ids[0]), OpenOption.Default, ShortcutOption.Default);
                }
                catch (Exception)
                {
                    // ...opening an entry may fail with LF_ERR_UNEXPECTED and if that is the case, we must handle it quietly 
                    // instead of propagating the exception up the chain.
                }

                if (folder != null)
                {
                    // collect the latest version of each versioned document in the folder
                    IEnumerator enumerator;
                    LFEntries children = folder.GetChildren();
                    // The enumerator is advanced by hand; children that are not documents are
                    // skipped by the type test below.
                    for (enumerator = children.GetEnumerator(); enumerator.MoveNext(); )
                    {
                        LFEntry entry = (LFEntry)enumerator.Current;
                        LFDocument doc = null;
                        if ((doc = entry as LFDocument) != null)
                        {
                            // Only documents under version control contribute; others in the
                            // folder are left out of m_latest.
                            if (doc.VersionControlInfo.IsVersionControlled)
                            {
                                LFVersionHistory history = doc.VersionControlInfo.VersionHistory;
                                // history[history.Count] is taken as the latest version; a history
                                // of 3 entries yields history[3].
                                tempVersions.Add(history[history.Count]);
                            }
                        }
                    }
                }
                else
                {
                    // These opens are not wrapped in a try, so an entry that fails to open ends
                    // the page load with that exception.
                    foreach (string id in ids)
                    {
                        // list of ids were selected. may be items in the list view or
                        // from the administration panel
                        LFDocument doc = (LFDocument)session.OpenEntries.OpenEntry(repository, Int32.Parse(id), OpenOption.Default, ShortcutOption.Default);
                        LFVersionHistory history = doc.VersionControlInfo.VersionHistory;
                        tempVersions.Add(history[history.Count]);
                    }
                }
            }

            // A folder with no versioned documents gives an empty array. FillLabels then shows
            // nothing, and SaveLabels loops over nothing and leaves Closed true.
            this.m_latest = tempVersions.ToArray();
        }

        private void FillLabels()
        {
            // Existing labels are loaded into the editor only for a single version; with several
            // versions the editor gets none from here.
            if (this.m_latest.Length == 1)
            {
                LFSO91Lib.LFDocumentVersion doc = m_latest[0];
                this.VersionDetailsEditor.AddLabels(doc.Labels);
            }
        }

        private void SaveLabels()
        {
            // Closed starts true and is reset to false on any refusal, so the dialog closes only
            // when every update succeeded.
            this.Closed = true;
            string[] labels = this.VersionDetailsEditor.Labels;
            // Any non-empty value in the hidden field, set to '1' by the confirmation script,
            // allows duplicate labels to be overwritten.
            bool overwriteLabel = !string.IsNullOrEmpty(BoolOverrideLabel.Value);
            if (this.m_latest.Length == 1)
            {
                // A single version goes through Update with a null comment argument; several
                // versions use AppendLabels below instead.
                VersionDetailsUpdater updater = new VersionDetailsUpdater(m_latest[0]);
                if (!updater.Update(labels, null, overwriteLabel))
                {
                    this.Closed = false;
                    if (updater.DupLabel)
                    {
                        this.AddConfirmOverwriteScript();
                    }
                    if (updater.LabelErrMsg != null)
                    {
                        this.VersionDetailsEditor.LabelsErrorMessage = updater.LabelErrMsg;
                    }
                }
            }
            else
            {
                // Holds updaters that already changed their version, so a later refusal can roll
                // them back.
                List<VersionDetailsUpdater> succeededUpdaters = new List<VersionDetailsUpdater>();
                foreach (LFDocumentVersion version in m_latest)
                {
                    VersionDetailsUpdater updater = new VersionDetailsUpdater(version);
                    if (!updater.AppendLabels(labels, overwriteLabel))
                    {
                        this.Closed = false;
                        // the refused version drops the labels added to it before the refusal
                        updater.RestoreOriginalDetails();
                        // restore the succeeded updaters
                        foreach (VersionDetailsUpdater succeededUpdater in succeededUpdaters)
                        {
                            // Restores the versions already changed in this pass; the loop stops
                            // below, so later versions are left as they were.
                            succeededUpdater.RestoreOriginalDetails();
                        }
                        // Only the refusing updater's duplicate flag and error message are
                        // reported to the user.
                        if (updater.DupLabel)
                        {
                            this.AddConfirmOverwriteScript();
                        }
                        if (updater.LabelErrMsg != null)
                        {
                            this.VersionDetailsEditor.LabelsErrorMessage = updater.LabelErrMsg;
                        }
                        break;
                    }
                    else
                    {
                        succeededUpdaters.Add(updater);
                    }
                }
            }
        }

        private void AddConfirmOverwriteScript()
        {
            // The localized text is JavaScript-encoded so that any quotes in it stay inside the
            // single-quoted confirm() argument.
            string script = string.Format(kConfirmOverrideScriptFormat, System.Web.HttpUtility.JavaScriptStringEncode(StringTable.GetString("CONFIRM_OVERRIDE_VERSION_LABEL")), BoolOverrideLabel.ClientID, this.OKFunc);

            // The final true makes ASP.NET wrap the code in script tags.
            ClientScript.RegisterClientScriptBlock(this.GetType(), kConfirmOverrideScriptKey, script, true);
        }
    }
}
