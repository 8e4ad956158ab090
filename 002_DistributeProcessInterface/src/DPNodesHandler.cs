/*
 * Translates web admin requests into calls on the cluster admin client for a scheduler host and
 * port, and maps the results into the web-side data objects. Each public method opens its own
 * AdminClientUtil, makes one or more admin calls, and disposes the client when its using block
 * ends, so no connection or state is shared between calls. Read methods fetch the whole node list
 * through GetNodeInfo and then project or filter it in memory. Write methods issue commands and
 * turn the admin status into an OperationInfo through Util. Only GetDistributeProcessNavigatorInfo
 * catches exceptions; the other methods have no catch, so connection and admin errors reach their
 * caller.
 */
using System;
using System.Globalization;
using System.Linq;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Admin;
using WebAdminShared.DataObjects;
using WebAdminUtil;

namespace DistributeProcessInterface
{
    public class DPNodesHandler
    {
        /// <summary>
        /// Builds the navigator summary of a cluster. Id, Name and Scheduler are set before the try
        /// block, so when the scheduler cannot be reached the caller still gets those three, with
        /// Workers and both admin flags left at their defaults.
        /// </summary>
        public static DistributeProcessNavigatorInfo GetDistributeProcessNavigatorInfo(string schedulerId, string clusterName, string scheduler, int port)
        {
            var distributeProcessNavigatorInfo = new DistributeProcessNavigatorInfo
            {
                Id = schedulerId,
                Name = clusterName,
                Scheduler = scheduler
            };

            // Every exception is swallowed, so results can be partial. If GetCallerSecurityInfo
            // fails after Workers is filled, the worker list is returned but both admin flags keep
            // their default values.
            try
            {
                using (var admin = new AdminClientUtil(scheduler, port))
                {
                    var nodeInfos = admin.Instance.GetNodeInfo().Items;
                    // The scheduler's worker Id is the scheduler string the caller connected with,
                    // not its host name. GetNodeInfo and GetNodePerformanceInfo accept that same
                    // string through their IsScheduler match. Other workers use their host name as
                    // Id.
                    distributeProcessNavigatorInfo.Workers = nodeInfos.Select(node => new DistributeProcessNavigatorWorker()
                    {
                        Id = node.IsScheduler ? scheduler : node.NodeAddress.NodeId.HostName,
                        Name = node.NodeAddress.NodeId.HostName,
                        IsScheduler = node.IsScheduler
                    }).ToList<DistributeProcessNavigatorWorker>();

                    var callerSecurityInfo = admin.Instance.GetCallerSecurityInfo();
                    // The two flags are computed independently, so a caller holding both roles
                    // gets both set to true.
                    distributeProcessNavigatorInfo.IsReadWriteAdmin = callerSecurityInfo.AuthorizedRoles.Contains(AuthorizationRole.ClusterAdministratorReadWrite);
                    distributeProcessNavigatorInfo.IsReadOnlyAdmin = callerSecurityInfo.AuthorizedRoles.Contains(AuthorizationRole.ClusterAdministratorReadOnly);
                }
            }
            catch (Exception)
            {
                //do nothing
            }

            return distributeProcessNavigatorInfo;
        }

        /// <summary>
        /// Returns one row per node known to the scheduler. A single IdnMapping converts each host
        /// name to its ASCII form for ID; for example "bücher" becomes "xn--bcher-kva", while a
        /// plain ASCII name stays as it is.
        /// </summary>
        public static DistributeProcessNode[] GetList(string scheduler, int port)
        {
            var nameMapping = new IdnMapping();

            using (var admin = new AdminClientUtil(scheduler, port))
            {
                var nodeInfos = admin.Instance.GetNodeInfo().Items;
                // AllowTaskExecution and its Yes/No display are true only for the Enabled and
                // StartingUp states; every other state shows as not allowed. A null NodeVersion
                // becomes an empty string, and a ServiceStartupDate equal to DateTime.MinValue
                // becomes null, meaning unknown.
                return nodeInfos.Select(node => new DistributeProcessNode()
                {
                    ID = nameMapping.GetAscii(node.NodeAddress.NodeId.HostName),
                    TasksCount = node.TasksCount,
                    Name = node.NodeAddress.NodeId.HostName,
                    BufferedPortNum = node.NodeAddress.BufferedPortNum,
                    MetaDataPortNum = node.NodeAddress.MetaDataPortNum,
                    NodeActive = node.NodeActive,
                    NodeActiveDisplay = node.NodeActive ? WebAdminResources.Properties.Resources.STR_YES : WebAdminResources.Properties.Resources.STR_NO,
                    NodeVersion = node.NodeVersion is null ? "" : node.NodeVersion.ToString(),
                    AllowTaskExecution = node.TaskExecutionState == TransitionState.Enabled || node.TaskExecutionState == TransitionState.StartingUp,
                    AllowTaskExecutionDisplay = node.TaskExecutionState == TransitionState.Enabled || node.TaskExecutionState == TransitionState.StartingUp ? WebAdminResources.Properties.Resources.STR_YES : WebAdminResources.Properties.Resources.STR_NO,
                    TaskExecutionState = (int)node.TaskExecutionState,
                    IsScheduler = node.IsScheduler,
                    AverageTaskExecutionRuntimeInMilliseconds = node.PerformanceInfo.AverageTaskExecutionRuntimeInMilliseconds,
                    AverageWindowedTaskExecutionRuntimeInMilliseconds = node.PerformanceInfo.AverageWindowedTaskExecutionRuntimeInMilliseconds,
                    NumberOfTasksExecutedWtihTerminalErrors = node.PerformanceInfo.NumberOfTasksExecutedWtihTerminalErrors,
                    NumberOfTasksInWindow = node.PerformanceInfo.NumberOfTasksInWindow,
                    NumberOfTasksRecievedForTaskExecution = node.PerformanceInfo.NumberOfTasksRecievedForTaskExecution,
                    ServiceStartupDate = node.ServiceStartupDate.Equals(DateTime.MinValue) ? null : (DateTime?)node.ServiceStartupDate

                }).ToArray();
            }
        }

        /// <summary>
        /// Returns the detail of one node for editing, or null when no node matches. A node matches
        /// when its host name equals name, ignoring case, or when it is the scheduler node and name
        /// equals the scheduler string passed in.
        /// </summary>
        public static DistributeProcessNode GetNodeInfo(string scheduler, int port, string name)
        {
            var nameMapping = new IdnMapping();

            using (var admin = new AdminClientUtil(scheduler, port))
            {
                // The filter by name runs in memory over the full list returned by the scheduler.
                var nodeInfos = admin.Instance.GetNodeInfo().Items;

                // The enabled state is computed once per node and reused for three fields.
                // LimitTasksByNumberOfCores is true for either the logical-core or the
                // physical-core policy, but only while the node is enabled. MaxConcurrentTasks
                // falls back to 2 when the node is disabled, has no policy, or has an
                // ExplicitCount of 0. For example, an enabled node with ExplicitCount 8 yields 8,
                // and the same node while disabled yields 2. The projection is lazy, so
                // FirstOrDefault stops at the first match and later nodes are never mapped.
                var info = nodeInfos.Select(node => new {
                    node,
                    enabled = node.TaskExecutionState == TransitionState.Enabled || node.TaskExecutionState == TransitionState.StartingUp
                }).Select(node => new DistributeProcessNode()
                {
                    ID = nameMapping.GetAscii(node.node.NodeAddress.NodeId.HostName),
                    TasksCount = node.node.TasksCount,
                    Name = node.node.NodeAddress.NodeId.HostName,
                    BufferedPortNum = node.node.NodeAddress.BufferedPortNum,
                    MetaDataPortNum = node.node.NodeAddress.MetaDataPortNum,
                    NodeActive = node.node.NodeActive,
                    NodeVersion = node.node.NodeVersion == null ? "" : node.node.NodeVersion.ToString(),
                    TaskExecutionState = (int)node.node.TaskExecutionState,
                    TaskTypes = node.node.ExecutableTaskTypes.Select(type => new ExecutableTaskTypes
                    {
                        Name = type.Desc,
                        ID = type.Id,
                    }).ToArray(),
                    AllowTaskExecution = node.enabled,
                    LimitTasksByNumberOfCores = node.enabled && node.node.MaxConcurrentTasksCountPolicy != null &&
                    (node.node.MaxConcurrentTasksCountPolicy.PolicyType == MaxConcurrentTaskCountPolicyType.OneThreadForEveryLogicalCore
                    || node.node.MaxConcurrentTasksCountPolicy.PolicyType == MaxConcurrentTaskCountPolicyType.OneThreadForEveryPhysicalCore),
                    MaxConcurrentTasks = node.enabled && node.node.MaxConcurrentTasksCountPolicy != null && node.node.MaxConcurrentTasksCountPolicy.ExplicitCount != 0 ? node.node.MaxConcurrentTasksCountPolicy.ExplicitCount : 2,
                    IsScheduler = node.node.IsScheduler,
                    AuthenticationMode = (DPAuthenticationMode)node.node.AuthenticationMode,
                    PrivacySecurityMode = (DPPrivacySecurityMode)node.node.NodeAddress.PrivacySecurityMode,
                    ServerCertificateThumbPrint = node.node.NodeAddress.SslConfig.ServerCertificateThumbPrint

                }).FirstOrDefault(node => node.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                   || node.IsScheduler && scheduler.Equals(name, StringComparison.OrdinalIgnoreCase));

                // Callers receive null when no node matched.
                return info;
            }
        }

        /// <summary>
        /// Reports whether the requested address settings differ from the node's current ones. It
        /// returns false when either argument is null, so no update is sent. It returns true at the
        /// first differing field. Ports and modes are compared exactly. Thumbprints ignore case, so
        /// "AB12" and "ab12" count as unchanged.
        /// </summary>
        private static bool IsNodeCommunicationSettingsChanged(NodeAdminInfo node, NodeComminicationSettingsChanges changes)
        {
            if (node is null || changes is null)
            {
                return false;
            }

            if (node.AuthenticationMode != changes.AuthenticationMode)
            {
                return true;
            }
            if (node.NodeAddress.MetaDataPortNum != changes.NodeMetaDataPortNumber)
            {
                return true;
            }
            if (node.NodeAddress.BufferedPortNum != changes.BufferedCommunicationPortNumber)
            {
                return true;
            }
            if (node.NodeAddress.PrivacySecurityMode != changes.PrivacySecurityMode)
            {
                return true;
            }
            if (!string.Equals(node.NodeAddress.SslConfig.ServerCertificateThumbPrint, changes.SslConfig.ServerCertificateThumbPrint, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies an edited node in a fixed order. It reads the node's current state first, then
        /// enables or disables task execution, and finally sends the communication settings only
        /// when they differ from what was read.
        /// </summary>
        public static void SaveTaskExecutionInfo(string scheduler, int port, DistributeProcessNode node)
        {
            using (var admin = new AdminClientUtil(scheduler, port))
            {
                // The current state is captured before any change, so the comparison near the end
                // uses pre-edit values. The match is by host name only. First throws
                // InvalidOperationException when no node has that name, before any change is made.
                var nodeInfos = admin.Instance.GetNodeInfo().Items.Where(item => string.Equals(item.NodeAddress.NodeId.HostName, node.Name, StringComparison.InvariantCultureIgnoreCase)).First();
                if (node.AllowTaskExecution.Value)
                {
                    admin.Instance.EnableTaskExecution(node.Name);
                    // A set LimitTasksByNumberOfCores always maps to the physical-core policy. A
                    // node read with the logical-core policy, which GetNodeInfo also reports as
                    // limited, is therefore saved with the physical-core policy.
                    var maxCountPolicy = new MaxConcurrentTaskCountPolicy()
                    {
                        PolicyType = node.LimitTasksByNumberOfCores ? MaxConcurrentTaskCountPolicyType.OneThreadForEveryPhysicalCore : MaxConcurrentTaskCountPolicyType.ExplicitCount,
                        ExplicitCount = node.MaxConcurrentTasks
                    };
                    // The result of setting the concurrency policy is passed to
                    // Util.CheckAdminOperationInfo.
                    Util.CheckAdminOperationInfo(admin.Instance.SetMaxConcurrentTaskCount(node.Name, maxCountPolicy));
                }
                else
                {
                    // Disabling is started with the force argument set to false.
                    Util.CheckAdminOperationInfo(admin.Instance.StartDisablingTaskExecution(node.Name, false));
                }

                // Windows authentication always sends the Signed privacy mode, whatever the form
                // holds. Other modes cast the form's value. These enum casts rely on the web-side
                // enums having the same underlying values as the admin enums.
                var communicationChanges = new NodeComminicationSettingsChanges()
                {
                    BufferedCommunicationPortNumber = node.BufferedPortNum,
                    NodeMetaDataPortNumber = node.MetaDataPortNum,
                    AuthenticationMode = (AuthenticationMode)node.AuthenticationMode,
                    PrivacySecurityMode = node.AuthenticationMode == DPAuthenticationMode.Windows ? PrivacySecurityMode.Signed : (PrivacySecurityMode)node.PrivacySecurityMode,
                    SslConfig = new SslConfig()
                    {
                        ServerCertificateThumbPrint = node.ServerCertificateThumbPrint
                    }
                };

                // SetNodeCommunicationSettings is only called when at least one compared field
                // differs from the state read at the start.
                if(IsNodeCommunicationSettingsChanged(nodeInfos, communicationChanges))
                {
                    admin.Instance.SetNodeCommunicationSettings(node.Name, communicationChanges);
                }
            }
        }

        /// <summary>
        /// Reads the scheduler's own address, version and license data. MaxNumNodes is taken only
        /// when LicenseInfo.ModulesRestricted is set, and LicensedModules only when
        /// LicenseInfo.MaxNumNodesRestricted is set; otherwise they are 0 and null. ProductCode is
        /// 0 when there is no license info. SessionID holds the session's CreationTimeTicks.
        /// </summary>
        public static DistributeProcessSchedulerNode GetSchedulerInfo(string scheduler, int port)
        {
            using (var admin = new AdminClientUtil(scheduler, port))
            {
                var info = admin.Instance.GetSchedulerAdminInfo();
                return new DistributeProcessSchedulerNode()
                {
                    Name = info.NodeAddress.NodeId.HostName,
                    BufferedPortNum = info.NodeAddress.BufferedPortNum,
                    MetaDataPortNum = info.NodeAddress.MetaDataPortNum,
                    NodeVersion = info.Version is null ? "" : info.Version.ToString(),
                    SessionID = info.SessionId.CreationTimeTicks,
                    TaskTypes = info.AccumulatorTaskTypes.Select(type => new ExecutableTaskTypes
                    {
                        Name = type.Desc,
                        ID = type.Id,
                    }).ToArray(),
                    PrivacySecurityMode = (DPPrivacySecurityMode)info.NodeAddress.PrivacySecurityMode,
                    ServerCertificateThumbPrint = info.NodeAddress.SslConfig.ServerCertificateThumbPrint,
                    MaxNumNodes = info.LicenseInfo != null && info.LicenseInfo.ModulesRestricted ? info.LicenseInfo.MaxNumNodes : 0,
                    ProductCode = info.LicenseInfo == null ? 0 : info.LicenseInfo.ProductCode,
                    LicensedModules = info.LicenseInfo != null && info.LicenseInfo.MaxNumNodesRestricted ? info.LicenseInfo.LicensedModules : null
                };
            }
        }

        /// <summary>
        /// Copies the job counters field by field. ServiceStartupDate is left for the caller to
        /// fill.
        /// </summary>
        private static DistributeProcessClusterAdminPerformanceInfo WrapPerformanceInfo(ClusterAdminPerformanceInfo info)
        {
            return new DistributeProcessClusterAdminPerformanceInfo
            {
                AverageJobRuntimeInMilliseconds = info.AverageJobRuntimeInMilliseconds,
                AverageWindowedJobRuntimeInMilliseconds = info.AverageWindowedJobRuntimeInMilliseconds,
                NumberOfJobsCompletedSuccesfully = info.NumberOfJobsCompletedSuccesfully,
                NumberOfJobsCompletedWithTerminatingErrors = info.NumberOfJobsCompletedWithTerminatingErrors,
                NumberOfJobsInWindow = info.NumberOfJobsInWindow,
                NumberOfJobsRecieved = info.NumberOfJobsRecieved
            };
        }

        public static DistributeProcessClusterAdminPerformanceInfo GetSchedulerPerformanceInfo(string scheduler, int port)
        {
            using (var admin = new AdminClientUtil(scheduler, port))
            {
                var info = admin.Instance.GetSchedulerAdminInfo();
                // Both the performance counters and the startup date come from one
                // GetSchedulerAdminInfo call, so they describe the same snapshot.
                var result = WrapPerformanceInfo(info.ClusterAdminPerformanceInfo);
                // DateTime.MinValue means the startup time is unknown and becomes null.
                result.ServiceStartupDate = info.ServiceStartupDate.Equals(DateTime.MinValue) ? null : (DateTime?)info.ServiceStartupDate;
                return result;
            }
        }

        /// <summary>
        /// Copies the task counters from a node's PerformanceInfo, and maps a DateTime.MinValue
        /// startup date to null, in the same way as the scheduler version.
        /// </summary>
        private static DistributeProcessNodeAdminPerformanceInfo WrapNodePerformanceInfo(NodeAdminInfo info)
        {
            var result = new DistributeProcessNodeAdminPerformanceInfo
            {
                AssignedTasksCount = info.TasksCount,
                AverageTaskExecutionRuntimeInMilliseconds = info.PerformanceInfo.AverageTaskExecutionRuntimeInMilliseconds,
                AverageWindowedTaskExecutionRuntimeInMilliseconds = info.PerformanceInfo.AverageWindowedTaskExecutionRuntimeInMilliseconds,
                NumberOfTasksExecutedWtihTerminalErrors = info.PerformanceInfo.NumberOfTasksExecutedWtihTerminalErrors,
                NumberOfTasksExecutedSuccessfully = info.PerformanceInfo.NumberOfTasksExecutedSuccessfully,
                NumberOfTasksInWindow = info.PerformanceInfo.NumberOfTasksInWindow,
                NumberOfTasksRecievedForTaskExecution = info.PerformanceInfo.NumberOfTasksRecievedForTaskExecution
            };
            result.ServiceStartupDate = info.ServiceStartupDate.Equals(DateTime.MinValue) ? null : (DateTime?)info.ServiceStartupDate;
            return result;
        }

        /// <summary>
        /// Uses the same matching rule as GetNodeInfo, host name ignoring case or the scheduler
        /// string for the scheduler node. It returns null when nothing matches.
        /// </summary>
        public static DistributeProcessNodeAdminPerformanceInfo GetNodePerformanceInfo(string scheduler, int port, string name)
        {
            using (var admin = new AdminClientUtil(scheduler, port))
            {
                var nodeInfos = admin.Instance.GetNodeInfo().Items;

                var info = nodeInfos.Select(node => new {
                    node,
                    enabled = node.TaskExecutionState == TransitionState.Enabled || node.TaskExecutionState == TransitionState.StartingUp
                }).Where(node => node.node.NodeAddress.NodeId.HostName.Equals(name, StringComparison.OrdinalIgnoreCase)
                   || node.node.IsScheduler && scheduler.Equals(name, StringComparison.OrdinalIgnoreCase))
                    .Select(item => WrapNodePerformanceInfo(item.node)).FirstOrDefault();

                return info;
            }
        }

        /// <summary>
        /// Registers one node, identified by its host and the port mPort, with a single admin call.
        /// The admin status is returned after conversion.
        /// </summary>
        public static OperationInfo Add(string scheduler, int port, string node, int mPort, bool taskExecutionEnabled, bool forceRegisteringNodeWithScheduler)
        {
             using (var admin = new AdminClientUtil(scheduler, port))
            {
                var address = new BasicNodeAddress(node, mPort);
                //just add the node
                var status = admin.Instance.AddNode(address, taskExecutionEnabled, forceRegisteringNodeWithScheduler);
                return Util.ConvertOperationInfo(status);
            }
        }

        /// <summary>
        /// Starts removal for each node in order and stops at the first Failure. For nodes [a, b,
        /// c], if b fails then c is never attempted, and the returned status is b's. Earlier
        /// successes are not reported separately. With an empty array, status stays null when it is
        /// converted.
        /// </summary>
        public static OperationInfo Remove(string scheduler, int port, string[] nodes, bool forceRemoval)
        {
            AdminOperationInfo status = null;

            //just remove the node
            using (var admin = new AdminClientUtil(scheduler, port))
            {
                foreach (var node in nodes)
                {
                    status = admin.Instance.StartRemovingNode(node, forceRemoval);
                    if (status.Status == AdminOperationStatus.Failure)
                    {
                        break;
                    }
                }
            }

            return Util.ConvertOperationInfo(status);
        }

        /// <summary>
        /// Enables task execution on each node in turn and stops at the first Failure. The returned
        /// status is that of the last node attempted, or null for an empty array.
        /// </summary>
        public static OperationInfo Enable(string scheduler, int port, string[] nodes)
        {
            AdminOperationInfo status = null;
            //just enable the node
            using (var admin = new AdminClientUtil(scheduler, port))
            {
                foreach (var node in nodes)
                {
                    status = admin.Instance.EnableTaskExecution(node);
                    if (status.Status == AdminOperationStatus.Failure)
                    {
                        break;
                    }
                }
            }

            return Util.ConvertOperationInfo(status);
        }

        /// <summary>
        /// Starts disabling each node with the given force flag and stops at the first Failure. As
        /// with Enable and Remove, only the last attempted status is returned.
        /// </summary>
        public static OperationInfo Disable(string scheduler, int port, string[] nodes, bool forceDisabling)
        {
            AdminOperationInfo status = null;
            //just disable the node
            using (var admin = new AdminClientUtil(scheduler, port))
            {
                foreach (var node in nodes)
                {
                    status = admin.Instance.StartDisablingTaskExecution(node, forceDisabling);
                    if (status.Status == AdminOperationStatus.Failure)
                    {
                        break;
                    }
                }
            }

            return Util.ConvertOperationInfo(status);
        }
    }
}
