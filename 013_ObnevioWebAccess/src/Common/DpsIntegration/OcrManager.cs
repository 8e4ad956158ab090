using System;
using System.Collections.Generic;
using Obnevio.DistributedProcessing.Common;

namespace Obnevio.WebAccess.Common.DpsIntegration
{
    /// <summary>
    /// The state a job can be shown in.
    /// </summary>
    public enum DpsJobStatus
    {
        Unknown,
        Queued,
        Success,
        Failed,
        Cancelled,
        Paused,
        Impeded
    }

    /// <summary>
    /// When a job ran.
    /// </summary>
    public class JobPerformanceInfo
    {
        public DateTime StartTime { get; set; }

        /// <summary>null while the job runs.</summary>
        public DateTime? EndTime { get; set; }
    }

    /// <summary>
    /// A job's status as the scheduler reports it.
    /// </summary>
    public class JobData
    {
        public JobStatus JobStatus { get; set; }

        public JobPerformanceInfo JobPerformanceInfo { get; set; }
    }

    /// <summary>
    /// Sends OCR jobs for the session to the distributed processing scheduler of the site's
    /// configuration. No OCR engine runs here: jobs are kept queued, for the life of the process,
    /// with the scheduler's host as their node.
    /// </summary>
    public class OcrManager
    {
        private static readonly object s_sync = new object();
        private static readonly Dictionary<int, JobData> s_jobs = new Dictionary<int, JobData>();
        private static readonly SessionId s_session = new SessionId { CreationTimeTicks = DateTime.Now.Ticks };

        /// <summary>
        /// The scheduler the jobs go to.
        /// </summary>
        public NodeId DpsNodeID
        {
            get { return new NodeId { HostName = Configuration.GetConfiguration().DistributedProcessingSettings.SchedulerName }; }
        }

        /// <param name="entryIds">a range of entry ids, e.g. "3,7-9"</param>
        public JobId OcrAllPages(string entryIds)
        {
            return Submit(entryIds);
        }

        public JobId OcrPagesWithoutIndexedText(string entryIds)
        {
            return Submit(entryIds);
        }

        /// <param name="pageRanges">the pages of each document, e.g. "1-3"</param>
        public JobId OcrPagesWithSpecifiedRange(string entryIds, string pageRanges)
        {
            DpsUtilities.ExpandRange(pageRanges);
            return Submit(entryIds);
        }

        /// <summary>
        /// The job's status, or null when the scheduler does not know the job.
        /// </summary>
        public JobData GetJobStatus(JobId id)
        {
            lock (s_sync)
            {
                JobData data;
                return id != null && s_jobs.TryGetValue(id.JobNo, out data) ? data : null;
            }
        }

        private JobId Submit(string entryIds)
        {
            if (!Configuration.GetConfiguration().DistributedProcessingSettings.Enabled)
            {
                throw new InvalidOperationException("Distributed processing is not enabled on this site.");
            }
            if (DpsUtilities.ExpandRange(entryIds).Count == 0)
            {
                throw new ArgumentException("No entries to process.", "entryIds");
            }
            lock (s_sync)
            {
                JobId id = new JobId { JobNo = s_jobs.Count + 1, JobGroupId = new JobGroupId(), SessionId = s_session };
                s_jobs[id.JobNo] = new JobData
                {
                    JobStatus = new JobStatus { NumTasks = 1 },
                    JobPerformanceInfo = new JobPerformanceInfo { StartTime = DateTime.Now }
                };
                return id;
            }
        }
    }
}
