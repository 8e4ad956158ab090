// Stands in for Obnevio.DistributedProcessing.Common.Communication.DpsAdminClient, the admin client
// of the Distributed Processing scheduler: each call works on the in-memory cluster (Cluster.cs).
// An address other than the scheduler's host and metadata port can't be reached
// (EndpointNotFoundException); a node that isn't the scheduler answers with a DpsFault.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using Obnevio.DistributedProcessing.Common.Admin;

namespace Obnevio.DistributedProcessing.Common.Communication
{
    public class DpsAdminClient
    {
        private readonly BasicNodeAddress address;

        public DpsAdminClient(BasicNodeAddress address)
        {
            this.address = address;
        }

        public void Close()
        {
        }

        public SchedulerAdminInfo GetSchedulerAdminInfo()
        {
            lock (Cluster.Gate)
            {
                NodeAdminInfo scheduler = Connect();
                List<JobAdminInfo> jobs = Cluster.Jobs.Select(j => j.Info).ToList();
                List<JobAdminInfo> ended = jobs.Where(j => j.JobPerformanceInfo.EndTime.HasValue).ToList();
                double average = ended.Count == 0 ? 0 : ended.Average(j => (j.JobPerformanceInfo.EndTime.Value - j.JobStartTime).TotalMilliseconds);
                return new SchedulerAdminInfo
                {
                    NodeAddress = scheduler.NodeAddress,
                    Version = scheduler.NodeVersion,
                    SessionId = Cluster.Session,
                    ServiceStartupDate = scheduler.ServiceStartupDate,
                    AccumulatorTaskTypes = scheduler.ExecutableTaskTypes,
                    ClusterAdminPerformanceInfo = new ClusterAdminPerformanceInfo
                    {
                        NumberOfJobsRecieved = jobs.Count,
                        NumberOfJobsInWindow = jobs.Count,
                        NumberOfJobsCompletedSuccesfully = jobs.Count(j => j.JobStatus.Done && !j.JobStatus.HasFailed && !j.JobStatus.IsCancelled),
                        NumberOfJobsCompletedWithTerminatingErrors = jobs.Count(j => j.JobStatus.HasFailed),
                        AverageJobRuntimeInMilliseconds = average,
                        AverageWindowedJobRuntimeInMilliseconds = average
                    }
                };
            }
        }

        public AdminInfo<NodeAdminInfo> GetNodeInfo()
        {
            lock (Cluster.Gate)
            {
                Connect();
                return new AdminInfo<NodeAdminInfo> { Items = Cluster.Nodes.ToList() };
            }
        }

        public AdminInfo<JobAdminInfo> GetJobInfo()
        {
            lock (Cluster.Gate)
            {
                Connect();
                return new AdminInfo<JobAdminInfo> { Items = Cluster.Jobs.Select(j => j.Info).ToList() };
            }
        }

        public AdminInfo<TaskAdminInfo> GetTaskInfo(TaskStatus status)
        {
            lock (Cluster.Gate)
            {
                Connect();
                return new AdminInfo<TaskAdminInfo> { Items = Cluster.Jobs.SelectMany(j => j.Tasks).Where(t => status == TaskStatus.Any || t.TaskStatus == status).ToList() };
            }
        }

        /// <summary>
        /// The roles the scheduler node gives Everyone or the calling Windows account (by name).
        /// </summary>
        public AdminCallerSecurityInfo GetCallerSecurityInfo()
        {
            lock (Cluster.Gate)
            {
                NodeAdminInfo scheduler = Connect();
                string caller = WindowsIdentity.GetCurrent().Name;
                List<AuthorizationRole> roles = new List<AuthorizationRole>();
                foreach (AuthorizationRole role in new[] { AuthorizationRole.ReadWriteAdmin, AuthorizationRole.Client, AuthorizationRole.Node, AuthorizationRole.ReadOnlyAdmin })
                {
                    if (Cluster.Members(scheduler, role).Any(a => a.Sid == "S-1-1-0" || string.Equals(a.Name, caller, StringComparison.OrdinalIgnoreCase)))
                        roles.Add(role);
                }
                return new AdminCallerSecurityInfo { AuthorizedRoles = roles };
            }
        }

        public AdminOperationInfo AddNode(BasicNodeAddress node, bool taskExecutionEnabled, bool forceRegisteringNodeWithScheduler)
        {
            lock (Cluster.Gate)
            {
                NodeAdminInfo scheduler = Connect();
                if (Cluster.Find(node.HostName) != null)
                    return Failed("Add node " + node.HostName, AdminOperationErrorCode.NodeAlreadyExists, "The node " + node.HostName + " is already part of the cluster.");

                NodeAdminInfo added = Cluster.NewNode(node.HostName, node.Port, scheduler.NodeAddress.BufferedPortNum, taskExecutionEnabled);
                added.NodeVersion = scheduler.NodeVersion;
                added.MaxConcurrentTasksCountPolicy.ExplicitCount = scheduler.MaxConcurrentTasksCountPolicy.ExplicitCount;
                added.ExecutableTaskTypes = scheduler.ExecutableTaskTypes.ToList();
                Cluster.Nodes.Add(added);
                return Done("Add node " + node.HostName);
            }
        }

        public AdminOperationInfo StartRemovingNode(string hostName, bool forceRemoval)
        {
            lock (Cluster.Gate)
            {
                Connect();
                NodeAdminInfo node = Cluster.Find(hostName);
                if (node == null)
                    return Failed("Remove node " + hostName, AdminOperationErrorCode.NodeNotFound, "The node " + hostName + " is not part of the cluster.");
                if (node.IsScheduler)
                    return Failed("Remove node " + hostName, AdminOperationErrorCode.NodeBeingRemovedIsScheduler, "The scheduler can't be removed from its cluster.");
                Cluster.Nodes.Remove(node);
                return Done("Remove node " + hostName);
            }
        }

        public AdminOperationInfo EnableTaskExecution(string hostName)
        {
            return ChangeNode(hostName, "Enable task execution", node => node.TaskExecutionState = TransitionState.Enabled);
        }

        public AdminOperationInfo StartDisablingTaskExecution(string hostName, bool forceDisabling)
        {
            return ChangeNode(hostName, "Disable task execution", node => node.TaskExecutionState = TransitionState.Disabled);
        }

        public AdminOperationInfo SetMaxConcurrentTaskCount(string hostName, MaxConcurrentTaskCountPolicy policy)
        {
            return ChangeNode(hostName, "Set maximum concurrent tasks", node => node.MaxConcurrentTasksCountPolicy = policy);
        }

        public AdminOperationInfo SetNodeCommunicationSettings(string hostName, NodeComminicationSettingsChanges changes)
        {
            return ChangeNode(hostName, "Set communication settings", node =>
            {
                node.AuthenticationMode = changes.AuthenticationMode;
                node.NodeAddress.MetaDataPortNum = changes.NodeMetaDataPortNumber;
                node.NodeAddress.BufferedPortNum = changes.BufferedCommunicationPortNumber;
                node.NodeAddress.PrivacySecurityMode = changes.PrivacySecurityMode;
                node.NodeAddress.SslConfig = changes.SslConfig ?? new SslConfig();
            });
        }

        public AdminOperationInfo AddAuthorizationRoleToPrincipal(string hostName, AuthorizationRoleModificationArgs args)
        {
            return ChangeNode(hostName, "Add " + args.Role + " role", node =>
            {
                List<WindowsAccount> members = Cluster.Members(node, args.Role);
                foreach (string sid in args.WindowsUserOrGroupSids.Where(sid => !members.Any(a => a.Sid == sid)))
                    members.Add(new WindowsAccount { Sid = sid, Name = AccountName(sid) });
            });
        }

        public AdminOperationInfo RemoveAuthorizationRoleFromPrincipal(string hostName, AuthorizationRoleModificationArgs args)
        {
            return ChangeNode(hostName, "Remove " + args.Role + " role", node =>
                Cluster.Members(node, args.Role).RemoveAll(a => args.WindowsUserOrGroupSids.Contains(a.Sid)));
        }

        public AdminOperationInfo PauseJob(PartialJobId job)
        {
            return ChangeJob(job, "Pause job", status => status.IsPaused = true);
        }

        public AdminOperationInfo ResumeJob(PartialJobId job)
        {
            return ChangeJob(job, "Resume job", status => status.IsPaused = false);
        }

        public AdminOperationInfo CancelJob(PartialJobId job)
        {
            return ChangeJob(job, "Cancel job", status => status.IsCancelled = true);
        }

        /// <summary>
        /// The scheduler node this client's address names; refreshes the worked-out figures.
        /// </summary>
        private NodeAdminInfo Connect()
        {
            NodeAdminInfo node = Cluster.Find(address.HostName);
            if (node == null || node.NodeAddress.MetaDataPortNum != address.Port)
                throw new EndpointNotFoundException(string.Format("There was no endpoint listening at {0}:{1}.", address.HostName, address.Port));
            if (!node.IsScheduler)
                throw new FaultException<DpsFault>(new DpsFault { Message = address.HostName + " is not a scheduler." }, address.HostName + " is not a scheduler.");
            Cluster.Refresh();
            return node;
        }

        private AdminOperationInfo ChangeNode(string hostName, string description, Action<NodeAdminInfo> change)
        {
            lock (Cluster.Gate)
            {
                Connect();
                NodeAdminInfo node = Cluster.Find(hostName);
                if (node == null)
                    return Failed(description + " on " + hostName, AdminOperationErrorCode.NodeNotFound, "The node " + hostName + " is not part of the cluster.");
                change(node);
                return Done(description + " on " + hostName);
            }
        }

        private AdminOperationInfo ChangeJob(PartialJobId id, string description, Action<JobStatus> change)
        {
            lock (Cluster.Gate)
            {
                Connect();
                JobState job = Cluster.Jobs.FirstOrDefault(j => j.Info.JobId.JobNo == id.JobNumber);
                if (job == null)
                    return Failed(description + " " + id.JobNumber, AdminOperationErrorCode.Unknown, "There is no job " + id.JobNumber + ".");
                change(job.Info.JobStatus);
                return Done(description + " " + id.JobNumber);
            }
        }

        private static string AccountName(string sid)
        {
            try
            {
                return new SecurityIdentifier(sid).Translate(typeof(NTAccount)).Value;
            }
            catch (Exception)
            {
                return sid;
            }
        }

        private static AdminOperationInfo Done(string description)
        {
            return Answer(description, AdminOperationStatus.Done, null);
        }

        private static AdminOperationInfo Failed(string description, AdminOperationErrorCode code, string message)
        {
            return Answer(description, AdminOperationStatus.Failed, new AdminOperationError { ErrorCode = code, Message = message });
        }

        private static AdminOperationInfo Answer(string description, AdminOperationStatus status, AdminOperationError error)
        {
            return new AdminOperationInfo
            {
                Description = description,
                Status = status,
                Error = error,
                ClientApplicationName = AppDomain.CurrentDomain.FriendlyName,
                ClientHostName = Environment.MachineName
            };
        }
    }
}
