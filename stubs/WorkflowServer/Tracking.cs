// Stand-in for the workflow server's tracking and reporting (Obnevio.Workflow.Objects: WorkflowTracking,
// WorkflowReporting, SearchFilter...; Obnevio.Workflow.Objects.Instances: WorkflowInstance and what it
// records). The stand-in runs no workflows: instances, their messages and tasks exist only as records
// of the in-memory server, which starts with those of its seed (Instance elements, see WorkflowInstance.Load).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Obnevio.Workflow.Objects.Instances;

namespace Obnevio.Workflow.Objects
{
    /// <summary>
    /// The saved searches of a server.
    /// </summary>
    public class WorkflowTracking : ConnectedObject
    {
        internal WorkflowTracking(WorkflowConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Gets the user's own searches and the public ones.
        /// </summary>
        public IEnumerable<SearchFilterInfo> GetUserSearchFilters(string userName)
        {
            lock (Server)
            {
                return Server.Filters.Where(f => f.IsPublic || string.Equals(f.Owner, userName, StringComparison.OrdinalIgnoreCase))
                    .Select(f => new SearchFilterInfo(f.Name, f.FilterId)).ToList();
            }
        }

        /// <summary>
        /// Finds the recorded instances the options select (every option left empty, 0 or -1 selects all),
        /// newest first: the workflow's name (and version, when above 0), the initiator, the starting entry's
        /// name, folder path and id range (when the maximum is above 0), and their archive status.
        /// </summary>
        public IEnumerable<WorkflowInstance> SearchInstances(SearchFilterOptions options, SearchFilterOptions.ArchiveStatus archiveStatus)
        {
            lock (Server)
            {
                return Server.Instances.Where(i => (string.IsNullOrEmpty(options.WorkflowName) || string.Equals(i.WorkflowName, options.WorkflowName, StringComparison.OrdinalIgnoreCase))
                    && (options.WorkflowVersion <= 0 || i.WorkflowVersionNumber == options.WorkflowVersion)
                    && (string.IsNullOrEmpty(options.WorkflowUser) || string.Equals(i.Initiator.Name, options.WorkflowUser, StringComparison.OrdinalIgnoreCase))
                    && (string.IsNullOrEmpty(options.EntryName) || string.Equals(EntryName(i.StartingEntry), options.EntryName, StringComparison.OrdinalIgnoreCase))
                    && (string.IsNullOrEmpty(options.EntryPath) || string.Equals(EntryFolder(i.StartingEntry), options.EntryPath, StringComparison.OrdinalIgnoreCase))
                    && (options.MaxEntryId <= 0 || (i.StartingEntry.Id >= options.MinEntryId && i.StartingEntry.Id <= options.MaxEntryId))
                    && (archiveStatus == SearchFilterOptions.ArchiveStatus.All || i.IsArchived == (archiveStatus == SearchFilterOptions.ArchiveStatus.Archived)))
                    .OrderByDescending(i => i.StartTime).ToList();
            }
        }

        /// <summary>
        /// Makes a new private search of the user; it is stored on <see cref="SaveSearchFilter"/>.
        /// </summary>
        public SearchFilter CreateSearchFilter(string name, string userName)
        {
            return new SearchFilter { FilterId = Guid.NewGuid(), Name = name, Owner = userName, Options = new SearchFilterOptions() };
        }

        /// <summary>
        /// Stores the search, in place of the one with its id.
        /// </summary>
        public void SaveSearchFilter(SearchFilter filter)
        {
            lock (Server)
            {
                Server.Filters.RemoveAll(f => f.FilterId == filter.FilterId);
                Server.Filters.Add(filter);
            }
        }

        public void DeleteSearchFilter(Guid filterId)
        {
            lock (Server)
            {
                if (Server.Filters.RemoveAll(f => f.FilterId == filterId) == 0)
                {
                    throw new WfsoObjectNotFoundException(KnownTransfer.SearchFilter.ToString(), filterId);
                }
            }
        }

        private static string EntryName(StartingEntry entry)
        {
            string path = entry.FullPath ?? string.Empty;
            return path.Substring(path.LastIndexOf('\\') + 1);
        }

        private static string EntryFolder(StartingEntry entry)
        {
            string path = entry.FullPath ?? string.Empty;
            int slash = path.LastIndexOf('\\');
            return slash > 0 ? path.Substring(0, slash) : "\\";
        }

        public SearchFilter GetSearchFilter(Guid filterId)
        {
            lock (Server)
            {
                SearchFilter filter = Server.Filters.FirstOrDefault(f => f.FilterId == filterId);
                if (filter == null)
                {
                    throw new WfsoObjectNotFoundException(KnownTransfer.SearchFilter.ToString(), filterId);
                }
                return filter;
            }
        }
    }

    public class WorkflowReporting : ConnectedObject
    {
        internal WorkflowReporting(WorkflowConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// Averages the run time of the recorded instances of the workflow (and version, when above 0)
        /// the options name; one row, none when no instance matches.
        /// </summary>
        public IEnumerable<RunningActivitiesResult> CreateActivityReport(SearchFilterOptions options, bool includeRunning)
        {
            lock (Server)
            {
                List<WorkflowInstance> instances = Server.Instances.Where(i => (options.WorkflowName == null || i.WorkflowName == options.WorkflowName)
                    && (options.WorkflowVersion <= 0 || i.WorkflowVersionNumber == options.WorkflowVersion)
                    && (includeRunning || (i.Status != WorkflowInstanceStatus.Running && i.Status != WorkflowInstanceStatus.Idle))).ToList();
                List<RunningActivitiesResult> rows = new List<RunningActivitiesResult>();
                if (instances.Count > 0)
                {
                    rows.Add(new RunningActivitiesResult { AverageTime = TimeSpan.FromTicks((long)instances.Average(i => i.TotalInstanceDuration.Ticks)) });
                }
                return rows;
            }
        }
    }

    public class RunningActivitiesResult
    {
        public TimeSpan AverageTime { get; internal set; }
    }

    /// <summary>
    /// A saved search.
    /// </summary>
    public class SearchFilter
    {
        public Guid FilterId { get; internal set; }

        public string Name { get; set; }

        internal string Owner { get; set; }

        public bool IsPublic { get; set; }

        public SearchFilterOptions Options { get; set; }
    }

    public class SearchFilterInfo
    {
        public SearchFilterInfo(string name, Guid id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; private set; }

        public Guid Id { get; private set; }
    }

    /// <summary>
    /// What a search of instances looks for.
    /// </summary>
    public class SearchFilterOptions
    {
        public enum ArchiveStatus
        {
            Active,
            Archived,
            All,
        }

        public string WorkflowName { get; set; }

        /// <summary>
        /// Gets or sets the version searched; -1 for any.
        /// </summary>
        public int WorkflowVersion { get; set; }

        public string WorkflowUser { get; set; }

        public string EntryName { get; set; }

        public string EntryPath { get; set; }

        public int MinEntryId { get; set; }

        public int MaxEntryId { get; set; }
    }

    /// <summary>
    /// A row of a search of instances.
    /// </summary>
    public class SearchResult
    {
    }

    /// <summary>
    /// The user who started an instance.
    /// </summary>
    public class Initiator
    {
        public string Name { get; internal set; }
    }

    /// <summary>
    /// The repository entry an instance started on.
    /// </summary>
    public class StartingEntry
    {
        public string Server { get; internal set; }

        public string Repository { get; internal set; }

        public int Id { get; internal set; }

        public Guid EntryGuid { get; internal set; }

        public string FullPath { get; internal set; }

        public bool IsEmptyEntry { get { return Id <= 0; } }
    }
}

namespace Obnevio.Workflow.Objects.Instances
{
    public enum WorkflowInstanceStatus
    {
        Unknown,
        Running,
        Idle,
        Suspended,
        Terminated,
        Completed,
        Complete = Completed,
        Error,
    }

    /// <summary>
    /// The tracked events of an instance.
    /// </summary>
    public enum WorkflowStatusProxy
    {
        Created,
        Started,
        Idle,
        Suspended,
        Resumed,
        Completed,
        Terminated,
        Aborted,
        Exception,
    }

    public enum WorkflowActivityStatus
    {
        Executing,
        Closed,
    }

    public enum WorkflowInstanceMessageType
    {
        Informational,
        Warning,
        Error,
        Exception,
        ErrorFromWorkflow,
        Tracking,
        Token,
        // The designer asks for a run's tokens as TokenReceived and its token grid handles them as Token: one kind of message.
        TokenReceived = Token,
        Cookie,
        Custom,
        User,
        AssertionConditionMessage,
    }

    public enum TaskStatus
    {
        Starting,
        Queued,
        Qualifying,
        Executing,
        Executed,
        Retrying,
        Failed,
        Completed,
        Aborted,
    }

    /// <summary>
    /// A recorded run of a workflow.
    /// </summary>
    public class WorkflowInstance : ConnectedObject
    {
        internal readonly List<WorkflowInstanceMessage> Messages = new List<WorkflowInstanceMessage>();
        internal readonly List<Task> Tasks = new List<Task>();
        internal readonly List<InstanceParameter> Parameters = new List<InstanceParameter>();

        public Guid InstanceId { get; internal set; }

        internal Guid ParentInstanceId { get; set; }

        public int WorkflowId { get; internal set; }

        public string WorkflowName { get; internal set; }

        public int WorkflowVersionNumber { get; internal set; }

        public string WorkflowRuleName { get; internal set; }

        public WorkflowInstanceStatus Status { get; internal set; }

        public DateTime StartTime { get; internal set; }

        public DateTime StatusChanged { get { return StatusChangedUTC.ToLocalTime(); } }

        public DateTime StatusChangedUTC { get; internal set; }

        public TimeSpan TotalInstanceDuration { get { return StatusChanged - StartTime; } }

        public Initiator Initiator { get; internal set; }

        public StartingEntry StartingEntry { get; internal set; }

        public bool IsBusinessProcess { get { return BusinessProcess != null; } }

        /// <summary>
        /// Gets whether the server moved the finished instance to its archive.
        /// </summary>
        public bool IsArchived { get; internal set; }

        internal BusinessProcessInstance BusinessProcess { get; set; }

        public bool HasErrorMessages
        {
            get { return Messages.Any(m => m.MessageType == WorkflowInstanceMessageType.Error || m.MessageType == WorkflowInstanceMessageType.Exception); }
        }

        public bool HasWarningMessages
        {
            get { return Messages.Any(m => m.MessageType == WorkflowInstanceMessageType.Warning); }
        }

        /// <summary>
        /// Reads a seeded instance: the Instance element's attributes (id, parent, workflow, version, rule,
        /// status, started, statusChanged (UTC), initiator, archived), its StartingEntry and the records the
        /// server kept of its run: Message (type, activity, activityId, time, key; the text is the message),
        /// Token (name, value: a token value the workflow received), Condition (success, trace), Task (type, status, started, statusTime, nextTry,
        /// retries, progress, message) and Parameter (name, value, output) elements.
        /// </summary>
        internal static WorkflowInstance Load(XElement element, WorkflowServer server)
        {
            string workflowName = (string)element.Attribute("workflow");
            StoredWorkflow workflow = server.Workflows.FirstOrDefault(w => string.Equals(w.Name, workflowName, StringComparison.OrdinalIgnoreCase));
            XElement entry = element.Element("StartingEntry");
            WorkflowInstance instance = new WorkflowInstance
            {
                Connection = server.Records,
                InstanceId = (Guid)element.Attribute("id"),
                ParentInstanceId = (Guid?)element.Attribute("parent") ?? Guid.Empty,
                WorkflowId = workflow != null ? workflow.Id : 0,
                WorkflowName = workflowName,
                WorkflowVersionNumber = (int?)element.Attribute("version") ?? 1,
                WorkflowRuleName = (string)element.Attribute("rule"),
                Status = (WorkflowInstanceStatus)Enum.Parse(typeof(WorkflowInstanceStatus), (string)element.Attribute("status")),
                StartTime = Time(element, "started").ToLocalTime(),
                StatusChangedUTC = Time(element, "statusChanged"),
                Initiator = new Initiator { Name = (string)element.Attribute("initiator") },
                IsArchived = (bool?)element.Attribute("archived") ?? false,
                StartingEntry = entry == null ? new StartingEntry() : new StartingEntry
                {
                    Server = (string)entry.Attribute("server"),
                    Repository = (string)entry.Attribute("repository"),
                    Id = (int)entry.Attribute("id"),
                    EntryGuid = (Guid?)entry.Attribute("guid") ?? Guid.Empty,
                    FullPath = (string)entry.Attribute("path"),
                },
            };
            foreach (XElement record in element.Elements())
            {
                switch (record.Name.LocalName)
                {
                    case "Message":
                        instance.Messages.Add(Message(new WorkflowInstanceMessage(), record, (WorkflowInstanceMessageType)Enum.Parse(typeof(WorkflowInstanceMessageType), (string)record.Attribute("type")), (string)record.Attribute("key"), record.Value));
                        break;
                    case "Token":
                        instance.Messages.Add(Message(new WorkflowInstanceTokenMessage(), record, WorkflowInstanceMessageType.TokenReceived, (string)record.Attribute("name"), (string)record.Attribute("value")));
                        break;
                    case "Condition":
                        WorkflowInstanceConditionMessage condition = (WorkflowInstanceConditionMessage)Message(new WorkflowInstanceConditionMessage(), record, WorkflowInstanceMessageType.AssertionConditionMessage, null, null);
                        condition.Success = (bool)record.Attribute("success");
                        condition.TraceLog = (string)record.Attribute("trace");
                        instance.Messages.Add(condition);
                        break;
                    case "Task":
                        instance.Tasks.Add(new Task
                        {
                            Connection = server.Records,
                            Instance = instance,
                            ActivityName = (string)record.Attribute("activity"),
                            TaskType = (string)record.Attribute("type"),
                            StartTime = Time(record, "started").ToLocalTime(),
                            StatusTimeUTC = Time(record, "statusTime"),
                            NextTryUTC = record.Attribute("nextTry") != null ? Time(record, "nextTry") : (DateTime?)null,
                            RetryCount = (int?)record.Attribute("retries") ?? 0,
                            Progress = new TaskProgress
                            {
                                Status = (TaskStatus)Enum.Parse(typeof(TaskStatus), (string)record.Attribute("status")),
                                Progress = (int?)record.Attribute("progress") ?? 0,
                                Message = (string)record.Attribute("message"),
                            },
                        });
                        break;
                    case "Parameter":
                        InstanceParameter parameter = (bool?)record.Attribute("output") == true ? new InstanceParameter.OutputParameter() : new InstanceParameter();
                        parameter.Name = (string)record.Attribute("name");
                        parameter.Value = (string)record.Attribute("value");
                        instance.Parameters.Add(parameter);
                        break;
                }
            }
            return instance;
        }

        private static WorkflowInstanceMessage Message(WorkflowInstanceMessage message, XElement record, WorkflowInstanceMessageType type, string key, string data)
        {
            message.MessageType = type;
            message.ActivityName = (string)record.Attribute("activity");
            message.ActivityId = (long?)record.Attribute("activityId") ?? 0;
            message.Timestamp = Time(record, "time");
            message.RawMessageKey = key;
            message.RawMessageData = data;
            return message;
        }

        private static DateTime Time(XElement element, string name)
        {
            return DateTime.Parse((string)element.Attribute(name), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        public IEnumerable<WorkflowInstanceMessage> GetAllMessages()
        {
            return Messages.ToList();
        }

        /// <summary>
        /// Gets the messages the server itself tracked (not the tokens, cookies and custom data the workflow sent).
        /// </summary>
        public IEnumerable<WorkflowInstanceMessage> GetAllTrackingMessages()
        {
            return Messages.Where(m => !(m is WorkflowInstanceTokenMessage || m is WorkflowInstanceCookieMessage || m is WorkflowInstanceCustomMessage)).ToList();
        }

        public IEnumerable<Task> GetAllTasks()
        {
            return Tasks.ToList();
        }

        public IEnumerable<InstanceParameter> GetInputParameters()
        {
            return Parameters.Where(p => !(p is InstanceParameter.OutputParameter)).ToList();
        }

        public IEnumerable<InstanceParameter> GetOutputParameters()
        {
            return Parameters.Where(p => p is InstanceParameter.OutputParameter).ToList();
        }

        public BusinessProcessInstance GetBusinessProcessInstance()
        {
            return BusinessProcess;
        }

        public WorkflowInstance GetParentInstance()
        {
            lock (Server)
            {
                return Server.Instances.FirstOrDefault(i => i.InstanceId == ParentInstanceId);
            }
        }

        public IEnumerable<WorkflowInstance> GetChildrenInstances()
        {
            lock (Server)
            {
                return Server.Instances.Where(i => i.ParentInstanceId == InstanceId).ToList();
            }
        }
    }

    public class WorkflowInstanceMessage
    {
        public WorkflowInstanceMessageType MessageType { get; internal set; }

        public DateTime Timestamp { get; internal set; }

        public long ActivityId { get; internal set; }

        public string ActivityName { get; internal set; }

        public string RawMessageKey { get; internal set; }

        public object RawMessageData { get; internal set; }
    }

    public class WorkflowInstanceTokenMessage : WorkflowInstanceMessage
    {
        public string TokenName { get { return RawMessageKey; } }

        public string TokenValue { get { return Convert.ToString(RawMessageData); } }
    }

    public class WorkflowInstanceCookieMessage : WorkflowInstanceMessage
    {
        public string SourceURL { get { return RawMessageKey; } }

        public string Cookies { get { return Convert.ToString(RawMessageData); } }
    }

    public class WorkflowInstanceCustomMessage : WorkflowInstanceMessage
    {
    }

    /// <summary>
    /// The result of a condition an activity checked.
    /// </summary>
    public class WorkflowInstanceConditionMessage : WorkflowInstanceMessage
    {
        public bool Success { get; internal set; }

        public object Extension { get; internal set; }

        public string TraceLog { get; internal set; }
    }

    public class InstanceParameter
    {
        public string Name { get; internal set; }

        public object Value { get; internal set; }

        public class OutputParameter : InstanceParameter
        {
        }
    }

    public class TaskProgress
    {
        public TaskStatus Status { get; internal set; }

        public int Progress { get; internal set; }

        public string Message { get; internal set; }

        /// <summary>
        /// Does nothing: the progress is the server's own record.
        /// </summary>
        public void Refresh()
        {
        }
    }

    /// <summary>
    /// A task an activity of an instance handed to the server.
    /// </summary>
    public class Task : ConnectedObject
    {
        public WorkflowInstance Instance { get; internal set; }

        public string ActivityName { get; internal set; }

        public string TaskType { get; internal set; }

        public DateTime StartTime { get; internal set; }

        public DateTime StatusTimeUTC { get; internal set; }

        public DateTime? NextTryUTC { get; internal set; }

        public int RetryCount { get; internal set; }

        public TaskProgress Progress { get; internal set; }

        public TaskStatus Status { get { return Progress.Status; } }

        /// <summary>
        /// Does nothing: the task is the server's own record.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Queues the task again; the stand-in records the retry but runs nothing.
        /// </summary>
        public void RetryTask()
        {
            lock (Server)
            {
                RetryCount++;
                StatusTimeUTC = DateTime.UtcNow;
                NextTryUTC = null;
                Progress.Status = TaskStatus.Queued;
                Progress.Progress = 0;
                Progress.Message = null;
            }
        }
    }

    public class BusinessProcessInstance
    {
        internal readonly List<BusinessProcessStep> Steps = new List<BusinessProcessStep>();
        internal readonly List<BusinessProcessInstanceParticipant> Participants = new List<BusinessProcessInstanceParticipant>();

        public string InstanceName { get; internal set; }

        public string CurrentStatus { get; internal set; }

        public IEnumerable<BusinessProcessStep> GetBusinessProcessInstanceSteps()
        {
            return Steps.ToList();
        }

        public List<BusinessProcessInstanceParticipant> GetBusinessProcessInstanceParticipants()
        {
            return Participants.ToList();
        }
    }

    public class BusinessProcessStep
    {
        public long Id { get; internal set; }

        public string Name { get; internal set; }

        public string Instructions { get; internal set; }

        public string Resolution { get; internal set; }

        public DateTime StartDateUtc { get; internal set; }

        public DateTime? EndDateUtc { get; internal set; }

        public DateTime? DueDateUtc { get; internal set; }

        /// <summary>
        /// Gets the run time in milliseconds of a finished step.
        /// </summary>
        public long? Duration
        {
            get { return EndDateUtc.HasValue ? (long)(EndDateUtc.Value - StartDateUtc).TotalMilliseconds : (long?)null; }
        }

        public TimeSpan? AverageDuration { get; internal set; }
    }

    public class BusinessProcessInstanceParticipant
    {
        public long Id { get; internal set; }

        public long StepId { get; internal set; }

        public int? RoleId { get; internal set; }

        public string RoleName { get; internal set; }

        public string AccountName { get; internal set; }

        public string Email { get; internal set; }

        public DateTime StartTimeUTC { get; internal set; }

        public DateTime? EndTimeUTC { get; internal set; }
    }
}
