// Stands in for the Distributed Processing cluster behind the admin client: one in-memory cluster
// (its nodes with their roles and settings, its jobs and their tasks) that lives for the life of
// the process. It starts from a seed file:
//   - environment variable OBNEVIO_DPS_SEED, else
//   - appSettings key "Obnevio.DistributedProcessing.Seed", else
//   - DistributedProcessing.seed.xml beside Obnevio.DistributedProcessing.Common.dll.
// It runs no tasks: jobs and tasks keep the state the seed and the admin operations give them.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Obnevio.DistributedProcessing.Common.Admin;

namespace Obnevio.DistributedProcessing.Common
{
    internal class JobState
    {
        public JobAdminInfo Info;
        public List<TaskAdminInfo> Tasks = new List<TaskAdminInfo>();
    }

    internal static class Cluster
    {
        internal static readonly object Gate = new object();
        internal static readonly List<NodeAdminInfo> Nodes = new List<NodeAdminInfo>();
        internal static readonly List<JobState> Jobs = new List<JobState>();
        internal static readonly DateTime Started = DateTime.Now;
        internal static SessionId Session = new SessionId { CreationTimeTicks = Started.Ticks };

        static Cluster()
        {
            string path = Environment.GetEnvironmentVariable("OBNEVIO_DPS_SEED");
            if (string.IsNullOrEmpty(path))
                path = ConfigurationManager.AppSettings["Obnevio.DistributedProcessing.Seed"];
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "DistributedProcessing.seed.xml");
            if (!Path.IsPathRooted(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);

            XElement root = XDocument.Load(path).Root;
            foreach (XElement n in root.Elements("Node"))
            {
                NodeAdminInfo node = NewNode((string)n.Attribute("host"), (int)n.Attribute("metadataPort"), (int)n.Attribute("bufferedPort"),
                    (string)n.Attribute("taskExecution") == "Enabled");
                node.IsScheduler = (bool?)n.Attribute("scheduler") ?? false;
                node.NodeVersion = new Version((string)n.Attribute("version"));
                node.MaxConcurrentTasksCountPolicy.ExplicitCount = (int)n.Attribute("maxTasks");
                node.AuthenticationMode = (AuthenticationMode)Enum.Parse(typeof(AuthenticationMode), (string)n.Attribute("authentication"));
                node.NodeAddress.PrivacySecurityMode = (PrivacySecurityMode)Enum.Parse(typeof(PrivacySecurityMode), (string)n.Attribute("privacy"));
                node.ExecutableTaskTypes = n.Elements("TaskType").Select(t => new TaskType { Id = (string)t.Attribute("id"), Desc = (string)t.Attribute("desc") }).ToList();
                foreach (XElement r in n.Elements("Role"))
                    Members(node, (AuthorizationRole)Enum.Parse(typeof(AuthorizationRole), (string)r.Attribute("role")))
                        .Add(new WindowsAccount { Name = (string)r.Attribute("name"), Sid = (string)r.Attribute("sid") });
                Nodes.Add(node);
            }

            foreach (XElement j in root.Elements("Job"))
            {
                JobState job = new JobState();
                job.Info = new JobAdminInfo
                {
                    JobId = new JobId { JobNo = (int)j.Attribute("number"), JobGroupId = new JobGroupId { GroupNum = (int)j.Attribute("group") }, SessionId = Session },
                    JobStatus = new JobStatus(),
                    JobDescription = (string)j.Attribute("description"),
                    ClientApplicationName = (string)j.Attribute("client"),
                    ClientApplicationHostName = (string)j.Attribute("clientHost"),
                    JobStartTime = (DateTime)j.Attribute("start"),
                    JobPerformanceInfo = new JobPerformanceInfo { EndTime = (DateTime?)j.Attribute("end") }
                };
                foreach (XElement t in j.Elements("Task"))
                {
                    job.Tasks.Add(new TaskAdminInfo
                    {
                        TaskID = new TaskId { JobId = job.Info.JobId, TaskNumber = (int)t.Attribute("number") },
                        TaskType = Nodes.SelectMany(node => node.ExecutableTaskTypes).First(type => type.Id == (string)t.Attribute("type")),
                        TaskStatus = (TaskStatus)Enum.Parse(typeof(TaskStatus), (string)t.Attribute("status")),
                        JobSourceAddress = Scheduler.NodeAddress,
                        WorkerAddress = Find((string)t.Attribute("worker")).NodeAddress
                    });
                }
                Jobs.Add(job);
            }
        }

        internal static NodeAdminInfo Scheduler
        {
            get { return Nodes.First(node => node.IsScheduler); }
        }

        internal static NodeAdminInfo Find(string hostName)
        {
            return Nodes.FirstOrDefault(node => string.Equals(node.NodeAddress.NodeId.HostName, hostName, StringComparison.OrdinalIgnoreCase));
        }

        internal static NodeAdminInfo NewNode(string hostName, int metadataPort, int bufferedPort, bool taskExecutionEnabled)
        {
            return new NodeAdminInfo
            {
                NodeAddress = new NodeAddress { NodeId = new NodeId { HostName = hostName }, MetaDataPortNum = metadataPort, BufferedPortNum = bufferedPort, SslConfig = new SslConfig() },
                NodeActive = true,
                ServiceStartupDate = Started,
                TaskExecutionState = taskExecutionEnabled ? TransitionState.Enabled : TransitionState.Disabled,
                MaxConcurrentTasksCountPolicy = new MaxConcurrentTaskCountPolicy { PolicyType = MaxConcurrentTaskCountPolicyType.ExplicitCount },
                ExecutableTaskTypes = new List<TaskType>(),
                PerformanceInfo = new NodePerformanceInfo(),
                AuthorizationRoleMappings = new AuthorizationRoleMappings
                {
                    ReadWriteAdministrators = new RoleMembers { WindowsAccounts = new List<WindowsAccount>() },
                    ReadOnlyAdministrators = new RoleMembers { WindowsAccounts = new List<WindowsAccount>() },
                    Clients = new RoleMembers { WindowsAccounts = new List<WindowsAccount>() },
                    Nodes = new RoleMembers { WindowsAccounts = new List<WindowsAccount>() }
                }
            };
        }

        internal static List<WindowsAccount> Members(NodeAdminInfo node, AuthorizationRole role)
        {
            switch (role)
            {
                case AuthorizationRole.ReadWriteAdmin: return node.AuthorizationRoleMappings.ReadWriteAdministrators.WindowsAccounts;
                case AuthorizationRole.ReadOnlyAdmin: return node.AuthorizationRoleMappings.ReadOnlyAdministrators.WindowsAccounts;
                case AuthorizationRole.Client: return node.AuthorizationRoleMappings.Clients.WindowsAccounts;
                default: return node.AuthorizationRoleMappings.Nodes.WindowsAccounts;
            }
        }

        /// <summary>Brings the figures worked out from the jobs and tasks up to date.</summary>
        internal static void Refresh()
        {
            foreach (JobState job in Jobs)
            {
                JobStatus status = job.Info.JobStatus;
                status.NumTasks = job.Tasks.Count;
                status.NumTasksDone = job.Tasks.Count(t => t.TaskStatus == TaskStatus.Done);
                status.HasFailed = job.Tasks.Any(t => t.TaskStatus == TaskStatus.Failed);
                status.Done = status.NumTasksDone == status.NumTasks;
            }
            foreach (NodeAdminInfo node in Nodes)
            {
                List<TaskAdminInfo> tasks = Jobs.SelectMany(j => j.Tasks).Where(t => t.WorkerAddress == node.NodeAddress).ToList();
                node.TasksCount = tasks.Count(t => t.TaskStatus != TaskStatus.Done && t.TaskStatus != TaskStatus.Failed);
                node.PerformanceInfo.NumberOfTasksRecievedForTaskExecution = tasks.Count;
                node.PerformanceInfo.NumberOfTasksInWindow = tasks.Count;
                node.PerformanceInfo.NumberOfTasksExecutedSuccessfully = tasks.Count(t => t.TaskStatus == TaskStatus.Done);
                node.PerformanceInfo.NumberOfTasksExecutedWtihTerminalErrors = tasks.Count(t => t.TaskStatus == TaskStatus.Failed);
            }
        }
    }
}
