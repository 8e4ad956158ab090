using System;
using System.Collections.Generic;
using System.Linq;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>How <see cref="OpenEntryManager"/> treats the entry it already holds.</summary>
    public enum OpenOption
    {
        /// <summary>Use the entry held open, opening it when it is not held.</summary>
        Default,
        /// <summary>Read the entry: the one held open, or a fresh one that is not kept.</summary>
        ReadOnly,
        /// <summary>Open the entry afresh and hold the new object instead of the old one.</summary>
        Overwrite
    }

    /// <summary>What opening a shortcut gives.</summary>
    public enum ShortcutOption
    {
        /// <summary>The entry itself, a shortcut included.</summary>
        Default,
        /// <summary>For a shortcut, the entry it points to.</summary>
        Semantic
    }

    /// <summary>
    /// The entries a session holds open (documents being viewed or edited), with the changes
    /// made to them that are not yet saved.
    /// </summary>
    public class OpenEntryManager
    {
        readonly WebAccessSession m_session;
        readonly Dictionary<string, ILFEntry> m_entries = new Dictionary<string, ILFEntry>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, IDictionary<string, object>> m_changes = new Dictionary<string, IDictionary<string, object>>(StringComparer.OrdinalIgnoreCase);

        internal OpenEntryManager(WebAccessSession session)
        {
            m_session = session;
        }

        static string Key(string repositoryName, int id)
        {
            return repositoryName + "|" + id;
        }

        ILFEntry Read(string repositoryName, int id)
        {
            return (ILFEntry)m_session.ConnectionManager.GetRepositoryByName(repositoryName).GetEntryByID(id);
        }

        static ILFEntry Resolve(ILFEntry entry, ShortcutOption shortcutOption)
        {
            ILFShortcut shortcut = entry as ILFShortcut;
            if (shortcutOption == ShortcutOption.Semantic && shortcut != null)
            {
                return (ILFEntry)shortcut.EntryReferenced;
            }
            return entry;
        }

        /// <summary>Opens the entry and holds it (see <see cref="OpenOption"/>).</summary>
        public ILFEntry OpenEntry(string repositoryName, int id, OpenOption openOption, ShortcutOption shortcutOption)
        {
            string key = Key(repositoryName, id);
            ILFEntry entry;
            lock (m_entries)
            {
                if (openOption == OpenOption.Overwrite || !m_entries.TryGetValue(key, out entry) || !IsAlive(entry))
                {
                    entry = Read(repositoryName, id);
                    if (openOption != OpenOption.ReadOnly)
                    {
                        m_entries[key] = entry;
                    }
                }
            }
            return Resolve(entry, shortcutOption);
        }

        /// <summary>The entry held open, else the entry as read now.</summary>
        public ILFEntry GetEntry(string repositoryName, int id, OpenOption openOption = OpenOption.Default, ShortcutOption shortcutOption = ShortcutOption.Default)
        {
            return OpenEntry(repositoryName, id, openOption, shortcutOption);
        }

        static bool IsAlive(ILFEntry entry)
        {
            try
            {
                return entry.Database.CurrentConnection != null && !entry.Database.CurrentConnection.IsTerminated && entry.Name != null;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }
        }

        public bool IsEntryOpen(string repositoryName, int id)
        {
            lock (m_entries)
            {
                return m_entries.ContainsKey(Key(repositoryName, id));
            }
        }

        /// <summary>Reads a held entry again from the repository.</summary>
        public void Refresh(string repositoryName, int id)
        {
            lock (m_entries)
            {
                if (m_entries.ContainsKey(Key(repositoryName, id)))
                {
                    m_entries[Key(repositoryName, id)] = Read(repositoryName, id);
                }
            }
            m_session.ClearActivePages(repositoryName, id);
        }

        /// <summary>Stops holding the entry and drops its unsaved changes and pages.</summary>
        /// <returns>True: the entry is closed (closing an entry not held is not an error).</returns>
        public bool Close(string repositoryName, int id)
        {
            lock (m_entries)
            {
                m_entries.Remove(Key(repositoryName, id));
            }
            ClearChanges(repositoryName, id);
            m_session.ClearActivePages(repositoryName, id);
            return true;
        }

        internal void CloseAll()
        {
            lock (m_entries)
            {
                m_entries.Clear();
            }
            lock (m_changes)
            {
                m_changes.Clear();
            }
        }

        /// <summary>The unsaved changes of the entry by name (a live dictionary).</summary>
        public IDictionary<string, object> GetChanges(string repositoryName, int id)
        {
            lock (m_changes)
            {
                IDictionary<string, object> changes;
                if (!m_changes.TryGetValue(Key(repositoryName, id), out changes))
                {
                    changes = new Dictionary<string, object>();
                    m_changes[Key(repositoryName, id)] = changes;
                }
                return changes;
            }
        }

        public void ClearChanges(string repositoryName, int id)
        {
            lock (m_changes)
            {
                m_changes.Remove(Key(repositoryName, id));
            }
        }
    }
}
