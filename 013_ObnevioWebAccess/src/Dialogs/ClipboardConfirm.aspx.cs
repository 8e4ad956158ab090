/*
 * Builds the clipboard confirmation dialog from the pending prompt message that the session's
 * clipboard manager holds for the repository. Depending on the message type, it shows an overwrite
 * confirmation with Yes/No buttons, an error with only an OK button, or a page-location picker for
 * pasting pages into a document. The Mode string is set during OnLoad, and by SetupPagePicker for
 * pastes; it then decides the page title and buttons. The CopyACL user setting is read on first
 * load, and GetSettingsKey and GetUserSettingsKey map the message type to setting names.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Obnevio.WebAccess.Common;
    using Obnevio.WebAccess.Resources;

    public class ClipboardConfirm : DialogPage
    {
        // Private variables to be set in OnLoad()
        public int NumPages;
        string m_repoName; // name of current repo

        // user preferences to be stored in settings
        bool m_copyACLs = false;

        //public values to be set in OnLoad()
        public string RepositoryName
        {
            get { return m_repoName; }
        }

        public string CopyACLs
        {
            // Yields "true" or "false" in lowercase. On postbacks it is "false", because the
            // setting is read only on first load.
            get { return m_copyACLs.ToString().ToLower(); }
        }

        // Clipboard Prompt object that contains the clipboard operation error message
        private ClipboardPromptMessage m_promptMessageObject;

        /// <summary>
        /// Returns the clipboard manager's prompt message for m_repoName, or null when that lookup
        /// throws. It therefore depends on OnLoad having set m_repoName from r before the first
        /// read.
        /// </summary>
        public ClipboardPromptMessage PromptMessageObject
        {
            get
            {
                if (m_promptMessageObject == null)
                {
                    try
                    {
                        Common.Util.WebAccessSession wa_session = Common.Util.WebAccessSession.GetSessionObject();
                        return wa_session.ClipboardManager.GetClipboardPromptMessageObject(m_repoName);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return m_promptMessageObject;
            }
        }

        /// <summary>
        /// An error message gets the ERROR title; every other message type gets the confirm title.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                if (PromptMessageObject.MessageType == ClipboardMsgType.ErrorMessage)
                    return Resources.StringTable.GetString("ERROR");
                return Resources.StringTable.GetString("CLIPBOARD_CONFIRM_TITLE");
            }
        }

        /// <summary>
        /// Page id of the clipboard target when the target is a page; -1 otherwise.
        /// </summary>
        public int SelectedPage = -1;
        public string Mode = "Message"; //can be set to "Message", "PagePicker", or "ErrorMessage"

        // controls
        protected HtmlForm form1;
        protected HtmlGenericControl MessageDiv;
        protected Label MessageLbl;
        protected HtmlGenericControl PageLocationPicker;
        protected System.Web.UI.WebControls.Label PageLocationPickerMsg;
        protected RadioButton BttnFirst;
        protected RadioButton BttnLast;
        protected RadioButton BttnChoose;
        protected CheckBox cbDoNotDisplayAgain;

        protected override void OnLoad(EventArgs e)
        {
            //Defaults
            MessageLbl.Text = StringTable.GetString("DEFAULT_MESSAGE");
            this.OKName = StringTable.GetString("OK");
            this.OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;
            this.HelpFile = Configuration.GetHelpUrl("#Settings%20Prompts%20General.htm");

            // Load up Parameters from Query String:
            m_repoName = Request.QueryString["r"];

            // localized text
            cbDoNotDisplayAgain.Text = StringTable.GetString("DO_NOT_SHOW_DIALOG_AGAIN");

            ClipboardPromptMessage cPromptMessage = PromptMessageObject;
            // The don't-show-again checkbox is hidden for error messages only.
            cbDoNotDisplayAgain.Visible = cPromptMessage.MessageType != ClipboardMsgType.ErrorMessage;

            if (!Page.IsPostBack)
            {
                Common.Util.WebAccessSession wa_session = Common.Util.WebAccessSession.GetSessionObject();
                LFSO91Lib.LFDatabase repo = wa_session.ConnectionManager.GetRepositoryByName(m_repoName);
                Common.UserSettings.UserSettings settings = wa_session.ConnectionManager.GetUserSettings(repo);
                // Only the exact stored value "Yes" enables copying ACLs.
                m_copyACLs = string.Equals(settings["[SETTINGS]CopyACL"],"Yes");
            }

            // Check on the type of Clipboard Operation first
            NumPages = 0;

            // Some defaults
            Mode = "Message";
            // By default the message area is shown and the picker hidden; SetupPagePicker swaps
            // them when the target resolves to a document.
            MessageDiv.Style.Add(HtmlTextWriterStyle.Display, "");
            PageLocationPicker.Style.Add(HtmlTextWriterStyle.Display, "none");

            // Check the prompt message type and follow accordingly
            switch (cPromptMessage.MessageType)
            {
                case ClipboardMsgType.SimpleOverwriteConfirmation:
                    // Same message for both target and source
                    MessageLbl.Text = HttpUtility.HtmlAttributeEncode(cPromptMessage.Message);
                    MessageLbl.CssClass = "Message";
                    Mode = "Message";
                    break;
                case ClipboardMsgType.ErrorMessage:
                    MessageLbl.Text = HttpUtility.HtmlAttributeEncode(cPromptMessage.Message);
                    MessageLbl.CssClass = "ErrorMessage";
                    Mode = "ErrorMessage";
                    ShowCancel = false;
                    break;
                case ClipboardMsgType.PasteOperation:
                    SetupPagePicker();
                    break;
                default:
                    MessageLbl.Text = StringTable.GetString("UNKNOWN_ERROR_OCCURED");
                    MessageLbl.CssClass = "Error";
                    break;
            }

            // Only Message mode relabels the buttons as Yes and No; PagePicker keeps the OK and
            // Cancel labels.
            if (Mode.Equals("PagePicker"))
            {
                this.Page.Title = StringTable.GetString("INSERT_PAGES");
            }
            else if (Mode.Equals("Message"))
            {
                this.Page.Title = StringTable.GetString("CONFIRM");
                // Replace buttons with Yes/No
                OKName = StringTable.GetString("YES");
                CancelName = StringTable.GetString("NO");
            }
            else if (Mode.Equals("ErrorMessage"))
            {
                this.Page.Title = StringTable.GetString("ERROR");
                ShowCancel = false;
            }

            // Finally, load the base
            base.OnLoad(e);
        }

        #region private methods

        /// <summary>
        /// Opens the clipboard target through OpenEntries. That is either the target entry itself,
        /// or the entry that owns a target page, in which case the page id goes into SelectedPage.
        /// When the result is a document, it shows the picker with localized labels and records the
        /// page count. Only this method sets Mode to PagePicker.
        /// </summary>
        protected void SetupPagePicker()
        {
            Common.Util.WebAccessSession wa_session = Common.Util.WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase constRepo = wa_session.ConnectionManager.GetRepositoryByName(this.RepositoryName);

            ClipboardContents copyList = wa_session.ClipboardManager.GetClipboard(this.RepositoryName);
            ClipboardTarget target = wa_session.ClipboardManager.GetClipboardTarget(this.RepositoryName);

            LFSO91Lib.ILFDocument doc = null;

            if (target.item is EntryClipboardEntry)
            {
                EntryClipboardEntry entry = (EntryClipboardEntry) target.item;
                doc = (LFSO91Lib.LFDocument) wa_session.OpenEntries.OpenEntry(this.RepositoryName, entry.EntryId, Common.Util.OpenOption.Default, Common.Util.ShortcutOption.Default);
            }
            else if (target.item is PageClipboardEntry)
            {
                PageClipboardEntry page = (PageClipboardEntry) target.item;
                doc = (LFSO91Lib.LFDocument) wa_session.OpenEntries.OpenEntry(this.RepositoryName, page.EntryId, Common.Util.OpenOption.Default, Common.Util.ShortcutOption.Default); 
                this.SelectedPage = page.pageid;
            }
            
            // Any other target item type leaves doc null, and the message view stays in place.
            if (doc != null && doc.EntryType == LFSO91Lib.EntryType.etDocument)
            {
                MessageDiv.Style.Add(System.Web.UI.HtmlTextWriterStyle.Display, "none");
                PageLocationPicker.Style.Add(HtmlTextWriterStyle.Display, "");

                // Setup Localized strings
                PageLocationPickerMsg.Text = StringTable.GetString("INSERT_PAGES");
                BttnFirst.Text = StringTable.GetString("BEFORE_FIRST_PAGE");
                BttnLast.Text = StringTable.GetString("AFTER_LAST_PAGE");
                BttnChoose.Text = StringTable.GetString("AFTER_PAGE");

                // Setup Values:
                NumPages = doc.Pages.Count; // main determinant of whether picker is needed                
                Mode = "PagePicker";
            }
        }

        /// <summary>
        /// Differs from GetUserSettingsKey for pastes and errors. Pastes give
        /// ConfirmInsertBeforePage here and InsertBeforePage there; errors and unknown types give
        /// "error" here and an empty string there.
        /// </summary>
        public string GetSettingsKey()
        {
            switch (PromptMessageObject.MessageType)
            {
                case ClipboardMsgType.SimpleOverwriteConfirmation:
                    return "ConfirmMoveCopy";
                case ClipboardMsgType.PasteOperation:
                    return "ConfirmInsertBeforePage";
                case ClipboardMsgType.ErrorMessage:
                default:
                    return "error";
            }
        }
        /// <summary>
        /// Same mapping as GetSettingsKey except for the paste and error names.
        /// </summary>
        public string GetUserSettingsKey()
        {
            switch (PromptMessageObject.MessageType)
            {
                case ClipboardMsgType.SimpleOverwriteConfirmation:
                    return "ConfirmMoveCopy";
                case ClipboardMsgType.PasteOperation:
                    return "InsertBeforePage";
                case ClipboardMsgType.ErrorMessage:
                default:
                    return "";
            }
        }

        #endregion
    }
}
