/*
 * Builds the progress dialog shown while a clipboard cut, copy or link is carried out in one
 * repository. On load it reads the repository name from the "r" query value. It then fetches the
 * session clipboard contents and paste target for that repository. From these it builds a
 * localized title from a verb and an item kind, using the plural form when more than one item is
 * held. It also publishes the command, source and target types, progress formatter and item count
 * as public int or string fields. Buttons stay hidden except when entries are pasted into a folder
 * entry, where only Cancel is offered.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Path = System.IO.Path;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Displays cut, copy, and paste progress for entries.
    /// </summary>
    public class ClipboardWaitPage : DialogPage
    {
        /// <summary>
        /// Enum values copied into plain ints so they can be compared directly with the int fields
        /// Command, SourceType and TargetType set in Initialize.
        /// </summary>
        public int CopyCommand = (int) ClipboardCommand.CC_COPY;
        public int PagesType = (int) ClipboardItemType.PAGES;
        public int FailedState = 3;
        public int FinishedState = 4;

        public string RepositoryName;
        public int CutCommand;
        public int Command;
        public int SourceType;
        public int TargetType;
        public string Formatter;
        public int Count;

        protected HtmlForm form1;
        protected ProgressBar progressBar;

        protected override void OnLoad(EventArgs e)
        {
            // Must be read before Initialize, which uses it to pick this repository's clipboard
            // and target.
            RepositoryName = Request.QueryString["r"];

            Initialize();

            base.OnLoad(e);
        }

        /// <summary>
        /// Determine what type of message is currently showing.
        /// </summary>
        protected void Initialize()
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            ClipboardContents contents =
                session.ClipboardManager.GetClipboard(RepositoryName);
            ClipboardTarget target =
                session.ClipboardManager.GetClipboardTarget(RepositoryName);

            // determine the title of the dialog
            string command = string.Empty;
            string type = string.Empty;

            // The verb part of the title: cut maps to the MOVE string and copy to COPY; the link
            // branch below replaces it with CREATE.
            if (contents.command == ClipboardCommand.CC_CUT)
            {
                command = StringTable.GetString("MOVE");
            }
            else if (contents.command == ClipboardCommand.CC_COPY)
            {
                command = StringTable.GetString("COPY");
            }

            // This chain is separate from the verb chain and checks the link commands before the
            // item type, so a link always takes the shortcut wording whatever contents.type is.
            if (contents.command == ClipboardCommand.CC_LINK)
            {
                command = StringTable.GetString("CREATE");
                // Plural only when more than one item is held; a single item or an empty array
                // gives the singular string.
                type =
                    (((object[])contents.items).Length > 1)
                    ? StringTable.GetString("SHORTCUTS_LOWERCASE")
                    : StringTable.GetString("SHORTCUT_LOWERCASE");
            }
            else if (contents.command == ClipboardCommand.CC_LINK_FOLDERS_ONLY)
            {
                // The verb is not set here, because CC_LINK_FOLDERS_ONLY is neither cut nor copy,
                // so the title starts with an empty verb.
                type = StringTable.GetString("FOLDERS_ONLY_LOWERCASE");
            }
            else if (contents.type == ClipboardItemType.ENTRIES)
            {
                // Example: a copy of three entries gives the COPY string, a space, then
                // ENTRIES_LOWERCASE.
                type =
                    (((object[])contents.items).Length > 1) ? StringTable.GetString("ENTRIES_LOWERCASE")
                                                            : StringTable.GetString("ENTRY_LOWERCASE");
            }
            else if (contents.type == ClipboardItemType.PAGES)
            {
                type =
                    (((object[])contents.items).Length > 1) ? StringTable.GetString("PAGES_LOWERCASE")
                                                            : StringTable.GetString("PAGE_LOWERCASE");
            }

            // When no branch matched, both parts are empty and the title is a single space.
            Page.Title = String.Format("{0} {1}", command, type);

            SourceType = (int)contents.type;
            TargetType = (int)target.type;
            Command = (int)contents.command;
            // Only CC_COPY selects the copying formatter; cut and both link commands all get the
            // moving formatter.
            Formatter = (contents.command == ClipboardCommand.CC_COPY)
                        ? StringTable.GetString("COPYING_ENTRIES_FORMATTER")
                        : StringTable.GetString("MOVING_ENTRIES_FORMATTER");
            Count = ((object[])contents.items).Length;

            //Try to get an entry using the entry ID
            LFDatabase repo = WebAccessSession.GetSessionObject().ConnectionManager.GetRepositoryByName(RepositoryName);
            ClipboardItemType sourceType = contents.type;
            ClipboardItemType targetType = target.type;

            // contorl visibility of OK, Cancel and Close buttons
            ShowButtons = false;

            // Only an entries-to-entries paste can show buttons; every other combination keeps
            // ShowButtons false.
            if (sourceType == Common.ClipboardItemType.ENTRIES &&
                targetType == Common.ClipboardItemType.ENTRIES)
            {
                int TargetEntryID = (target.item as Common.EntryClipboardEntry).EntryId;
                ILFEntry TargetEntry = repo.GetEntryByID(TargetEntryID);
                // For a folder target, Cancel and Close both call the client function
                // preInitClick, and OK is hidden.
                if (TargetEntry.EntryType == Entry_Type.ET_FOLDER)
                {
                    CancelFunc = "preInitClick";
                    CloseFunc = "preInitClick";
                    ShowButtons = true;
                    ShowCancel = true;
                    ShowOK = false;
                }
            }
        }
    }
}
