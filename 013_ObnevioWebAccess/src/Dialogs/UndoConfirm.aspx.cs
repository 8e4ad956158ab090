/*
 * Shows a yes/no confirmation whose text is a warning from the session's undo manager for the
 * repository named in "r". The "u" query value picks between the undo and redo warnings.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
    public partial class UndoConfirm : DialogPage
    {
        private string m_repoName;
        private string m_isUndo;

        public string RepositoryName { get { return m_repoName; } }

        protected override void OnLoad(EventArgs e)
        {
            // The default message and the "OK" caption are replaced further down by the warning
            // and by the "Yes"/"No" captions.
            MessageLbl.Text = StringTable.GetString("DEFAULT_MESSAGE");
            OKName = StringTable.GetString("OK");
            OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;

            m_repoName = Request.QueryString["r"];
            m_isUndo = Request.QueryString["u"];

            WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
            // The undo flag is true only when "u" is exactly "yes", lowercase; any other value, or
            // a missing one, counts as false.
            string warningMessage = sessionObject.UndoManager.GetDisplayWarning(m_repoName, m_isUndo == "yes");

            // An empty display value drops any inline hiding, so the message div shows.
            MessageDiv.Style.Add(HtmlTextWriterStyle.Display, "");
            MessageLbl.Text = warningMessage;
            MessageLbl.CssClass = "Message";

            this.Page.Title = StringTable.GetString("CONFIRM");
            OKName = StringTable.GetString("YES");
            CancelName = StringTable.GetString("NO");

            base.OnLoad(e);
        }

        
    }

}
