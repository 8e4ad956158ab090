using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Common
{
    public enum UndoCommand
    {
        /// <summary>Entries were created (undone by deleting them).</summary>
        Create,
        /// <summary>Entries were deleted (undone by restoring them from the recycle bin).</summary>
        Delete,
        /// <summary>An entry was renamed (undone by giving the old name back).</summary>
        RenameEntry
    }

    public enum UndoItemType
    {
        Entry,
        LfDocument,
        LfFolder
    }

    /// <summary>An entry an action touched: its ID, its path then, and (for a rename) its other name.</summary>
    public class UndoEntry
    {
        public UndoEntry(int id, string path)
            : this(id, path, null)
        {
        }

        public UndoEntry(int id, string path, string name)
        {
            ID = id;
            Path = path;
            Name = name;
        }

        public int ID { get; private set; }
        /// <summary>The full path, or for a rename the name the entry had.</summary>
        public string Path { get; internal set; }
        public string Name { get; internal set; }
    }

    /// <summary>One action that can be undone.</summary>
    public class UndoContents
    {
        public UndoContents(UndoCommand command, IEnumerable<UndoEntry> entries, UndoItemType itemType)
        {
            Command = command;
            // ToArray runs the lazy selection now. A bad item therefore fails here before anything
            // is pushed, and later changes to the source can't alter the record.
            Entries = entries.ToArray();
            ItemType = itemType;
        }

        public UndoCommand Command { get; private set; }
        public UndoEntry[] Entries { get; private set; }
        public UndoItemType ItemType { get; private set; }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>The actions of a session that can be undone and redone, per repository.</summary>
    public class UndoManager
    {
        class Stacks
        {
            public readonly Stack<UndoContents> Undo = new Stack<UndoContents>();
            public readonly Stack<UndoContents> Redo = new Stack<UndoContents>();
        }

        readonly WebAccessSession m_session;
        /// <summary>
        /// Repository names that differ only in case share one pair of stacks. A null name is kept
        /// under the empty key.
        /// </summary>
        readonly Dictionary<string, Stacks> m_stacks = new Dictionary<string, Stacks>(StringComparer.OrdinalIgnoreCase);
        string m_lastDescription = string.Empty;
        List<int> m_lastFolders = new List<int>();

        internal UndoManager(WebAccessSession session)
        {
            m_session = session;
        }

        Stacks Get(string repositoryName)
        {
            lock (m_stacks)
            {
                Stacks stacks;
                if (!m_stacks.TryGetValue(repositoryName ?? "", out stacks))
                {
                    stacks = new Stacks();
                    m_stacks[repositoryName ?? ""] = stacks;
                }
                return stacks;
            }
        }

        /// <summary>Records a done action; it makes the redo list empty.</summary>
        public void PushUndoEvent(string repositoryName, UndoContents contents)
        {
            Stacks stacks = Get(repositoryName);
            lock (stacks)
            {
                stacks.Undo.Push(contents);
                stacks.Redo.Clear();
            }
        }

        /// <summary>
        /// Records an action the browser did: its command and its entries as the browser gives them to the clipboard,
        /// <c>{ items: [ id | { id | EntryId, path, name } ] }</c>.
        /// </summary>
        public void AddEvent(string repositoryName, string command, object source)
        {
            // source must be a dictionary holding an "items" sequence, and command must name an
            // UndoCommand (case ignored). Otherwise a cast, the lookup or Enum.Parse throws, and
            // nothing is recorded.
            IEnumerable<object> items = ((System.Collections.IEnumerable)((IDictionary<string, object>)source)["items"]).Cast<object>();
            PushUndoEvent(repositoryName, new UndoContents((UndoCommand)Enum.Parse(typeof(UndoCommand), command, true),
                items.Select(Entry), UndoItemType.Entry));
        }

        static UndoEntry Entry(object item)
        {
            // A bare ID is no dictionary, so its path and name stay null.
            IDictionary<string, object> values = item as IDictionary<string, object> ?? new Dictionary<string, object>();
            return new UndoEntry(((EntryClipboardEntry)ClipboardContents.ParseItem(ClipboardItemType.ENTRIES, item)).EntryId,
                values.ContainsKey("path") ? Convert.ToString(values["path"]) : null, values.ContainsKey("name") ? Convert.ToString(values["name"]) : null);
        }

        public bool HasEvents(string repositoryName)
        {
            Stacks stacks = Get(repositoryName);
            lock (stacks)
            {
                return stacks.Undo.Count > 0;
            }
        }

        public void ClearEvents(string repositoryName)
        {
            lock (m_stacks)
            {
                // The whole pair is dropped; the next Get makes new empty stacks.
                m_stacks.Remove(repositoryName ?? "");
            }
        }

        /// <summary>What the last undo or redo did.</summary>
        public string GetDescriptionOfLastAction()
        {
            return m_lastDescription;
        }

        /// <summary>The folders whose listings the last undo or redo changed.</summary>
        public List<int> GetFoldersOfLastAction()
        {
            return m_lastFolders;
        }

        UndoContents Peek(string repositoryName, bool undo)
        {
            Stacks stacks = Get(repositoryName);
            lock (stacks)
            {
                Stack<UndoContents> stack = undo ? stacks.Undo : stacks.Redo;
                return stack.Count == 0 ? null : stack.Peek();
            }
        }

        /// <summary>True when undoing (or redoing) the next action deletes entries.</summary>
        public bool IsConfirmationNeeded(string repositoryName, bool undo)
        {
            UndoContents next = Peek(repositoryName, undo);
            // Only the steps that delete ask first: undoing a Create and redoing a Delete.
            return next != null && (undo ? next.Command == UndoCommand.Create : next.Command == UndoCommand.Delete);
        }

        /// <summary>The question asked before the undo (or redo) of the next action.</summary>
        public string GetDisplayWarning(string repositoryName, bool undo)
        {
            UndoContents next = Peek(repositoryName, undo);
            if (next == null)
            {
                return StringTable.GetString(undo ? "NO_ITEMS_TO_UNDO" : "NO_ITEMS_TO_REDO");
            }
            return string.Format("{0}: {1}", StringTable.GetString(undo ? "UNDO" : "REDO"), Describe(next));
        }

        static string Describe(UndoContents contents)
        {
            // E.g. a Delete of entries with paths a and b and no names reads "Delete a, b".
            return string.Format("{0} {1}", contents.Command, string.Join(", ", contents.Entries.Select(e => e.Name ?? e.Path)));
        }

        public bool ExecuteUndoCommand(string repositoryName)
        {
            return Execute(repositoryName, true);
        }

        public bool ExecuteRedoCommand(string repositoryName)
        {
            return Execute(repositoryName, false);
        }

        /// <summary>
        /// The action is popped under the lock but applied outside it. A COMException fails only
        /// its own entry: the other entries are still applied. The action moves to the other stack
        /// even when some entries failed, and the failure text becomes the description.
        /// </summary>
        bool Execute(string repositoryName, bool undo)
        {
            Stacks stacks = Get(repositoryName);
            UndoContents contents;
            lock (stacks)
            {
                Stack<UndoContents> from = undo ? stacks.Undo : stacks.Redo;
                if (from.Count == 0)
                {
                    // There is one last-action state per manager, not per repository, so an empty
                    // stack here also clears the folders of an earlier action in another
                    // repository.
                    m_lastDescription = StringTable.GetString(undo ? "NO_ITEMS_TO_UNDO" : "NO_ITEMS_TO_REDO");
                    m_lastFolders = new List<int>();
                    return false;
                }
                contents = from.Pop();
            }
            LFDatabase database = m_session.ConnectionManager.GetRepositoryByName(repositoryName);
            List<int> folders = new List<int>();
            bool success = true;
            foreach (UndoEntry entry in contents.Entries)
            {
                try
                {
                    Apply(database, contents.Command, undo, entry, folders);
                }
                catch (COMException)
                {
                    success = false;
                }
            }
            lock (stacks)
            {
                (undo ? stacks.Redo : stacks.Undo).Push(contents);
            }
            m_lastFolders = folders;
            m_lastDescription = success
                ? string.Format("{0}: {1}", StringTable.GetString(undo ? "UNDO" : "REDO"), Describe(contents))
                : StringTable.GetString(undo ? "FAILED_UNDO" : "FAILED_REDO");
            return success;
        }

        static void Apply(LFDatabase database, UndoCommand command, bool undo, UndoEntry entry, List<int> folders)
        {
            // Undoing a Create and redoing a Delete both delete. Redoing a Create and undoing a
            // Delete both restore from the recycle bin. RenameEntry ignores this flag.
            bool remove = command == UndoCommand.Create ? undo : command == UndoCommand.Delete && !undo;
            if (command == UndoCommand.RenameEntry)
            {
                ILFEntry renamed = (ILFEntry)database.GetEntryByID(entry.ID);
                string current = renamed.Name;
                renamed.Name = entry.Path;
                renamed.Update();
                // Swapping keeps the name to go back to in Path, so one entry serves both
                // directions. Undo gives the old name back and stores the new one, and redo swaps
                // them again.
                entry.Path = current;
                AddParent(renamed, folders);
            }
            else if (remove)
            {
                ILFEntry existing = (ILFEntry)database.GetEntryByID(entry.ID);
                // The parent is read before Delete, so the folder to refresh is known while the
                // entry is still in it.
                AddParent(existing, folders);
                existing.Delete();
            }
            else
            {
                database.GetRecycleBin(false).RestoreByID(entry.ID, entry.Path);
                AddParent((ILFEntry)database.GetEntryByID(entry.ID), folders);
            }
        }

        static void AddParent(ILFEntry entry, List<int> folders)
        {
            LFFolder parent = entry.ParentFolder;
            // Each folder is listed once, however many of its entries changed. An entry without a
            // parent adds none.
            if (parent != null && !folders.Contains(parent.ID))
            {
                folders.Add(parent.ID);
            }
        }
    }
}
