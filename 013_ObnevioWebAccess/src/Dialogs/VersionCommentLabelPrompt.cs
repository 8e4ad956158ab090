/*
 * Prompts for a version comment and labels on one document. The first load stores the id and
 * repository in view state and loads the entry for the icon area. When the document is locked, it
 * prefills the comment from the lock comment. The apply-to-all box is shown only when the request
 * asks for it.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Controls;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public class VersionCommentLabelPrompt : SingleEntryDialogPage
    {
        protected HtmlForm form1;
        protected HtmlGenericControl IconAndName;
        protected VersionDetailsEditor VersionDetailsEditor;
        protected CheckBox ChkApplyToAll;

        /// <summary>
        /// The id of the entry
        /// </summary>
        public int Id
        {
            set { this.ViewState["id"] = value; }
            // Throws if read before the first load stored the id, since the view state entry is
            // then missing.
            get { return Int32.Parse(this.ViewState["id"].ToString()); }
        }

        /// <summary>
        /// The repository that this document is saved in.
        /// </summary>
        public string Repository
        {
            set { this.ViewState["Repository"] = value; }
            get { return this.ViewState["Repository"].ToString(); }
        }

        private ILFEntry GetDocument()
        {
            ILFDatabase database = ConnectionManager.GetConnectionManager(this.Session).GetRepositoryByName(Repository);
            // The as-cast yields null when the returned entry does not implement ILFEntry.
            return database.GetEntryByID(Id) as ILFEntry;
        }
        
        protected override void OnLoad(EventArgs e)
        {

            ShowButtons = true;
            OKName = StringTable.GetString("OK"); 
            CancelName = StringTable.GetString("CANCEL"); 
            OKFunc = "OKClick";

            HelpFile = Common.Configuration.GetHelpUrl("#Versioning%5FViewingVersions.htm");

            // Runs only on the first load; on postbacks these values come back from view state.
            if (!IsPostBack)
            {
                Id = Int32.Parse(Request["i"].ToString());
                Repository = Request["r"].ToString();
                Entry = GetDocument();
                IconContainer = IconAndName;

                LFDocument doc = Entry as LFDocument;
                ILFPLockData PLockData = doc.PLockData;
                if (PLockData.IsLocked)
                {
                    this.VersionDetailsEditor.Comment = PLockData.Comment;
                }

                string applyToAllLabelEnable = Request["a"];
                this.ChkApplyToAll.Text = StringTable.GetString("APPLY_TO_ALL");
                // Visible only when "a" is exactly "1"; null, empty or any other value hides the
                // box.
                this.ChkApplyToAll.Visible = !(string.IsNullOrEmpty(applyToAllLabelEnable) || applyToAllLabelEnable != "1");
            }

            base.OnLoad(e);
        }
    }
}
