using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>Progress of a paste: state 0 idle, 1 running, 2 cancelled, 3 failed, 4 finished.</summary>
    public class ClipboardStatus
    {
        public const int Idle = 0, Running = 1, Cancelled = 2, Failed = 3, Finished = 4;
        public int State { get; set; }
        public int Processed { get; set; }
        public int Total { get; set; }
        public string Message { get; set; }
        /// <summary>Folders whose listing changed.</summary>
        public List<int> Folders { get; set; }
    }

    /// <summary>Whether the paste into the target needs the user's answer first.</summary>
    public class SetClipboardTargetResponse
    {
        public bool NeedsConfirmation { get; set; }
        public ClipboardMsgType MessageType { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// The clipboard of a session, per repository: what was cut, copied or linked, where it goes,
    /// and the paste that runs in the background.
    /// </summary>
    public class ClipboardManager
    {
        /// <summary>
        /// The clipboard of one repository; the paste thread holds on to its State even after
        /// ClearClipboard.
        /// </summary>
        class State
        {
            public ClipboardContents Contents;
            public ClipboardTarget Target;
            public ClipboardPromptMessage Prompt;
            public ClipboardStatus Status = new ClipboardStatus();
            /// <summary>
            /// Volatile because a request thread sets it while the paste thread reads it.
            /// </summary>
            public volatile bool Cancel;
        }

        readonly WebAccessSession m_session;
        /// <summary>
        /// Repository names are case-insensitive; a null name is stored under "".
        /// </summary>
        readonly Dictionary<string, State> m_states = new Dictionary<string, State>(StringComparer.OrdinalIgnoreCase);

        internal ClipboardManager(WebAccessSession session)
        {
            m_session = session;
        }

        /// <summary>
        /// Creates the state on first use; the lock covers only the lookup, not later use of the
        /// State.
        /// </summary>
        State Get(string repositoryName)
        {
            lock (m_states)
            {
                State state;
                if (!m_states.TryGetValue(repositoryName ?? "", out state))
                {
                    state = new State();
                    m_states[repositoryName ?? ""] = state;
                }
                return state;
            }
        }

        public void SetClipboard(string repositoryName, string command, object source)
        {
            State state = Get(repositoryName);
            state.Contents = ClipboardContents.Parse(command, source);
            state.Target = null;
            state.Prompt = null;
            // A fresh status, so an earlier paste's progress is not reported for the new contents.
            state.Status = new ClipboardStatus();
        }

        public ClipboardContents GetClipboard(string repositoryName)
        {
            ClipboardContents contents = Get(repositoryName).Contents;
            if (contents == null)
            {
                throw new InvalidOperationException(StringTable.GetString("CLIPBOARD_EMPTY_ERROR"));
            }
            return contents;
        }

        /// <summary>Sets where the clipboard goes and works out whether the user must confirm first.</summary>
        public SetClipboardTargetResponse SetClipboardTarget(string repositoryName, string command, object target)
        {
            State state = Get(repositoryName);
            ClipboardContents contents = GetClipboard(repositoryName);
            IDictionary<string, object> values = (IDictionary<string, object>)target;
            ClipboardItemType type = ClipboardContents.ParseType(values);
            // The target is the "item" value, else the first of "items", else the whole
            // dictionary; an empty "items" throws.
            object item = values.ContainsKey("item") ? values["item"] : values.ContainsKey("items") ? ((System.Collections.IEnumerable)values["items"]).Cast<object>().First() : values;
            state.Target = new ClipboardTarget { type = type, item = ClipboardContents.ParseItem(type, item) };
            state.Prompt = MakePrompt(repositoryName, contents, state.Target);
            // MessageType is only meaningful when NeedsConfirmation is true.
            return new SetClipboardTargetResponse
            {
                NeedsConfirmation = state.Prompt != null,
                MessageType = state.Prompt == null ? ClipboardMsgType.ErrorMessage : state.Prompt.MessageType,
                Message = state.Prompt == null ? null : state.Prompt.Message
            };
        }

        ClipboardPromptMessage MakePrompt(string repositoryName, ClipboardContents contents, ClipboardTarget target)
        {
            LFDatabase database = m_session.ConnectionManager.GetRepositoryByName(repositoryName);
            ILFEntry targetEntry = (ILFEntry)database.GetEntryByID(EntryIdOf(target.item));
            // Any paste onto a document asks about inserting pages; pages onto anything but a
            // document give an error prompt, which also counts as needing confirmation.
            if (contents.type == ClipboardItemType.PAGES || targetEntry is ILFDocument)
            {
                if (!(targetEntry is ILFDocument))
                {
                    return new ClipboardPromptMessage { MessageType = ClipboardMsgType.ErrorMessage, Message = StringTable.GetString("PASTE_OPERATION_INVALID") };
                }
                return new ClipboardPromptMessage { MessageType = ClipboardMsgType.PasteOperation, Message = StringTable.GetString("INSERT_PAGES") };
            }
            // Beyond this point the target must be a folder, or the cast throws.
            ILFFolder folder = (ILFFolder)targetEntry;
            HashSet<string> names = new HashSet<string>(folder.GetChildren().Cast<ILFEntry>().Select(c => c.Name), StringComparer.OrdinalIgnoreCase);
            // A clash counts only for entries from another folder; pasting into the entry's own
            // folder is no conflict.
            List<string> conflicts = contents.Items.OfType<EntryClipboardEntry>()
                .Select(e => ((ILFEntry)database.GetEntryByID(e.EntryId)))
                .Where(e => names.Contains(e.Name) && (e.ParentFolder == null || e.ParentFolder.ID != folder.ID)).Select(e => e.Name).ToList();
            if (conflicts.Count == 0)
            {
                return null;
            }
            return new ClipboardPromptMessage
            {
                MessageType = ClipboardMsgType.SimpleOverwriteConfirmation,
                Message = string.Format(StringTable.GetString("ALREADY_EXISTS_FORMATTER"), string.Join(", ", conflicts))
            };
        }

        public ClipboardTarget GetClipboardTarget(string repositoryName)
        {
            ClipboardTarget target = Get(repositoryName).Target;
            if (target == null)
            {
                throw new InvalidOperationException(StringTable.GetString("CLIPBOARD_PASTE_COMMAND_OR_TARGET_OBJECT_NULL_ERROR"));
            }
            return target;
        }

        public ClipboardPromptMessage GetClipboardPromptMessageObject(string repositoryName)
        {
            // Without a prompt, an unknown-error message is returned instead of null.
            return Get(repositoryName).Prompt
                ?? new ClipboardPromptMessage { MessageType = ClipboardMsgType.ErrorMessage, Message = StringTable.GetString("UNKNOWN_ERROR_OCCURED") };
        }

        public ClipboardStatus GetClipboardStatus(string repositoryName)
        {
            return Get(repositoryName).Status;
        }

        public ClipboardStatus CancelClipboardOperation(string repositoryName)
        {
            State state = Get(repositoryName);
            // The paste reads this flag only between entries; a page paste never checks it, and
            // the returned status stays Running until the thread sees it.
            state.Cancel = true;
            return state.Status;
        }

        public void ClearClipboard(string repositoryName)
        {
            lock (m_states)
            {
                // Drops contents, target, prompt and status at once; a paste already running keeps
                // updating its own status.
                m_states.Remove(repositoryName ?? "");
            }
        }

        /// <summary>
        /// Pastes the clipboard into the target on a thread of its own. Parameters: autoRename
        /// (entries whose name is taken get a free one, else the paste of that entry fails),
        /// copyACLs, and tgtPage (the page number the pasted pages start at).
        /// </summary>
        public void StartClipboardOperation(string repositoryName, object parameters, HttpSessionState session)
        {
            State state = Get(repositoryName);
            ClipboardContents contents = GetClipboard(repositoryName);
            ClipboardTarget target = GetClipboardTarget(repositoryName);
            IDictionary<string, object> values = parameters as IDictionary<string, object> ?? new Dictionary<string, object>();
            // Absent autoRename means true.
            bool autoRename = !values.ContainsKey("autoRename") || Convert.ToBoolean(values["autoRename"]);
            // Absent tgtPage is 0, which PastePages moves to the end of the document.
            int targetPage = values.ContainsKey("tgtPage") ? Convert.ToInt32(values["tgtPage"]) : 0;
            // The paste thread gets a clone of the repository, not the object the session's
            // requests use.
            Repository repository = m_session.ConnectionManager.GetRepositoryByNameEx(repositoryName).Clone();
            // Total counts every item, including ones a folders-only link skips; Processed still
            // counts each of them.
            ClipboardStatus status = new ClipboardStatus { State = ClipboardStatus.Running, Total = contents.Items.Count(), Folders = new List<int>() };
            // The status is in place and the flag reset before the thread starts, so a poll right
            // away sees Running.
            state.Status = status;
            state.Cancel = false;
            Thread thread = new Thread(() => Paste(repositoryName, repository.DB, contents, target, autoRename, targetPage, state, status));
            // A background thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        void Paste(string repositoryName, LFDatabase database, ClipboardContents contents, ClipboardTarget target, bool autoRename, int targetPage, State state, ClipboardStatus status)
        {
            List<UndoEntry> created = new List<UndoEntry>();
            try
            {
                ILFEntry targetEntry = (ILFEntry)database.GetEntryByID(EntryIdOf(target.item));
                if (contents.type == ClipboardItemType.PAGES)
                {
                    // Onto a page, pages go at its pageid + 1 (pageid 3 gives 4); otherwise at
                    // tgtPage.
                    PastePages(database, contents, (LFDocument)targetEntry, target.item is PageClipboardEntry ? ((PageClipboardEntry)target.item).pageid + 1 : targetPage, status);
                }
                else
                {
                    ILFFolder folder = (ILFFolder)targetEntry;
                    status.Folders.Add(folder.ID);
                    foreach (EntryClipboardEntry item in contents.Items.OfType<EntryClipboardEntry>())
                    {
                        if (state.Cancel)
                        {
                            status.State = ClipboardStatus.Cancelled;
                            break;
                        }
                        ILFEntry source = (ILFEntry)database.GetEntryByID(item.EntryId);
                        // Each source's parent folder is listed once, after the target folder.
                        if (source.ParentFolder != null && !status.Folders.Contains(source.ParentFolder.ID))
                        {
                            status.Folders.Add(source.ParentFolder.ID);
                        }
                        ILFEntry result = PasteEntry(contents.command, source, folder, autoRename);
                        // Moves and skipped links return null and are not recorded for undo.
                        if (result != null)
                        {
                            created.Add(new UndoEntry(result.ID, result.FullPath, result.Name));
                        }
                        status.Processed++;
                    }
                }
                // Only a running paste becomes Finished; a cancelled one stays Cancelled.
                if (status.State == ClipboardStatus.Running)
                {
                    status.State = ClipboardStatus.Finished;
                }
                // After a cut, even a cancelled one, the clipboard is emptied; an exception skips
                // this and keeps the contents.
                if (contents.command == ClipboardCommand.CC_CUT)
                {
                    state.Contents = null;
                }
            }
            catch (Exception e)
            {
                status.Message = ErrorHandler.Standardize(e).Message;
                status.State = ClipboardStatus.Failed;
            }
            // Entries created before a failure or cancel are still recorded for undo.
            if (created.Count > 0)
            {
                m_session.UndoManager.PushUndoEvent(repositoryName, new UndoContents(UndoCommand.Create, created.ToArray(), UndoItemType.Entry));
            }
        }

        static int EntryIdOf(object item)
        {
            PageClipboardEntry page = item as PageClipboardEntry;
            // An item that is neither a page nor an entry fails the cast.
            return page != null ? page.EntryId : ((EntryClipboardEntry)item).EntryId;
        }

        static ILFEntry PasteEntry(ClipboardCommand command, ILFEntry source, ILFFolder folder, bool autoRename)
        {
            switch (command)
            {
                case ClipboardCommand.CC_CUT:
                    source.Move(folder, autoRename);
                    return null;
                case ClipboardCommand.CC_LINK:
                case ClipboardCommand.CC_LINK_FOLDERS_ONLY:
                    // A folders-only link skips everything but folders.
                    if (command == ClipboardCommand.CC_LINK_FOLDERS_ONLY && source.EntryType != Entry_Type.ENTRY_TYPE_FOLDER)
                    {
                        return null;
                    }
                    LFShortcut shortcut = new LFShortcutClass();
                    shortcut.Create(source.Name, folder, source, autoRename);
                    return shortcut;
                default:
                    ILFEntry copy;
                    if (source is ILFFolder) copy = new LFFolderClass();
                    else if (source is ILFShortcut) copy = new LFShortcutClass();
                    else copy = new LFDocumentClass();
                    // Metadata is always copied; the extra flag is added only with autoRename.
                    copy.CreateCopyOfEx(source, source.Name, folder, (autoRename ? 4 : 0) | (int)Copy_Options.LFS_COPY_OPTION_COPY_METADATA);
                    return copy;
            }
        }

        static void PastePages(LFDatabase database, ClipboardContents contents, LFDocument target, int position, ClipboardStatus status)
        {
            LFDocumentPages targetPages = target.Pages;
            // A position outside 1 to Count + 1 appends: with 5 pages, 0 or 9 becomes 6.
            if (position < 1 || position > targetPages.Count + 1)
            {
                position = targetPages.Count + 1;
            }
            // One group per source document, in the order of its first page on the clipboard.
            foreach (IGrouping<int, PageClipboardEntry> group in contents.Items.OfType<PageClipboardEntry>().GroupBy(p => p.EntryId))
            {
                LFDocument source = (LFDocument)database.GetEntryByID(group.Key);
                LFDocumentPages sourcePages = source.Pages;
                // Earlier marks are cleared so only the clipboard's pages are moved or copied.
                sourcePages.UnmarkAllPages();
                foreach (PageClipboardEntry page in group)
                {
                    sourcePages.MarkPageByIndex(page.pageid);
                }
                if (contents.command == ClipboardCommand.CC_CUT)
                {
                    sourcePages.MoveMarkedPages(position, targetPages);
                }
                else
                {
                    sourcePages.CopyMarkedPages(position, targetPages);
                }
                // The next group goes right after this one: position 2 and 3 pages give 5.
                position += group.Count();
                status.Processed += group.Count();
            }
        }
    }
}
