using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>
    /// Tells a page whether the entry it shows was changed since it was loaded (by this or another
    /// user), from the entry's last-change time; one per repository.
    /// </summary>
    public class EntryNotificationManager
    {
        static readonly Dictionary<string, EntryNotificationManager> s_instances = new Dictionary<string, EntryNotificationManager>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<int, DateTime> m_lastChange = new Dictionary<int, DateTime>();

        public static EntryNotificationManager GetInstance(string repositoryName)
        {
            lock (s_instances)
            {
                EntryNotificationManager manager;
                if (!s_instances.TryGetValue(repositoryName ?? string.Empty, out manager))
                {
                    s_instances[repositoryName ?? string.Empty] = manager = new EntryNotificationManager();
                }
                return manager;
            }
        }

        static DateTime LastChanged(string repositoryName, int entryId)
        {
            LFDatabase database = ConnectionManager.GetConnectionManager(HttpContext.Current.Session).GetRepositoryByName(repositoryName);
            return ((ILFEntry)database.GetEntryByID(entryId)).LastChanged;
        }

        /// <summary>Starts following the entry's changes.</summary>
        public bool WatchEntry(string repositoryName, int entryId)
        {
            DateTime changed = LastChanged(repositoryName, entryId);
            lock (m_lastChange)
            {
                m_lastChange[entryId] = changed;
            }
            return true;
        }

        /// <summary>Whether the entry changed after the given time.</summary>
        public bool GetEntryHasChanged(string repositoryName, int entryId, DateTime since)
        {
            DateTime changed = LastChanged(repositoryName, entryId);
            lock (m_lastChange)
            {
                m_lastChange[entryId] = changed;
            }
            return changed.ToUniversalTime() > since.ToUniversalTime();
        }

        /// <summary>The entry's last change seen, as an HTTP date (UTC); empty when the entry is not followed.</summary>
        public string GetLastEventTime(int entryId)
        {
            lock (m_lastChange)
            {
                DateTime changed;
                return m_lastChange.TryGetValue(entryId, out changed) ? changed.ToUniversalTime().ToString("R", CultureInfo.InvariantCulture) : string.Empty;
            }
        }
    }
}
