// Stands in for Obnevio.DistributedProcessing.Common.Admin (the Distributed Processing cluster's
// admin types): what the scheduler reports about nodes, jobs, tasks and roles, and the answers to
// admin operations.
using System;
using System.Collections.Generic;

namespace Obnevio.DistributedProcessing.Common.Admin
{
    public class AdminInfo<T>
    {
        public List<T> Items { get; set; }
    }

    public enum TransitionState
    {
        Disabled,
        StartingUp,
        Enabled,
        ShuttingDown
    }

    public enum MaxConcurrentTaskCountPolicyType
    {
        ExplicitCount,
        OneThreadForEveryLogicalCore,
        OneThreadForEveryPhysicalCore
    }

    public class MaxConcurrentTaskCountPolicy
    {
        public MaxConcurrentTaskCountPolicyType PolicyType { get; set; }
        public int ExplicitCount { get; set; }
    }

    /// <summary>Roles in the order and with the values of the web admin's own role list.</summary>
    public enum AuthorizationRole
    {
        ReadWriteAdmin = 0,
        Client = 1,
        Node = 2,
        ReadOnlyAdmin = 3,
        ClusterAdministratorReadWrite = ReadWriteAdmin,
        ClusterAdministratorReadOnly = ReadOnlyAdmin
    }

    public class WindowsAccount
    {
        public string Name { get; set; }
        public string Sid { get; set; }
    }

    public class RoleMembers
    {
        public List<WindowsAccount> WindowsAccounts { get; set; }
    }

    public class AuthorizationRoleMappings
    {
        public RoleMembers ReadWriteAdministrators { get; set; }
        public RoleMembers ReadOnlyAdministrators { get; set; }
        public RoleMembers Clients { get; set; }
        public RoleMembers Nodes { get; set; }
    }

    public class AuthorizationRoleModificationArgs
    {
        public AuthorizationRole Role { get; set; }
        public List<string> WindowsUserOrGroupSids { get; set; }
    }

    public class AdminCallerSecurityInfo
    {
        public List<AuthorizationRole> AuthorizedRoles { get; set; }
    }

    public class NodePerformanceInfo
    {
        public double AverageTaskExecutionRuntimeInMilliseconds { get; set; }
        public double AverageWindowedTaskExecutionRuntimeInMilliseconds { get; set; }
        public long NumberOfTasksExecutedSuccessfully { get; set; }
        public long NumberOfTasksExecutedWtihTerminalErrors { get; set; }
        public long NumberOfTasksInWindow { get; set; }
        public long NumberOfTasksRecievedForTaskExecution { get; set; }
    }

    public class NodeAdminInfo
    {
        public NodeAddress NodeAddress { get; set; }
        public bool IsScheduler { get; set; }
        public bool NodeActive { get; set; }
        public Version NodeVersion { get; set; }
        public DateTime ServiceStartupDate { get; set; }
        public int TasksCount { get; set; }
        public TransitionState TaskExecutionState { get; set; }
        public MaxConcurrentTaskCountPolicy MaxConcurrentTasksCountPolicy { get; set; }
        public AuthenticationMode AuthenticationMode { get; set; }
        public List<TaskType> ExecutableTaskTypes { get; set; }
        public NodePerformanceInfo PerformanceInfo { get; set; }
        public AuthorizationRoleMappings AuthorizationRoleMappings { get; set; }
    }

    public class NodeComminicationSettingsChanges
    {
        public int NodeMetaDataPortNumber { get; set; }
        public int BufferedCommunicationPortNumber { get; set; }
        public AuthenticationMode AuthenticationMode { get; set; }
        public PrivacySecurityMode PrivacySecurityMode { get; set; }
        public SslConfig SslConfig { get; set; }
    }

    public class ClusterAdminPerformanceInfo
    {
        public double AverageJobRuntimeInMilliseconds { get; set; }
        public double AverageWindowedJobRuntimeInMilliseconds { get; set; }
        public long NumberOfJobsCompletedSuccesfully { get; set; }
        public long NumberOfJobsCompletedWithTerminatingErrors { get; set; }
        public int NumberOfJobsInWindow { get; set; }
        public long NumberOfJobsRecieved { get; set; }
    }

    public class LicenseInfo
    {
        public int ProductCode { get; set; }
        public bool ModulesRestricted { get; set; }
        public bool MaxNumNodesRestricted { get; set; }
        public int MaxNumNodes { get; set; }
        public List<string> LicensedModules { get; set; }
    }

    public class SchedulerAdminInfo
    {
        public NodeAddress NodeAddress { get; set; }
        public Version Version { get; set; }
        public SessionId SessionId { get; set; }
        public DateTime ServiceStartupDate { get; set; }
        public List<TaskType> AccumulatorTaskTypes { get; set; }
        public LicenseInfo LicenseInfo { get; set; }
        public ClusterAdminPerformanceInfo ClusterAdminPerformanceInfo { get; set; }
    }

    public class JobPerformanceInfo
    {
        public DateTime? EndTime { get; set; }
    }

    public class JobAdminInfo
    {
        public JobId JobId { get; set; }
        public JobStatus JobStatus { get; set; }
        public string JobDescription { get; set; }
        public DateTime JobStartTime { get; set; }
        public JobPerformanceInfo JobPerformanceInfo { get; set; }
        public string ClientApplicationName { get; set; }
        public string ClientApplicationHostName { get; set; }
    }

    public enum TaskStatus
    {
        WaitingOnScheduler,
        WaitingOnWorker,
        Running,
        Done,
        Failed,
        Any
    }

    public class TaskAdminInfo
    {
        public TaskId TaskID { get; set; }
        public TaskType TaskType { get; set; }
        public TaskStatus TaskStatus { get; set; }
        public NodeAddress JobSourceAddress { get; set; }
        public NodeAddress WorkerAddress { get; set; }
    }

    /// <summary>Values as the web admin's own operation status list has them.</summary>
    public enum AdminOperationStatus
    {
        Unknown,
        InProgress,
        Done,
        Failed,
        Failure = Failed
    }

    /// <summary>Values as the web admin's own operation error list has them.</summary>
    public enum AdminOperationErrorCode
    {
        Unknown,
        NodeAlreadyExists,
        ErrorInContactingNode,
        CouldNotFindAlternateNode,
        NodeNotFound,
        NodeBeingRemovedIsScheduler,
        AddressCouldNotBeResolved
    }

    public class AdminOperationError
    {
        public AdminOperationErrorCode ErrorCode { get; set; }
        public string Message { get; set; }
    }

    public class AdminOperationInfo
    {
        public bool AsyncOperation { get; set; }
        public string ClientApplicationName { get; set; }
        public string ClientHostName { get; set; }
        public string Description { get; set; }
        public AdminOperationStatus Status { get; set; }
        public AdminOperationError Error { get; set; }
    }
}
