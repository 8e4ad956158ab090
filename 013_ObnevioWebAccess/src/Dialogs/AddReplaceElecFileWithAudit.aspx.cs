/*
 * Fills the add-or-replace electronic file dialog with its buttons, help link, file path and audit
 * reasons. It loads the entry named by the query values "r" and "i" and resolves a shortcut to its
 * target document. It then sets whether that document is version controlled and already has an
 * electronic file, and lists the audit reasons offered for the event named in "a".
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class AddReplaceElecFileWithAudit : DialogPage
    {
        public const int TEXTAREA_LIMIT = 800;

        public string RepositoryName;
        public int DocID;
        /// <summary>
        /// True, if the document being viewed has version control applied to it.
        /// </summary>
        public bool isVersionControlled;

        public bool hasElectFile;

        /// <summary>
        /// Button and text settings are made before base.OnLoad so they are in place when the base
        /// dialog load runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            LblLFFilePath.Text = StringTable.GetString("REPLACE_ELECTRONIC_FILE_ASSOCIATED_WITH_PROMPT");
            LblDeleteWarning.Text = StringTable.GetString("ELECTRONIC_FILE_AUDIT_DELETE_PROMPT");
            OKName = StringTable.GetString("ADD_REPLACE");
            OKFunc = "OKClick";
            ShowButtons = true;
            ShowCancel = true;
            HelpFile = Configuration.GetHelpUrl("#Add%20Replace%20Electronic%20File.htm");
             
            base.OnLoad(e);
            RepositoryName = Request.QueryString["r"];
            // Int32.Parse throws when "i" is missing or not a number, so the dialog needs a
            // numeric entry id.
            DocID = Int32.Parse(Request.QueryString["i"]);
            string eventName = Request["a"];
            
            ConnectionManager mgr = Common.ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
            Common.Repository repo = mgr.GetRepositoryByNameEx(RepositoryName);
            LFSO91Lib.LFDatabase db = repo.DB;
            LFSO91Lib.LFDocument doc = null;
            LFSO91Lib.LFEntry entry = (LFEntry)db.GetEntryByID(DocID);
            if (entry.EntryType== EntryType.Shortcut)
            {
                doc = (LFDocument)((entry as LFShortcut).EntryReferenced);
            }
            else
            {
                // Non-shortcut entries are cast straight to a document, so any other entry type
                // throws here.
                doc = (LFDocument)entry;
            }

            isVersionControlled = false;
            if (doc.VersionControlInfo.IsVersionControlled)
            {
                isVersionControlled = true;
            }

            hasElectFile = false;
            if (doc.ElectFile != null && !doc.ElectFile.IsEmpty)
            {
                hasElectFile = true;
            }
            LFSO91Lib.LFConnection conn = repo.Conn;
            // Enum.Parse throws ArgumentException when "a" names no Audit_Event member.
            LFSO91Lib.ILFCollection reasons = conn.GetAvailableAuditReasons(
                (LFSO91Lib.Audit_Event) Enum.Parse(typeof(Audit_Event), eventName));
            foreach (LFSO91Lib.LFAuditReason reason in reasons)
            {
                // Each item shows the reason text, carries the reason id as its value and is
                // enabled.
                ReasonDD.Items.Add(new ListItem(reason.ReasonText, reason.ID.ToString(),true));
            }
            TBLFFilePathValue.Text = String.Format("{0}{1}", RepositoryName, doc.FullPath);
        }
    }
}
