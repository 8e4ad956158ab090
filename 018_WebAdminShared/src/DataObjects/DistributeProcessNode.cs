/*
 * Models nodes and tasks of a distributed processing cluster through inheritance. Per-node
 * performance counters form the base class, DistributeProcessNode adds identity, ports and
 * execution settings, and DistributeProcessSchedulerNode adds session and licensing data for the
 * scheduler. DistributeProcessTask extends DistributeProcessJob, so each task also carries every
 * field of its job.
 */
using System;
using System.Collections.Generic;

namespace WebAdminShared.DataObjects
{
    public class DistributeProcessNodeAdminPerformanceInfo
    {
        public int AssignedTasksCount { get; set; }
        public double AverageTaskExecutionRuntimeInMilliseconds { get; set; }
        public double AverageWindowedTaskExecutionRuntimeInMilliseconds { get; set; }
        public long NumberOfTasksExecutedSuccessfully { get; set; }
        public long NumberOfTasksExecutedWtihTerminalErrors { get; set; }
        public long NumberOfTasksInWindow { get; set; }
        public long NumberOfTasksRecievedForTaskExecution { get; set; }
        public DateTime? ServiceStartupDate { get; set; }
    }

    /// <summary>
    /// Inherits the performance counters, so one object carries both the configuration and the
    /// statistics of a node.
    /// </summary>
    public class DistributeProcessNode : DistributeProcessNodeAdminPerformanceInfo
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public int TasksCount { get; set; }
        public int BufferedPortNum { get; set; }
        public int MetaDataPortNum { get; set; }
        public bool NodeActive { get; set; }
        /// <summary>
        /// NodeActiveDisplay and AllowTaskExecutionDisplay are text forms held next to the typed
        /// values; nothing here keeps them in step.
        /// </summary>
        public string NodeActiveDisplay { get; set; }
        public string NodeVersion { get; set; }
        public int TaskExecutionState { get; set; }
        public ExecutableTaskTypes[] TaskTypes { get; set; }
        /// <summary>
        /// Nullable, so an unknown setting can be told apart from an explicit false.
        /// </summary>
        public bool? AllowTaskExecution { get; set; }
        public string AllowTaskExecutionDisplay { get; set; }
        /// <summary>
        /// LimitTasksByNumberOfCores and MaxConcurrentTasks are stored independently; this class
        /// enforces no rule between them.
        /// </summary>
        public bool LimitTasksByNumberOfCores { get; set; }
        public int MaxConcurrentTasks { get; set; }
        public bool IsScheduler { get; set; }
        public DPAuthenticationMode AuthenticationMode { get; set; }
        public DPPrivacySecurityMode PrivacySecurityMode { get; set; }
        public string ServerCertificateThumbPrint { get; set; }
    }

    /// <summary>
    /// Derives from DistributeProcessNode, so a scheduler can be passed anywhere a node is
    /// expected.
    /// </summary>
    public class DistributeProcessSchedulerNode : DistributeProcessNode
    {
        public long SessionID { get; set; }
        public int MaxNumNodes { get; set; }
        /// <summary>
        /// Not initialised, so it stays null until assigned.
        /// </summary>
        public List<string> LicensedModules { get; set; }
        public int ProductCode { get; set; }
    }

    /// <summary>
    /// Inherits all job fields, so each task repeats job-level data such as JobId and JobStatus
    /// alongside its own TaskID and TaskStatus.
    /// </summary>
    public class DistributeProcessTask : DistributeProcessJob
    {
        public int TaskID { get; set; }
        public string TaskStatus { get; set; }
        public string SourcHostName { get; set; }
        public int SourceBurfferedPort { get; set; }
        public int SourceStreamingPort { get; set; }
        public string WorkerHostName { get; set; }
        public int WorkerBurfferedPort { get; set; }
        public int WorkerStreamingPort { get; set; }
        public string TaskType { get; set; }

    }

    public class ExecutableTaskTypes
    {
        public string Name { get; set; }
        public string ID { get; set; }
    }

}
