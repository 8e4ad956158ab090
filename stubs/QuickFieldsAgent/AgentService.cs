// Stands in for the Quick Fields Agent service behind IAgentService: server settings, imported
// session references, schedules with their triggers and current snapshots, and the history of past
// runs, all held in memory for the life of the process and started from the seed file
// (QuickFieldsAgent.seed.xml; see Program.cs for where it is read from). It runs no sessions, so
// schedules never start by themselves; operations the web admin never calls answer with an
// ActionNotSupported fault.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using WebAdminQuickFieldsAgentInterface.QFAServiceReference;

namespace QuickFieldsAgent
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class AgentService : IAgentService
    {
        private class ScheduleState
        {
            public Schedule Schedule;
            public CurrentScheduleSnapshot Snapshot;
        }

        private class Run
        {
            public string ScheduleId;
            public string InstanceId;
            public DateTime Start;
            public string[] ResultIds;
            public string[] ResultValues;
            public Dictionary<OutputLogPart, string> Logs;
        }

        private class Import
        {
            public string Path;
            public SessionReference Item;
        }

        private const int BatchSize = 5;

        private Settings settings;
        private readonly LanguageItem[] languages;
        private readonly Dictionary<string, SessionReference> sessions = new Dictionary<string, SessionReference>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ScheduleState> schedules = new Dictionary<string, ScheduleState>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Run> runs = new List<Run>();
        private readonly Dictionary<string, List<object>> transfers = new Dictionary<string, List<object>>();
        private readonly Dictionary<string, Import> imports = new Dictionary<string, Import>();
        private readonly Dictionary<string, string> validations = new Dictionary<string, string>();

        public AgentService(string seedPath)
        {
            XElement root = XDocument.Load(seedPath).Root;
            XElement s = root.Element("Settings"), e = s.Element("Email");
            settings = new Settings
            {
                cultureSetting = (string)s.Attribute("culture"),
                logging = (LoggingLevel)Enum.Parse(typeof(LoggingLevel), (string)s.Attribute("logging")),
                retention = (int)s.Attribute("retention"),
                numberOfAgents = (int)s.Attribute("numberOfAgents"),
                maxNumberOfAgents = (int)s.Attribute("maxNumberOfAgents"),
                inactivity = (int)s.Attribute("inactivity"),
                emailProperties = new EmailProperties
                {
                    serverName = (string)e.Attribute("server"),
                    port = (int)e.Attribute("port"),
                    useSSL = (bool)e.Attribute("useSSL"),
                    useDefaultAuthentication = (bool)e.Attribute("useDefaultAuthentication"),
                    from = (string)e.Attribute("from"),
                    to = (string)e.Attribute("to"),
                    subject = (string)e.Attribute("subject"),
                    schedule = new SchedulingOption
                    {
                        daysOfWeek = (short)e.Attribute("daysOfWeek"),
                        emailReport = (EmailReportType)Enum.Parse(typeof(EmailReportType), (string)e.Attribute("report")),
                        enabled = (bool)e.Attribute("enabled"),
                        startTime = TimeSpan.Parse((string)e.Attribute("startTime"))
                    }
                }
            };
            languages = root.Elements("Language").Select(l => new LanguageItem { languageCode = (string)l.Attribute("code"), languageDisplayName = (string)l.Attribute("name") }).ToArray();

            foreach (XElement x in root.Elements("Session"))
                sessions[(string)x.Attribute("name")] = new SessionReference { name = (string)x.Attribute("name"), sessionId = Guid.NewGuid().ToString(), sessionFilePath = (string)x.Attribute("file"), sessionDescription = (string)x.Attribute("description") };

            foreach (XElement x in root.Elements("Schedule"))
            {
                TriggerType type = (TriggerType)Enum.Parse(typeof(TriggerType), (string)x.Attribute("type"));
                StartableTrigger trigger = type == TriggerType.RunDaily ? new DailyTrigger { daysInterval = (int)x.Attribute("daysInterval") }
                    : type == TriggerType.RunWeekly ? new WeeklyTrigger { weeklyInterval = 1, daysOfWeek = (DaysOfTheWeek)Enum.Parse(typeof(DaysOfTheWeek), (string)x.Attribute("daysOfWeek")) }
                    : (StartableTrigger)new RunOnceTrigger();
                DateTime begin = DateTime.Parse((string)x.Attribute("begin"));
                trigger.type = type;
                trigger.beginYear = begin.Year;
                trigger.beginMonth = begin.Month;
                trigger.beginDay = begin.Day;
                trigger.startHour = (int)x.Attribute("startHour");
                trigger.startMinute = (int)x.Attribute("startMinute");
                trigger.disabled = (bool)x.Attribute("disabled");
                Store(new Schedule
                {
                    name = (string)x.Attribute("name"),
                    sessionReferenceName = (string)x.Attribute("session"),
                    schedulePriority = (int)x.Attribute("priority"),
                    options = (ScheduleOptionFlags)Enum.Parse(typeof(ScheduleOptionFlags), ((string)x.Attribute("options")).Replace(' ', ',')),
                    trigger = trigger
                });
            }

            foreach (XElement x in root.Elements("Run"))
            {
                Run run = new Run
                {
                    ScheduleId = (string)x.Attribute("schedule"),
                    InstanceId = (string)x.Attribute("instance"),
                    Start = (DateTime)x.Attribute("start"),
                    ResultIds = x.Elements("Result").Select(r => (string)r.Attribute("id")).ToArray(),
                    ResultValues = x.Elements("Result").Select(r => (string)r.Attribute("value")).ToArray(),
                    Logs = x.Elements("Log").ToDictionary(l => (OutputLogPart)Enum.Parse(typeof(OutputLogPart), (string)l.Attribute("part")), l => l.Value)
                };
                runs.Add(run);
                CurrentScheduleSnapshot snapshot = schedules[run.ScheduleId].Snapshot;
                snapshot.lastRun = (DateTime)x.Attribute("end");
                snapshot.lastRunStatusCode = (LastRunStatusCode)Enum.Parse(typeof(LastRunStatusCode), (string)x.Attribute("status"));
            }
        }

        public object GetProperty(ServicePropertyCode propertyCode, object param)
        {
            if (propertyCode != ServicePropertyCode.AvailableLanguages)
                throw Fault(ServiceFaultCode.ActionNotSupported, "Unknown property " + propertyCode + ".");
            return languages;
        }

        public void SetSettings(Settings settings)
        {
            this.settings = settings;
        }

        /// <summary>Checks that a test message could be addressed; it sends nothing.</summary>
        public void TestEmail(EmailProperties emailProperties)
        {
            if (string.IsNullOrEmpty(emailProperties.serverName) || string.IsNullOrEmpty(emailProperties.to))
                throw Fault(ServiceFaultCode.GenericServiceError, "An e-mail server and a recipient are needed to send e-mail.");
        }

        public GenericTransfer BeginTransferringItems(ItemTransferCategory itemCategory, string filter1, object filter2)
        {
            List<object> items;
            switch (itemCategory)
            {
                case ItemTransferCategory.Schedule: items = schedules.Values.Select(s => (object)s.Schedule).ToList(); break;
                case ItemTransferCategory.ScheduleSnapshot: items = schedules.Values.Select(s => (object)Refresh(s)).ToList(); break;
                case ItemTransferCategory.SessionReference: items = sessions.Values.Cast<object>().ToList(); break;
                case ItemTransferCategory.Settings: items = new List<object> { settings }; break;
                case ItemTransferCategory.ResultLog: items = FilterRuns(filter2 as Filter).Select(r => (object)Results(r)).ToList(); break;
                default: throw Fault(ServiceFaultCode.ActionNotSupported, itemCategory + " items can't be listed.");
            }
            string transferId = Guid.NewGuid().ToString();
            transfers[transferId] = items;
            return ContinueTransferringItems(transferId, 0);
        }

        public GenericTransfer ContinueTransferringItems(string transferId, int index)
        {
            List<object> items;
            if (!transfers.TryGetValue(transferId, out items))
                throw Fault(ServiceFaultCode.TransferError, "There is no transfer " + transferId + ".");
            Func<int, GenericTransferItem> item = i => index + i < items.Count ? new GenericTransferItem { item = items[index + i] } : null;
            GenericTransfer transfer = new GenericTransfer
            {
                transferId = transferId,
                transferCompleted = index + BatchSize >= items.Count,
                item1 = item(0), item2 = item(1), item3 = item(2), item4 = item(3), item5 = item(4)
            };
            if (transfer.transferCompleted)
                transfers.Remove(transferId);
            return transfer;
        }

        public void FinishTransferringItems(string transferId)
        {
            transfers.Remove(transferId);
        }

        public bool DeleteItems(ItemTransferCategory itemCategory, GenericTransfer transfer)
        {
            IEnumerable<object> items = new[] { transfer.item1, transfer.item2, transfer.item3, transfer.item4, transfer.item5 }.Where(i => i != null).Select(i => i.item);
            bool deleted = false;
            foreach (object item in items)
            {
                if (itemCategory == ItemTransferCategory.Schedule)
                    deleted |= schedules.Remove(((Schedule)item).name);
                else if (itemCategory == ItemTransferCategory.SessionReference)
                {
                    // A session that schedules still use is kept.
                    string name = ((SessionReference)item).name;
                    if (!schedules.Values.Any(s => string.Equals(s.Schedule.sessionReferenceName, name, StringComparison.OrdinalIgnoreCase)))
                        deleted |= sessions.Remove(name);
                }
                else
                    throw Fault(ServiceFaultCode.ActionNotSupported, itemCategory + " items can't be deleted.");
            }
            return deleted;
        }

        public Schedule GetSchedule(string scheduleName)
        {
            return Find(scheduleName).Schedule;
        }

        public CurrentScheduleSnapshot AddSchedule(Schedule schedule)
        {
            if (schedules.ContainsKey(schedule.name))
                throw new FaultException<ServiceFault>(new ServiceFault { faultCode = ServiceFaultCode.ScheduleNameInUse, error = "The schedule name " + schedule.name + " is in use." }, "ScheduleNameInUse");
            return Refresh(Store(schedule));
        }

        public void EditSchedule(Schedule schedule)
        {
            ScheduleState state = Find(schedule.name);
            state.Schedule = schedule;
            Refresh(state);
        }

        public CurrentScheduleSnapshot PerformScheduleAction(string schedule, CurrentScheduleAction action)
        {
            ScheduleState state = Find(schedule);
            switch (action)
            {
                case CurrentScheduleAction.Enable: state.Schedule.trigger.disabled = false; break;
                case CurrentScheduleAction.Disable: state.Schedule.trigger.disabled = true; break;
                case CurrentScheduleAction.Stop: break;
                case CurrentScheduleAction.Terminate: break;
                default: throw Fault(ServiceFaultCode.ActionNotSupported, action + " is not supported.");
            }
            return Refresh(state);
        }

        public SessionReference GetSessionReference(string sessionReferenceName)
        {
            SessionReference session;
            if (!sessions.TryGetValue(sessionReferenceName, out session))
                throw Fault(ServiceFaultCode.FailedToOpenItem, "There is no session " + sessionReferenceName + ".");
            return session;
        }

        /// <summary>Lists the drives, or the folders and session files (*.qfs) of a folder.</summary>
        public AgentItemBrowseInfo OpenBrowseStream(string path)
        {
            AgentItemBrowseInfo info = new AgentItemBrowseInfo { name = path, label = path, type = AgentItemBrowseType.Folder };
            if (string.IsNullOrEmpty(path))
            {
                info.type = AgentItemBrowseType.MyComputer;
                info.children = Directory.GetLogicalDrives().Select(d => new AgentItemBrowseInfo { name = d, label = d, type = AgentItemBrowseType.LogicalDrive }).ToArray();
            }
            else
            {
                info.children = Directory.GetDirectories(path).Select(d => new AgentItemBrowseInfo { name = d, label = Path.GetFileName(d), type = AgentItemBrowseType.Folder })
                    .Concat(Directory.GetFiles(path, "*.qfs").Select(f => new AgentItemBrowseInfo { name = Path.GetFileName(f), label = Path.GetFileName(f), type = AgentItemBrowseType.Session })).ToArray();
            }
            return info;
        }

        public string BeginImportReferenceTransaction()
        {
            string id = Guid.NewGuid().ToString();
            imports[id] = new Import();
            return id;
        }

        public SessionReferenceTransactionStatus ChangeUNCPath(string transactionId, string uncPath)
        {
            Import import = FindImport(transactionId);
            if (!File.Exists(uncPath))
                return SessionReferenceTransactionStatus.SessionNotFound;
            import.Path = uncPath;
            import.Item = new SessionReference { name = Path.GetFileNameWithoutExtension(uncPath), sessionId = Guid.NewGuid().ToString(), sessionFilePath = uncPath, sessionDescription = "" };
            return SessionReferenceTransactionStatus.SessionDetailsAvailable;
        }

        public SessionReference RequestImportTransactionItem(string transactionId)
        {
            return FindImport(transactionId).Item;
        }

        public SessionReferenceTransactionStatus ChangeImportTransactionReferenceName(string transactionId, string newReferenceName)
        {
            Import import = FindImport(transactionId);
            if (string.IsNullOrWhiteSpace(newReferenceName) || newReferenceName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return SessionReferenceTransactionStatus.ReferenceNameInvalid;
            if (sessions.ContainsKey(newReferenceName))
                return SessionReferenceTransactionStatus.ReferenceNameInUse;
            import.Item.name = newReferenceName;
            return SessionReferenceTransactionStatus.SessionDetailsAvailable;
        }

        public SessionReferenceTransactionStatus CompleteImportReferenceTransaction(string transactionId)
        {
            Import import = FindImport(transactionId);
            if (sessions.ContainsKey(import.Item.name))
                return SessionReferenceTransactionStatus.ReferenceNameInUse;
            sessions[import.Item.name] = import.Item;
            imports.Remove(transactionId);
            return SessionReferenceTransactionStatus.Completed;
        }

        /// <summary>
        /// Validates a session (an import's, or an imported one by name): its session file must be
        /// there. The result is ready at once.
        /// </summary>
        public AsyncOperationResult StartSessionValidation(string sessionName, bool isTransactionId)
        {
            string path = isTransactionId ? FindImport(sessionName).Path : GetSessionReference(sessionName).sessionFilePath;
            StringBuilder messages = new StringBuilder("<Messages>");
            if (!File.Exists(path))
                messages.AppendFormat("<Message><Text>{0}</Text><Warning>false</Warning></Message>", System.Security.SecurityElement.Escape("The session file " + path + " can't be found."));
            string id = Guid.NewGuid().ToString();
            validations[id] = messages.Append("</Messages>").ToString();
            return new AsyncOperationResult { transferId = id, status = AsyncOperationStatus.Finished };
        }

        public AsyncOperationResult CheckAsyncOperationStatus(string transferId)
        {
            FindValidation(transferId);
            return new AsyncOperationResult { transferId = transferId, status = AsyncOperationStatus.Finished };
        }

        public Stream RetrieveAsyncOperationResult(string transferId)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(FindValidation(transferId)));
        }

        public void FinishAsyncOperation(string transferId)
        {
            validations.Remove(transferId);
        }

        public InstanceDetails GetInstanceDetails(string scheduleName, string instanceId)
        {
            Run run = FindRun(scheduleName, instanceId);
            return run == null ? null : new InstanceDetails { scheduleId = run.ScheduleId, instanceId = run.InstanceId };
        }

        public Results GetInstanceResults(InstanceDetails details)
        {
            Run run = FindRun(details.scheduleId, details.instanceId);
            return run == null ? null : Results(run);
        }

        public Stream RetrieveLog(OutputLogReference logReference, OutputLogPart part)
        {
            Run run = FindRun(logReference.scheduleId, logReference.instanceId);
            string text;
            if (run == null || !run.Logs.TryGetValue(part, out text))
                return null;
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        public string RequestImportTransactionRSAKey(string transactionId) { throw Unsupported(); }
        public SessionReferenceTransactionStatus GetImportReferenceTransactionStatus(string transactionId) { throw Unsupported(); }
        public bool SetImportTransactionPassword(string transactionId, string passwordCipher) { throw Unsupported(); }
        public ConnectResult Connect(ConnectOptions options) { throw Unsupported(); }
        public void Disconnect(ConnectResult connection) { throw Unsupported(); }
        public bool DeleteAllItems(ItemTransferCategory itemCategory) { throw Unsupported(); }
        public SessionReferenceTransactionStatus EditSessionReference(string referenceName, string property, string value) { throw Unsupported(); }
        public void SetProperty(ServicePropertyCode propertyCode, object value, object reserved) { throw Unsupported(); }
        public string SuggestItemName(string reservationId, ItemTransferCategory itemCategory, string name, TimeSpan reserveTime) { throw Unsupported(); }
        public void ReleaseItemName(string reservationId, ItemTransferCategory itemCategory, string name) { throw Unsupported(); }
        public string PerformTask(TaskOptions options) { throw Unsupported(); }
        public AsyncOperationResult StartErrorAnalysis(Filter filter) { throw Unsupported(); }
        public string OpenSessionImportStream(string name, string password, int expectedSize) { throw Unsupported(); }
        public void SetCurrentImportStream(string transferId, bool resetStream) { throw Unsupported(); }
        public void ImportSession(Stream stream) { throw Unsupported(); }
        public SessionReference CloseSessionImportStream(string transferId) { throw Unsupported(); }
        public GenericTransfer GetTaskResults(string taskName, string instanceId) { throw Unsupported(); }

        private ScheduleState Store(Schedule schedule)
        {
            ScheduleState state = new ScheduleState { Schedule = schedule, Snapshot = new CurrentScheduleSnapshot { scheduleId = schedule.name } };
            schedules[schedule.name] = state;
            return state;
        }

        private ScheduleState Find(string scheduleName)
        {
            ScheduleState state;
            if (!schedules.TryGetValue(scheduleName, out state))
                throw Fault(ServiceFaultCode.FailedToOpenItem, "There is no schedule " + scheduleName + ".");
            return state;
        }

        private Import FindImport(string transactionId)
        {
            Import import;
            if (!imports.TryGetValue(transactionId, out import))
                throw Fault(ServiceFaultCode.TransactionNotFound, "There is no import " + transactionId + ".");
            return import;
        }

        private string FindValidation(string transferId)
        {
            string result;
            if (!validations.TryGetValue(transferId, out result))
                throw Fault(ServiceFaultCode.TransactionNotFound, "There is no validation " + transferId + ".");
            return result;
        }

        private Run FindRun(string scheduleId, string instanceId)
        {
            return runs.FirstOrDefault(r => string.Equals(r.ScheduleId, scheduleId, StringComparison.OrdinalIgnoreCase) && r.InstanceId == instanceId);
        }

        private static Results Results(Run run)
        {
            return new Results { scheduleId = run.ScheduleId, instanceId = run.InstanceId, resultIds = run.ResultIds, resultValues = run.ResultValues };
        }

        /// <summary>Runs of the filter's SCHEDULE names that started within its DATERANGE ("start|end").</summary>
        private IEnumerable<Run> FilterRuns(Filter filter)
        {
            FilterItem[] items = filter == null || filter.filterItems == null ? new FilterItem[0] : filter.filterItems;
            string[] names = items.Where(i => i.name == "SCHEDULE").Select(i => i.value).ToArray();
            FilterItem range = items.FirstOrDefault(i => i.name == "DATERANGE");
            string[] bounds = range == null ? null : range.value.Split('|');
            return runs.Where(r => (names.Length == 0 || names.Contains(r.ScheduleId, StringComparer.OrdinalIgnoreCase))
                && (bounds == null || (r.Start >= DateTime.Parse(bounds[0]) && r.Start <= DateTime.Parse(bounds[1]))));
        }

        /// <summary>Works out the snapshot's status and next run from the schedule as it stands.</summary>
        private CurrentScheduleSnapshot Refresh(ScheduleState state)
        {
            Trigger trigger = state.Schedule.trigger;
            CurrentScheduleSnapshot snapshot = state.Snapshot;
            StartableTrigger startable = trigger as StartableTrigger;
            snapshot.sessionId = state.Schedule.sessionReferenceName;
            snapshot.triggerType = trigger.type;
            snapshot.startTime = new DateTime(Math.Max(1, trigger.beginYear), Math.Max(1, trigger.beginMonth), Math.Max(1, trigger.beginDay),
                startable == null ? 0 : startable.startHour, startable == null ? 0 : startable.startMinute, 0);
            bool linked = state.Schedule.sessionReferenceName != null && sessions.ContainsKey(state.Schedule.sessionReferenceName);
            snapshot.nextRun = linked && !trigger.disabled ? NextRun(trigger, snapshot.startTime) : null;
            snapshot.scheduleStatus = !linked ? ScheduleStatus.Unlinked
                : trigger.disabled ? ScheduleStatus.Disabled
                : snapshot.nextRun == null ? ScheduleStatus.Expired
                : ScheduleStatus.Active;
            return snapshot;
        }

        private static DateTime? NextRun(Trigger trigger, DateTime start)
        {
            DateTime now = DateTime.Now;
            if (trigger.type == TriggerType.RunDaily)
            {
                int days = Math.Max(1, ((DailyTrigger)trigger).daysInterval);
                return start > now ? start : start.AddDays(Math.Ceiling((now - start).TotalDays / days) * days);
            }
            if (trigger.type == TriggerType.RunWeekly)
            {
                DaysOfTheWeek days = ((WeeklyTrigger)trigger).daysOfWeek;
                DateTime from = start > now ? start : now;
                for (DateTime next = from.Date + start.TimeOfDay; next < from.AddDays(8); next = next.AddDays(1))
                {
                    if (next >= from && (days & (DaysOfTheWeek)(1 << (int)next.DayOfWeek)) != 0)
                        return next;
                }
                return null;
            }
            return start > now ? start : (DateTime?)null;
        }

        private static FaultException<ServiceFault> Fault(ServiceFaultCode code, string error)
        {
            return new FaultException<ServiceFault>(new ServiceFault { faultCode = code, error = error }, error);
        }

        private static FaultException<ServiceFault> Unsupported()
        {
            return Fault(ServiceFaultCode.ActionNotSupported, "The Quick Fields Agent stand-in doesn't offer this operation.");
        }
    }
}
