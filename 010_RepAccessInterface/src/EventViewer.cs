/*
 * Collects Windows event log records from a host into one capped list sorted newest first, which
 * callers then read page by page. The constructor takes the cap from the EventLogCount
 * configuration section and stores the logs, host, start time and level filter. Read must run
 * before GetEntriesFilter, since pages are cut from the list that Read fills. Read queries each
 * log in turn, converts records into EventsLog objects, stops once the cap is reached, then sorts
 * and numbers the whole list. GetMessageInEN and GetUser supply fallbacks for message text and
 * user names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Eventing.Reader;
using WebAdminShared.DataObjects;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Threading;
using System.Globalization;
using Obnevio.RepositoryAccess;
using System.Configuration;

namespace RepAccessInterface
{
    class EventViewer
    {
        /// <summary>
        /// Read appends to this list and then re-sorts and renumbers it; GetEntriesFilter pages it.
        /// </summary>
        private List<EventsLog> m_entries = new List<EventsLog>();
        private List<LogNameWrap> m_logList = new List<LogNameWrap>();
        private string m_hostName;
        /// <summary>
        /// One total cap on records across all logs, not a cap per log.
        /// </summary>
        int MAXCNT;
        private DateTimeOffset m_startDate;
        private string m_eventTypeFilter;

        /// <summary>
        /// Static, so each new EventViewer overwrites it with the current Windows identity, and all
        /// instances share that value.
        /// </summary>
        internal static WindowsIdentity ApplicationIdentity;

        public EventViewer(LogNameWrap[] logNames, string hostName, DateTimeOffset startDate, string eventTypeFilter)
        {
            // The EventLogCount section must exist; otherwise config is null and reading
            // MaxEntryCount throws.
            EventLogCountSection config = ConfigurationManager.GetSection("EventLogCount") as EventLogCountSection;
            MAXCNT = config.MaxEntryCount;
            m_startDate = startDate;
            m_eventTypeFilter = eventTypeFilter;
            m_logList = logNames.ToList();
            m_hostName = hostName;
            ApplicationIdentity = WindowsIdentity.GetCurrent();
        }

        public List<EventsLog> GetEntriesFilter(int startIndex, int endIndex, out int count)
        {
            if (m_entries != null)
            {
                List<EventsLog> ret = m_entries;
                count = ret.Count();
                // count is the full list size before paging. For example, startIndex 20 and
                // endIndex 40 return items 20 to 39; an endIndex at or below startIndex returns an
                // empty list.
                return ret.Skip(startIndex).Take(endIndex - startIndex).ToList();
            }

            count = 0;
            return new List<EventsLog>(0);
        }

        public IEnumerable<EventRecord> GetEnumerator(EventLogReader reader)
        {
            EventRecord entry;
            // Yields records until ReadEvent returns null at the end of the query results.
            while ((entry = reader.ReadEvent()) != null)
                yield return entry;
        }

        public void Read(LocalizationDateTimeSetting setting)
        {
            OfflineLocale oL = RepositoryConnection.GetOfflineLocale(setting);
            int count = 0;
            foreach (LogNameWrap logName in m_logList)
            {
                try
                {
                    // Puts the log's source filter and the level filter into the query and keeps
                    // only records created at or after m_startDate.
                    string queryString = string.Format("*[System[{0}({1}) and TimeCreated[@SystemTime>='{2}']]]", logName.SourceNameFilter, m_eventTypeFilter, m_startDate.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
                    // ReverseDirection reads newest first, so the cap keeps the most recent
                    // records; the session reads the logs of m_hostName.
                    EventLogQuery query = new EventLogQuery(logName.Name, PathType.LogName, queryString)
                    {
                        ReverseDirection = true,
                        Session = new EventLogSession(m_hostName)
                    };
                    using (var reader = new EventLogReader(query))
                    {
                        // Take gets only the slots left under the cap. For example, with a cap of
                        // 500 and 300 records from the first log, the second log adds at most 200.
                        // Take runs before the null filter, so a record that fails to convert
                        // still uses up a slot.
                        m_entries.AddRange(GetEnumerator(reader).Take(MAXCNT - count).Select(entry =>
                        {
                            EventsLog log;
                            try
                            {
                                log = new EventsLog()
                                {
                                    Type = (StandardEventLevel)entry.Level,
                                    DateTime = new WebDateTime() { LocaleFormatedTicks = oL.FormatCustom(entry.TimeCreated.Value.ToUniversalTime(), setting.Pattern) , Ticks = entry.TimeCreated.Value.Ticks},
                                    TimeCreated = (DateTime)entry.TimeCreated,
                                    User = GetUser(entry.UserId),
                                    Source = entry.ProviderName.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault(),
                                    EventID = (UInt16)entry.Id,
                                    ComputerName = entry.MachineName,
                                    Message = entry.FormatDescription() ?? GetMessageInEN(entry)
                                };
                            }
                            catch
                            {
                                log = null;
                            }
                            return log;
                        }).Where(item => item != null));

                        count = m_entries.Count;
                        // Once the cap is reached, the remaining logs are not queried.
                        if (count >= MAXCNT)
                            break;
                    }
                }
                catch (EventLogNotFoundException)
                {
                    //do nothing
                }
            }
            // Sorting merges the logs newest first, and each ID becomes the item's position, so
            // the newest record gets ID 0.
            m_entries = m_entries.OrderByDescending(item => item.TimeCreated).Select((entry, index) => { entry.ID = index; return entry; }).ToList();
        }

        private string GetMessageInEN(EventRecord eventLog)
        {
            // Retries the description under the en-US culture; the finally puts back the thread's
            // previous culture even if formatting throws.
            CultureInfo lastCult = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                return eventLog.FormatDescription();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = lastCult;
            }
        }

        private static string GetUser(SecurityIdentifier si)
        {
            // A record without a user gives an empty string; a SID that cannot be turned into an
            // account name is returned in its SID string form.
            if (si == null)
                return string.Empty;

            try
            {
                
                return si.Translate(typeof(NTAccount)).ToString();
            }
            catch (Exception)
            {
                return si.Value.ToString();
            }
        }

    }

}
