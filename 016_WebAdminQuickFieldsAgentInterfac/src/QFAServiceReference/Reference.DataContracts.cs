namespace WebAdminQuickFieldsAgentInterface.QFAServiceReference {
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    // The data contracts of the Quick Fields Agent service that IAgentService exchanges, with
    // the members this client reads and writes.

    [DataContract(Name="Trigger", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    [Serializable]
    [KnownType(typeof(StartableTrigger))]
    [KnownType(typeof(RunOnceTrigger))]
    [KnownType(typeof(DailyTrigger))]
    [KnownType(typeof(WeeklyTrigger))]
    [KnownType(typeof(MonthlyTrigger))]
    public class Trigger : INotifyPropertyChanged {
        /// <summary>
        /// Each member has no explicit Name, so its wire element name is the property name;
        /// renaming a property here changes what the service receives and reads back.
        /// </summary>
        [DataMember] public TriggerType type { get; set; }
        [DataMember] public bool disabled { get; set; }
        [DataMember] public int beginYear { get; set; }
        [DataMember] public int beginMonth { get; set; }
        [DataMember] public int beginDay { get; set; }
        [DataMember] public int endYear { get; set; }
        [DataMember] public int endMonth { get; set; }
        [DataMember] public int endDay { get; set; }
        [DataMember] public int endHour { get; set; }
        [DataMember] public int endMinute { get; set; }
        [DataMember] public int interval { get; set; }
        [DataMember] public int duration { get; set; }

        /// <summary>
        /// The Serializable attribute would otherwise take the subscribers along when the object is
        /// serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot leave a null to invoke.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [DataContract(Name="Schedule", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public class Schedule {
        [DataMember] public string name { get; set; }
        [DataMember] public string sessionReferenceName { get; set; }
        /// <summary>
        /// It may hold any of the Trigger subtypes declared as known types on Trigger.
        /// </summary>
        [DataMember] public Trigger trigger { get; set; }
        [DataMember] public int schedulePriority { get; set; }
        [DataMember] public ScheduleOptionFlags options { get; set; }
    }

    [DataContract(Name="SessionReference", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public class SessionReference {
        [DataMember] public string name { get; set; }
        [DataMember] public string sessionId { get; set; }
        [DataMember] public string sessionDescription { get; set; }
        [DataMember] public string sessionFilePath { get; set; }
    }

    [DataContract(Name="CurrentScheduleSnapshot", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public class CurrentScheduleSnapshot {
        [DataMember] public string scheduleId { get; set; }
        [DataMember] public string sessionId { get; set; }
        [DataMember] public ScheduleStatus scheduleStatus { get; set; }
        [DataMember] public TriggerType triggerType { get; set; }
        [DataMember] public DateTime startTime { get; set; }
        /// <summary>
        /// Nullable, so the service can send no value at all rather than a default date.
        /// </summary>
        [DataMember] public DateTime? lastRun { get; set; }
        [DataMember] public DateTime? nextRun { get; set; }
        [DataMember] public LastRunStatusCode lastRunStatusCode { get; set; }
        [DataMember] public int lastStatusRunData { get; set; }
        [DataMember] public int placeInQueue { get; set; }
    }

    [DataContract(Name="Settings", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    public class Settings {
        [DataMember] public string cultureSetting { get; set; }
        [DataMember] public LoggingLevel logging { get; set; }
        [DataMember] public int retention { get; set; }
        [DataMember] public int numberOfAgents { get; set; }
        [DataMember] public int maxNumberOfAgents { get; set; }
        [DataMember] public int inactivity { get; set; }
        [DataMember] public EmailProperties emailProperties { get; set; }
    }

    [DataContract(Name="EmailProperties", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    public class EmailProperties {
        [DataMember] public string serverName { get; set; }
        [DataMember] public int port { get; set; }
        [DataMember] public bool useSSL { get; set; }
        [DataMember] public bool useDefaultAuthentication { get; set; }
        [DataMember] public string userName { get; set; }
        [DataMember] public string password { get; set; }
        [DataMember] public string from { get; set; }
        [DataMember] public string to { get; set; }
        [DataMember] public string subject { get; set; }
        [DataMember] public SchedulingOption schedule { get; set; }
    }

    [DataContract(Name="SchedulingOption", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent")]
    public class SchedulingOption {
        [DataMember] public short daysOfWeek { get; set; }
        [DataMember] public EmailReportType emailReport { get; set; }
        [DataMember] public bool enabled { get; set; }
        [DataMember] public TimeSpan startTime { get; set; }
    }

    [DataContract(Name="LanguageItem", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public class LanguageItem {
        [DataMember] public string languageCode { get; set; }
        [DataMember] public string languageDisplayName { get; set; }
    }

    [DataContract(Name="ServiceFault", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public class ServiceFault {
        [DataMember] public ServiceFaultCode faultCode { get; set; }
        [DataMember] public string error { get; set; }
        /// <summary>
        /// The faults form a chain, and each inner fault may have its own; walk it until a null is
        /// reached.
        /// </summary>
        [DataMember] public ServiceFault innerError { get; set; }
    }

    [DataContract(Name="GenericTransfer", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public class GenericTransfer {
        [DataMember] public string transferId { get; set; }
        [DataMember] public bool transferCompleted { get; set; }
        [DataMember] public GenericTransferItem item1 { get; set; }
        [DataMember] public GenericTransferItem item2 { get; set; }
        [DataMember] public GenericTransferItem item3 { get; set; }
        [DataMember] public GenericTransferItem item4 { get; set; }
        [DataMember] public GenericTransferItem item5 { get; set; }
    }

    /// <summary>
    /// The item member is typed object, so only the types listed here can arrive in it; a new
    /// transferable type needs its own KnownType line.
    /// </summary>
    [DataContract(Name="GenericTransferItem", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    [KnownType(typeof(Schedule))]
    [KnownType(typeof(SessionReference))]
    [KnownType(typeof(CurrentScheduleSnapshot))]
    [KnownType(typeof(Settings))]
    [KnownType(typeof(Results))]
    [KnownType(typeof(InstanceDetails))]
    [KnownType(typeof(OutputLogReference))]
    public class GenericTransferItem {
        [DataMember] public object item { get; set; }
    }

    [DataContract(Name="AsyncOperationResult", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public class AsyncOperationResult {
        [DataMember] public string transferId { get; set; }
        [DataMember] public AsyncOperationStatus status { get; set; }
    }

    [DataContract(Name="Filter", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public class Filter {
        /// <summary>
        /// Name and value pairs, serialized as an array; an empty array and a null one are distinct
        /// on the wire.
        /// </summary>
        [DataMember] public FilterItem[] filterItems { get; set; }
    }

    [DataContract(Name="FilterItem", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public class FilterItem {
        [DataMember] public string name { get; set; }
        [DataMember] public string value { get; set; }
    }

    [DataContract(Name="InstanceDetails", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public class InstanceDetails {
        [DataMember] public string scheduleId { get; set; }
        [DataMember] public string instanceId { get; set; }
    }

    [DataContract(Name="Results", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public class Results {
        [DataMember] public string scheduleId { get; set; }
        [DataMember] public string instanceId { get; set; }
        [DataMember] public string[] resultIds { get; set; }
        [DataMember] public string[] resultValues { get; set; }
    }

    [DataContract(Name="OutputLogReference", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public class OutputLogReference {
        [DataMember] public string scheduleId { get; set; }
        [DataMember] public string instanceId { get; set; }
    }

    [DataContract(Name="AgentItemBrowseInfo", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.ComponentModel")]
    public class AgentItemBrowseInfo {
        [DataMember] public string name { get; set; }
        [DataMember] public string label { get; set; }
        [DataMember] public AgentItemBrowseType type { get; set; }
        /// <summary>
        /// A tree: each entry may hold more entries of its own, so readers recurse.
        /// </summary>
        [DataMember] public AgentItemBrowseInfo[] children { get; set; }
    }

    /// <summary>
    /// It has no members and travels as an empty element, but its Name and Namespace must still
    /// match for the operations that take it.
    /// </summary>
    [DataContract(Name="ConnectOptions", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public class ConnectOptions {
    }

    [DataContract(Name="ConnectResult", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public class ConnectResult {
    }

    [DataContract(Name="TaskOptions", Namespace="http://schemas.datacontract.org/2004/07/Obnevio.QuickFields.Agent.Services")]
    public class TaskOptions {
    }
}
