using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Obnevio.DistributedProcessing.Common;

namespace Obnevio.WebAccess.Common.DpsIntegration
{
    /// <summary>
    /// An OCR job a user started: when, on which documents, how many pages.
    /// </summary>
    public class DPSJobStatusInfo
    {
        public JobId id;
        public DateTime time;
        public List<int> docs;
        public int pages;

        public DPSJobStatusInfo(JobId id, DateTime time, List<int> docs, int pages)
        {
            this.id = id;
            this.time = time;
            this.docs = docs;
            this.pages = pages;
        }
    }

    /// <summary>
    /// The OCR jobs a user started on one scheduler, kept in the user's settings as text (one
    /// line a job: number, group, session, UTC start ticks, pages, document ids).
    /// </summary>
    public class DPSOCRSavedJobs
    {
        private readonly List<DPSJobStatusInfo> m_jobs = new List<DPSJobStatusInfo>();
        private readonly Action<string> m_save;

        /// <param name="saved">the text last saved, or null</param>
        /// <param name="save">stores the text in the user's settings</param>
        public DPSOCRSavedJobs(string saved, Action<string> save)
        {
            m_save = save;
            foreach (string line in (saved ?? string.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = line.Trim().Split('|');
                JobId id = new JobId
                {
                    JobNo = int.Parse(parts[0], CultureInfo.InvariantCulture),
                    JobGroupId = new JobGroupId { GroupNum = int.Parse(parts[1], CultureInfo.InvariantCulture) },
                    SessionId = new SessionId { CreationTimeTicks = long.Parse(parts[2], CultureInfo.InvariantCulture) }
                };
                List<int> docs = parts[5].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(d => int.Parse(d, CultureInfo.InvariantCulture)).ToList();
                m_jobs.Add(new DPSJobStatusInfo(id, new DateTime(long.Parse(parts[3], CultureInfo.InvariantCulture), DateTimeKind.Utc), docs, int.Parse(parts[4], CultureInfo.InvariantCulture)));
            }
        }

        public void Add(DPSJobStatusInfo job)
        {
            m_jobs.Add(job);
        }

        public List<DPSJobStatusInfo> Get()
        {
            return new List<DPSJobStatusInfo>(m_jobs);
        }

        /// <summary>
        /// Drops the jobs the scheduler no longer knows, and the finished ones started longer
        /// ago than the timeout.
        /// </summary>
        public void FilterCheckingStatus(OcrManager manager, TimeSpan timeout)
        {
            m_jobs.RemoveAll(job =>
            {
                JobData data = manager.GetJobStatus(job.id);
                return data == null || (data.JobStatus.Done && DateTime.UtcNow - job.time > timeout);
            });
        }

        /// <summary>
        /// Saves the jobs in the user's settings.
        /// </summary>
        public void Update()
        {
            StringBuilder text = new StringBuilder();
            foreach (DPSJobStatusInfo job in m_jobs)
            {
                text.AppendFormat(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}|{4}|{5}\n", job.id.JobNo,
                    job.id.JobGroupId == null ? 0 : job.id.JobGroupId.GroupNum, job.id.SessionId == null ? 0 : job.id.SessionId.CreationTimeTicks,
                    job.time.ToUniversalTime().Ticks, job.pages, string.Join(",", job.docs ?? new List<int>()));
            }
            m_save(text.ToString());
        }
    }

    /// <summary>
    /// A job as the status page shows it.
    /// </summary>
    public class OcrJobData
    {
        public int status;
        public string date;
        public string time;
        public string jobNo;
        public JobId jobId;
        public string pages;
        public string duration;
    }

    public static class DpsUtilities
    {
        /// <summary>
        /// The numbers a range text names, in order: "1,3,5-7" gives 1, 3, 5, 6, 7.
        /// </summary>
        public static List<int> ExpandRange(string range)
        {
            List<int> numbers = new List<int>();
            foreach (string part in (range ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] ends = part.Split('-');
                int first = int.Parse(ends[0].Trim(), CultureInfo.InvariantCulture);
                int last = ends.Length > 1 ? int.Parse(ends[1].Trim(), CultureInfo.InvariantCulture) : first;
                for (int i = first; i <= last; i++)
                {
                    numbers.Add(i);
                }
            }
            return numbers;
        }
    }
}
