/*
 * Lists the tasks of one job on a distributed-processing scheduler as display objects. GetList
 * opens an admin client for the given scheduler and port and requests tasks of every status. It
 * keeps only those whose job number matches, then maps each one to a DistributeProcessTask whose
 * status text comes from formatDPTaskStatus. The client is closed when the using block ends, after
 * the results have been copied into an array.
 */
using System;
using System.Linq;
using Obnevio.DistributedProcessing.Common.Admin;
using WebAdminShared.DataObjects;


namespace DistributeProcessInterface
{
    public class DPTasksHandler
    {
        /// <summary>
        /// Maps a scheduler task status to its resource string; any status without a case here
        /// returns an empty string.
        /// </summary>
        private static string formatDPTaskStatus(Obnevio.DistributedProcessing.Common.Admin.TaskStatus TaskStatus)
        {
            string dpTaskStatus = string.Empty;
            switch (TaskStatus)
            {
                case Obnevio.DistributedProcessing.Common.Admin.TaskStatus.WaitingOnScheduler:
                    dpTaskStatus = WebAdminResources.Properties.Resources.DPS_WAITING_ON_SCHEDULER;
                    break;
                case Obnevio.DistributedProcessing.Common.Admin.TaskStatus.WaitingOnWorker:
                    dpTaskStatus = WebAdminResources.Properties.Resources.DPS_WAITING_ON_WORKER;
                    break;
                case Obnevio.DistributedProcessing.Common.Admin.TaskStatus.Running:
                    dpTaskStatus = WebAdminResources.Properties.Resources.STR_RUNNING;
                    break;
                case Obnevio.DistributedProcessing.Common.Admin.TaskStatus.Done:
                    dpTaskStatus = WebAdminResources.Properties.Resources.STR_DONE;
                    break;
                case Obnevio.DistributedProcessing.Common.Admin.TaskStatus.Failed:
                    dpTaskStatus = WebAdminResources.Properties.Resources.STR_FAILED;
                    break;
                default:
                    break;
            }
            return dpTaskStatus;
        }

        public static DistributeProcessTask[] GetList(string scheduler, int jobId, int port)
        {
            using (var client = new AdminClientUtil(scheduler, port))
            {
                // ToArray runs the lazy Where/Select while still inside the using block, before
                // the client is closed.
                return client.Instance.GetTaskInfo(Obnevio.DistributedProcessing.Common.Admin.TaskStatus.Any).Items
                            .Where(task => task.TaskID.JobId.JobNo.Equals(jobId))
                            .Select(task => new DistributeProcessTask
                            {
                                ID = string.Format("{0}-{1}", task.TaskID.JobId.JobNo, task.TaskID.TaskNumber),
                                SourcHostName = task.JobSourceAddress.NodeId.HostName,
                                TaskType = task.TaskType.Desc,
                                WorkerHostName = task.WorkerAddress.NodeId.HostName,
                                TaskID = task.TaskID.TaskNumber,
                                JobId = task.TaskID.JobId.JobNo,
                                TaskStatus = formatDPTaskStatus(task.TaskStatus)
                            })
                            .ToArray();
            }
        }
    }
}
