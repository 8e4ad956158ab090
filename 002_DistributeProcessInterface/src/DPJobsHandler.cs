/*
 * Reads job data from a distributed-processing scheduler over an admin client and turns it into
 * web-admin job objects, and sends pause, resume and cancel requests for jobs chosen by job
 * number. Each public method opens its own AdminClientUtil connection to the given scheduler and
 * port and disposes it before returning, so no state is kept between calls. Job status flags are
 * first reduced to one DPJobStatus by GetStatus, which both WrapProcessJob and the display text
 * from formatJobStatus rely on. The bulk operations stop at the first failed job and report the
 * outcome of the last job they tried.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace DistributeProcessInterface
{
    using WebAdminShared.DataObjects;
    using Obnevio.DistributedProcessing.Common.Admin;
    using Obnevio.DistributedProcessing.Common;

    public class DPJobsHandler
    {
        #region Miscellaneous
        /// <summary>
        /// Maps a reduced job status to its localized display text; a value not named in the switch
        /// leaves the result as String.Empty.
        /// </summary>
        static String formatJobStatus(WebAdminShared.DataObjects.DPJobStatus status)
        {
            String str = String.Empty;
            switch ( status )
            {
                case DPJobStatus.InProgress:
                    str = WebAdminResources.Properties.Resources.DPS_IN_PROGRESS;
                    break;
                case DPJobStatus.Done:
                    str = WebAdminResources.Properties.Resources.STR_DONE;
                    break;
                case DPJobStatus.HasFailed:
                    str = WebAdminResources.Properties.Resources.STR_FAILED;
                    break;
                case DPJobStatus.IsCancelled:
                    str = WebAdminResources.Properties.Resources.DPS_CANCELLED;
                    break;
                case DPJobStatus.IsPaused:
                    str = WebAdminResources.Properties.Resources.STR_PAUSED;
                    break;
                case DPJobStatus.IsImpeded:
                    str = WebAdminResources.Properties.Resources.DPS_IMPEDED;
                    break;
            }

            return str;
        }
        /// <summary>
        /// Flattens one JobAdminInfo into the web-admin job object, so the list and single-job
        /// queries build their results the same way.
        /// </summary>
        static WebAdminShared.DataObjects.DistributeProcessJob WrapProcessJob(JobAdminInfo job)
        {
            // Duration is whole seconds from the job's start to its recorded end time, or to the
            // current local time while no end time is recorded; the Int64 cast truncates, so a
            // start at 10:00:00 and an end at 10:01:30.7 give 90. NumTasks is done over total, for
            // example "3/8".
            return new WebAdminShared.DataObjects.DistributeProcessJob()
            {
                ID = job.JobId.JobNo.ToString(),
                NumTasks = String.Format("{0}/{1}", job.JobStatus.NumTasksDone, job.JobStatus.NumTasks),
                GroupNum = job.JobId.JobGroupId.GroupNum,
                CreationTimeTicks = job.JobId.SessionId.CreationTimeTicks,
                JobStatusDisplay =  formatJobStatus( DPJobsHandler.GetStatus(job.JobStatus) ),
                JobStatus = DPJobsHandler.GetStatus( job.JobStatus),
                JobDescription =job.JobDescription,
                JobStartTime = job.JobStartTime,
                Duration = (Int64)((job.JobPerformanceInfo!= null && job.JobPerformanceInfo.EndTime.HasValue ?job.JobPerformanceInfo.EndTime.Value:DateTime.Now) - job.JobStartTime).TotalSeconds,
                ClientApplicationHostName=job.ClientApplicationHostName,
                ClientApplicationName=job.ClientApplicationName,
                JobId = job.JobId.JobNo,
            };
        }
        #endregion

        /// <summary>
        /// Fetches every job from the scheduler in one call and returns them wrapped and sorted by
        /// job number in ascending order.
        /// </summary>
        public static WebAdminShared.DataObjects.DistributeProcessJob[] GetList( String scheduler, int port)
        {
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                AdminInfo<JobAdminInfo> info = admin.Instance.GetJobInfo();
                List<JobAdminInfo> jobs = info.Items;

                return (
                    from j in jobs
                    select WrapProcessJob(j)
                    into job
                    orderby job.JobId
                    select job).ToArray();
            }
        }
        /// <summary>
        /// Loads the full job list and keeps the first job whose number equals jobId; when none
        /// matches, FirstOrDefault returns the default value.
        /// </summary>
        public static WebAdminShared.DataObjects.DistributeProcessJob GetJobInfo(String scheduler, int port, int jobId )
        {
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {

                AdminInfo<JobAdminInfo> info = admin.Instance.GetJobInfo();
                List<JobAdminInfo> jobs = info.Items;

                var tempResult = from j in jobs
                                 where j.JobId.JobNo == jobId
                                 select WrapProcessJob(j);

                return tempResult.FirstOrDefault();
            }
        }

        /// <summary>
        /// Like GetJobInfo, but returns the raw scheduler status object instead of a wrapped job,
        /// so callers can read the individual status flags.
        /// </summary>
        public static Obnevio.DistributedProcessing.Common.JobStatus GetStatusByID(String scheduler, int port, int jID)
        {
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                AdminInfo<JobAdminInfo> info = admin.Instance.GetJobInfo();
                List<JobAdminInfo> jobs = info.Items;

                var tempResult = from j in jobs
                                 where j.JobId.JobNo == jID
                                 select j.JobStatus;

                return tempResult.FirstOrDefault();
            }
        }
        #region Operation
        /// <summary>
        /// Pauses each job in turn over one shared connection; after the first Failed result the
        /// remaining jobs are not attempted, and the returned info describes that failed job, or
        /// the last job when all succeed.
        /// </summary>
        public static WebAdminShared.DataObjects.OperationInfo Pause(String scheduler, int port, int[] jIDs)
        {
            AdminOperationInfo info = null;
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                foreach (int jID in jIDs)
                {
                    info = admin.Instance.PauseJob(new PartialJobId() { JobNumber = jID });
                    if (info.Status == AdminOperationStatus.Failed)
                        break;
                }
            }

            return Util.ConvertOperationInfo(info);
        }


        /// <summary>
        /// Cancels the given jobs in order with the same stop-at-first-failure rule as Pause.
        /// </summary>
        public static WebAdminShared.DataObjects.OperationInfo Cancel(String scheduler, int port, int[] jIDs)
        {
            AdminOperationInfo info = null;
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                foreach (int jID in jIDs)
                {
                    info = admin.Instance.CancelJob(new PartialJobId() { JobNumber = jID });
                    if (info.Status == AdminOperationStatus.Failed)
                        break;
                }
            }
            return Util.ConvertOperationInfo(info);
        }


        public static WebAdminShared.DataObjects.OperationInfo CancelAllJob(String scheduler, int port)
        {
            AdminOperationInfo info = null;
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                // The job numbers are copied into an array before any cancel request is sent, so
                // cancelling works from a snapshot of the jobs present at this moment.
                List<JobAdminInfo> jobs = admin.Instance.GetJobInfo().Items;

                var jobIds = from j in jobs
                              select j.JobId.JobNo;

                foreach (int jID in jobIds.ToArray())
                {
                    info = admin.Instance.CancelJob(new PartialJobId() { JobNumber = jID });
                    if (info.Status == AdminOperationStatus.Failed)
                        break;
                }
            }
            return Util.ConvertOperationInfo(info);
        }

        /// <summary>
        /// Resumes the given jobs in order, stopping at the first Failed result like Pause and
        /// Cancel.
        /// </summary>
        public static WebAdminShared.DataObjects.OperationInfo Resume(String scheduler, int port, int[] jIDs)
        {
            AdminOperationInfo info = null;
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                foreach (int jID in jIDs)
                {
                    info = admin.Instance.ResumeJob(new PartialJobId() { JobNumber = jID });
                    if (info.Status == AdminOperationStatus.Failed)
                        break;
                }
            }
            return Util.ConvertOperationInfo(info);
        }
        #endregion

        /// <summary>
        /// Reduces several status flags to one value by precedence: cancelled, then failed,
        /// impeded, paused and done; with none set the job counts as in progress. A job flagged
        /// both Done and HasFailed therefore maps to HasFailed.
        /// </summary>
        public static DPJobStatus GetStatus( JobStatus status)
        {
            if (status.IsCancelled)
                return DPJobStatus.IsCancelled;
            if (status.HasFailed)
                return DPJobStatus.HasFailed;
            if (status.IsImpeded)
                return DPJobStatus.IsImpeded;
            if (status.IsPaused)
                return DPJobStatus.IsPaused;
            if (status.Done)
                return DPJobStatus.Done;

            return DPJobStatus.InProgress;
        }
    }
}
