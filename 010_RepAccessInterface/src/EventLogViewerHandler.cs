/*
 * Builds event-log queries from a bit-packed user value and returns one page of matching entries
 * for a server. GetEventsLog splits the request's Userdata integer into a source mask and a level
 * mask. GetSourceNameFilter turns the source bits into log names with provider clauses, and
 * GetEventTypeFilter turns the level bits into Level clauses. An EventViewer built from these
 * reads the log, is cached in the session under "Application-" plus the server name, and supplies
 * the requested page. Dispose clears those session keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.SessionState;
using System.Diagnostics;
using WebAdminUtil;


namespace RepAccessInterface
{
    /// <summary>
    /// Pairs a log name with a provider clause that is placed ahead of the level clause, which is
    /// why non-empty filters end in "and".
    /// </summary>
    class LogNameWrap
    {
        public string Name { get; set; }
        public string SourceNameFilter { get; set; }
    }


    public class EventLogViewerHandler
    {
        /// <summary>
        /// Every query reads this log; extra logs are added only for the DCC source.
        /// </summary>
        static string LOG_NAME = "Application";
        private string m_Server;

        private DateTimeOffset m_startDate;
        /// <summary>
        /// Bit values let one integer select several sources; GetSourceNameFilter receives these
        /// bits from Userdata shifted right by six.
        /// </summary>
        [Flags]
        enum EventLogSource
        {
            LFS = 1,
            LFTS = 2,
            WAC = 4,
            LFForms = 8,
            DCC = 16,
            QFA = 32
        }
        /// <summary>
        /// Two further logs, queried only when the DCC bit is set, each already filtered to a
        /// single provider.
        /// </summary>
        static readonly LogNameWrap[] ExtralDCCLogs =  new LogNameWrap[2]{new LogNameWrap 
                    {
                        Name = "Obnevio-Distributed Computing Cluster-DCC Service/Admin",
                        SourceNameFilter="Provider[@Name='Obnevio-Distributed Computing Cluster-DCC Service'] and",                    
                    },
                    new LogNameWrap
                    {
                        Name = "Obnevio-Distributed Computing Cluster-DCC Service/Operational",
                        SourceNameFilter="Provider[@Name='Obnevio-Distributed Computing Cluster-DCC Service'] and"
                    }
        };
        /// <summary>
        /// Maps each entry type to its Level clause; both audit types map to null, so
        /// GetEventTypeFilter drops them.
        /// </summary>
        private static Dictionary<EventLogEntryType, string>  EventTypeDic = Enum.GetValues(typeof(EventLogEntryType)).Cast<EventLogEntryType>().ToDictionary
            (key => key,
            value => 
                {
                    switch (value)
                    {
                        case EventLogEntryType.Error:
                            return "Level=2";
                        case EventLogEntryType.Warning:
                            return "Level=3";
                        case EventLogEntryType.Information:
                            return "Level=4 or Level=0";
                        case EventLogEntryType.FailureAudit:
                            break;
                        case EventLogEntryType.SuccessAudit:
                            break;
                    }
                    return null;
                });
        /// <summary>
        /// Maps each source bit to its provider name test; names joined by "or" are OR-ed inside
        /// one Provider[...] clause.
        /// </summary>
        private static Dictionary<EventLogSource, string> EventSourceDic = Enum.GetValues(typeof(EventLogSource)).Cast<EventLogSource>().ToDictionary
            (key => key,
            value =>
                {
                    switch (value)
                    {
                        case EventLogSource.LFS:
                            return "@Name='LFS'";
                        case EventLogSource.LFTS:
                            return "@Name='LFFTS'";
                        case EventLogSource.WAC:
                            return "@Name='Obnevio Web Admin'";
                        case EventLogSource.LFForms:
                            return "@Name='Obnevio Forms' or @Name='Obnevio Forms Routing Service'";
                        case EventLogSource.DCC:
                            return "@Name='Obnevio Distributed Computing Cluster Service'";
                        case EventLogSource.QFA:
                            return "@Name='Obnevio Quick Fields Agent 8' or @Name='Quick Fields Agent'";
                    }
                    return null;
                });
        public EventLogViewerHandler(string server, DateTimeOffset startDate)
        {
            m_Server = server;
            m_startDate = startDate;
        }
        /// <summary>
        /// Builds a WMI namespace path for the server; for example, server "web1" gives
        /// \\web1\root\CIMV2.
        /// </summary>
        private string GetStandardPath()
        {
            return @"\\" + m_Server + @"\root\CIMV2";
        }

        /// <summary>
        /// Joins the Level clause of each flag GetFlags yields for val with " or ", skipping types
        /// that have no clause. For example, val 5 (Error and Information) combines Level=2 with
        /// Level=4 or Level=0. A value holding only audit flags gives an empty string.
        /// </summary>
        private static string GetEventTypeFilter(int val)
        {
            EventLogEntryType type = (EventLogEntryType)val;

            return string.Join(" or ",
                    type.GetFlags()
                        .Select(flag => EventTypeDic[(EventLogEntryType)flag])
                            .Where(item => !string.IsNullOrEmpty(item)));
        }

        private static LogNameWrap[] GetSourceNameFilter(int val)
        {
            EventLogSource type = (EventLogSource)val;

            var filterArr =  type.GetFlags()
                        .Select(flag => EventSourceDic[(EventLogSource)flag])
                            .Where(item => !string.IsNullOrEmpty(item));

            List<LogNameWrap> lstLogWrap = new List<LogNameWrap>();
            lstLogWrap.Add(new LogNameWrap
                {
                    Name = LOG_NAME,
                    SourceNameFilter = (filterArr == null || filterArr.Count()==0? string.Empty:
                                        string.Format("Provider[{0}] and ",string.Join(" or ",filterArr)))
                });

            if (type.HasFlag(EventLogSource.DCC))
            {
                lstLogWrap.AddRange(ExtralDCCLogs);
            }
            return lstLogWrap.ToArray();
        }
        public WebAdminShared.DataObjects.EventsLog[] GetEventsLog(WebAdminShared.DataObjects.JqRequestData reqData,HttpSessionState session, 
            WebAdminShared.DataObjects.LocalizationDateTimeSetting setting)
        {
            List<WebAdminShared.DataObjects.EventsLog> eventsLogEntries = new List<WebAdminShared.DataObjects.EventsLog>();
            // int.Parse throws if Userdata is not numeric.
            int userVal = int.Parse(reqData.Userdata);
            // If nothing is selected in the low six bits, the result is empty and the log is never
            // read.
            if ((userVal & 0x3F) == 0)
                return eventsLogEntries.ToArray();

            LogNameWrap[] logSource = GetSourceNameFilter(userVal>>6);
            // Only the low three bits reach the level filter; if they select nothing, no query is
            // run.
            string eventType = GetEventTypeFilter(userVal & 0x7);
            if (string.IsNullOrEmpty(eventType))
                return new WebAdminShared.DataObjects.EventsLog[0];

            // Page numbers below 1 are treated as page 1, so start is never negative.
            reqData.page = Math.Max(1, reqData.page);
            
            // One-based index of the first row on the page: page 3 with 10 rows gives 21, so
            // GetEntriesFilter is asked for 20 to 30.
            int start = (reqData.page - 1) * reqData.rows + 1;
            
            string sessionKey = "Application-"+m_Server;
            EventViewer eventViewer=null;
            // A new viewer is built and read on every call, so each page request queries the log
            // again.
            eventViewer= new EventViewer(logSource,m_Server, m_startDate, eventType);

            eventViewer.Read(setting);

            // Replaces any viewer cached for this server; Dispose clears it using the same key
            // format.
            session[sessionKey] = eventViewer;

            //query records |nReqPage..nReqPage+nReqPageSize|

            eventsLogEntries = eventViewer.GetEntriesFilter(start - 1, start + reqData.rows - 1, out reqData.Total);

            return eventsLogEntries.ToArray();
        }

        /// <summary>
        /// Nulls the cached viewer for each listed server. The keys must be built the same way as
        /// in GetEventsLog, or the entries stay in the session.
        /// </summary>
        internal static void Dispose(System.Web.SessionState.HttpSessionState Session,string[] serverList)
        {
            string sKey;
            foreach (string serverName in serverList)
            {
                sKey = "Application-" + serverName;
                Session[sKey] = null;
            }
            
        }

    }
}
