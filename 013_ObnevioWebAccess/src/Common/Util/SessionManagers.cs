using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Security;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>Answers the browser's requests for the rights on entries and volumes.</summary>
    public class SecurityManager
    {
        readonly WebAccessSession m_session;

        internal SecurityManager(WebAccessSession session)
        {
            m_session = session;
        }

        public Dictionary<string, object> RequestSecurity(string repositoryName, int[] entryIds, int[] volumeIds)
        {
            // A null array counts as empty, so both security calls and both maps get no ids.
            entryIds = entryIds ?? new int[0];
            volumeIds = volumeIds ?? new int[0];
            EntrySecurityObject[] entries = SecurityUtil.CalculateSecurity2(entryIds, repositoryName);
            VolumeSecurityObject[] volumes = SecurityUtil.CalculateVolumeSecurity(volumeIds, repositoryName);
            Dictionary<string, object> result = new Dictionary<string, object>();
            // A repeated id becomes one key, with the rights of its first occurrence. The results
            // are read by position, one per id in the order given.
            result["entryRights"] = entryIds.Select((id, i) => new { id, i }).GroupBy(x => x.id).ToDictionary(g => g.Key.ToString(), g => (object)entries[g.First().i]);
            result["volumeRights"] = volumeIds.Select((id, i) => new { id, i }).GroupBy(x => x.id).ToDictionary(g => g.Key.ToString(), g => (object)volumes[g.First().i]);
            return result;
        }
    }

    /// <summary>A line of a journal.</summary>
    public class JournalEntry
    {
        public long ID { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>The MIME header of the body, e.g. "Content-Type: text/html; ...".</summary>
        public string Schema { get; set; }
        public string Text { get; set; }
    }

    /// <summary>The journals of the business processes run on an entry, kept per entry until refreshed.</summary>
    public class JournalsManager
    {
        readonly Dictionary<string, JournalEntry[]> m_journals = new Dictionary<string, JournalEntry[]>();

        public JournalEntry[] GetJournal(LFDatabase database, int entryId, bool refresh, string keyword, HttpServerUtility server)
        {
            // The repository name is in the key, so the same entry id in two repositories is
            // cached apart.
            string key = database.Name + "|" + entryId;
            JournalEntry[] entries;
            // The read happens inside the lock, so concurrent callers wait for a single read. The
            // keyword filter below runs outside the lock, on the cached array.
            lock (m_journals)
            {
                if (refresh || !m_journals.TryGetValue(key, out entries))
                {
                    entries = Read(database, entryId);
                    m_journals[key] = entries;
                }
            }
            if (string.IsNullOrEmpty(keyword))
            {
                return entries;
            }
            // The match ignores case in the current culture, and a line with null Text never
            // matches.
            return entries.Where(e => (e.Text ?? "").IndexOf(keyword, StringComparison.CurrentCultureIgnoreCase) >= 0).ToArray();
        }

        static JournalEntry[] Read(LFDatabase database, int entryId)
        {
            List<JournalEntry> entries = new List<JournalEntry>();
            foreach (LFBusinessProcessEntity entity in database.GetBusinessProcessDatabase().GetEntitiesByEntryID(entryId))
            {
                LFJournal journal = new LFJournalClass();
                journal.ReadJournal(database.CurrentConnection, "BPE$" + entity.ID);
                while (journal.MoveNext())
                {
                    // The ID puts the process entity id in the high 32 bits and the journal entry
                    // id in the low 32 bits. For example, entity 2 and entry 5 give (2 << 32) | 5
                    // = 8589934597. The uint cast keeps a negative entry id from sign-extending
                    // over the entity bits.
                    entries.Add(new JournalEntry
                    {
                        ID = ((long)entity.ID << 32) | (uint)journal.CurrentEntryID,
                        Timestamp = journal.CurrentEntryTimestamp,
                        Schema = journal.CurrentEntrySchema,
                        Text = journal.CurrentEntryText
                    });
                }
            }
            // The lines of all processes are merged, newest first.
            return entries.OrderByDescending(e => e.Timestamp).ToArray();
        }
    }

    /// <summary>What the browser is about to show the metadata of.</summary>
    public class MetadataLoadParameters
    {
        public string RepositoryName { get; set; }
        public int[] EntryIds { get; set; }
    }

    /// <summary>Opens the entries whose metadata the browser will ask for next, ahead of time.</summary>
    public class MetadataServiceManager
    {
        readonly WebAccessSession m_session;
        Thread m_load;
        string m_token;

        internal MetadataServiceManager(WebAccessSession session)
        {
            m_session = session;
        }

        /// <summary>Starts opening the entries on a background thread; returns the load's token.</summary>
        public string StartLoad(MetadataLoadParameters parameters)
        {
            // Clearing the token first makes a running load stop at its next entry. That thread is
            // not waited for.
            Reset();
            string token = Guid.NewGuid().ToString("N");
            m_token = token;
            int[] ids = parameters.EntryIds ?? new int[0];
            Thread load = new Thread(() =>
            {
                foreach (int id in ids)
                {
                    // The token is checked before each entry, so an entry being opened still
                    // completes after Reset.
                    if (m_token != token)
                    {
                        return;
                    }
                    try
                    {
                        m_session.OpenEntries.OpenEntry(parameters.RepositoryName, id, OpenOption.Default, ShortcutOption.Default);
                    }
                    catch (Exception)
                    {
                        // an entry that cannot be opened is reported when its metadata is asked for
                    }
                }
            });
            // As a background thread, the load never keeps the process alive.
            load.IsBackground = true;
            m_load = load;
            load.Start();
            return token;
        }

        /// <summary>Stops the load in progress.</summary>
        public void Reset()
        {
            m_token = null;
            m_load = null;
        }
    }
}
