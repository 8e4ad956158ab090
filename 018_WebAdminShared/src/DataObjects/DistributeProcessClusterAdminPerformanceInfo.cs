/*
 * Reports cluster-wide job counts and average job runtimes in milliseconds, both overall and over
 * a window of recent jobs.
 */
using System;

namespace WebAdminShared.DataObjects
{
    public class DistributeProcessClusterAdminPerformanceInfo
    {
        public double AverageJobRuntimeInMilliseconds{ get; set; }
        public double AverageWindowedJobRuntimeInMilliseconds { get; set; }
        public long NumberOfJobsCompletedSuccesfully { get; set; }
        public long NumberOfJobsCompletedWithTerminatingErrors { get; set; }
        public int NumberOfJobsInWindow { get; set; }
        public long NumberOfJobsRecieved { get; set; }
        /// <summary>
        /// Nullable, so a missing start date can be represented without a sentinel DateTime value.
        /// </summary>
        public DateTime? ServiceStartupDate { get; set; }
    }
}
