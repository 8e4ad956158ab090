/*
 * Shows a confirmation with an audit reason list and a comment box. Reasons come from the
 * connection for the event named in "a", and the message comes from a resource key, a literal text
 * or a format filled with an entry's name.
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
    public partial class ConfirmWithAuditReason : DialogPage
    {
        public const int TEXTAREA_LIMIT = 800;
        protected override void OnLoad(EventArgs e)
        {
            ShowButtons = true;
            ShowCancel = true;
            // Close and Cancel both run the same client handler.
            CloseFunc = "CloseFunc";
            CancelFunc = "CloseFunc";
            OKFunc = "OKFunc";
            
            base.OnLoad(e);

            string reopName = Request["r"];
            string eventName = Request["a"];
            ConnectionManager mgr = ConnectionManager.GetConnectionManager(Page.Session);
            Common.Repository repo = mgr.GetRepositoryByNameEx(reopName);
            LFSO91Lib.LFDatabase db = repo.DB;
            LFSO91Lib.LFConnection conn = repo.Conn;
            LFSO91Lib.ILFCollection reasons = conn.GetAvailableAuditReasons((LFSO91Lib.Audit_Event) Enum.Parse(typeof(Audit_Event), eventName));
            foreach (LFSO91Lib.LFAuditReason reason in reasons)
            {
                ReasonDD.Items.Add(new ListItem(reason.ReasonText, reason.ID.ToString(), true));
            }
            // Without "fm" the message is the resource named by "d"; with "fm" it is that text,
            // encoded, and optionally formatted first.
            if (String.IsNullOrEmpty(Request.QueryString["fm"]))
            {
                lblConfirmMsg.InnerText = StringTable.GetString(Request.QueryString["d"]);
            }
            else
            {
                if (String.IsNullOrEmpty(Request.QueryString["resolveIdForMessage"]))
                {
                    lblConfirmMsg.InnerHtml = Server.HtmlEncode(Request.QueryString["fm"]);
                }
                else
                {
                    int resolveId= Int32.Parse(Request.QueryString["resolveIdForMessage"]);
                    ILFEntry entry = (ILFEntry) db.GetEntryByID(resolveId);
                    if (entry.EntryType == EntryType.Shortcut)
                    {
                        // A shortcut is replaced by its target, so the message names the target
                        // entry.
                        entry = ((LFShortcut)entry).EntryReferenced;
                    }
                    // The entry name fills {0}, e.g. "Delete {0}?" with entry "Report" gives
                    // "Delete Report?"; encoding happens after formatting, so the name is encoded
                    // too.
                    string resolvedMessage = String.Format(Request.QueryString["fm"], entry.Name);
                    lblConfirmMsg.InnerHtml = Server.HtmlEncode(resolvedMessage); 
                }
            }
        }

        public string GetDialogTitle()
        {
            // The title is a resource key from "t", looked up and then HTML-encoded.
            return Server.HtmlEncode(StringTable.GetString(Request.QueryString["t"]));
        }
    }
}
