/*
 * Describes one job of the distributed processing service for display, with its IDs, status,
 * timing and client details.
 */
using System;

namespace WebAdminShared.DataObjects
{
    public class DistributeProcessJob
    {
        public string ID { get; set; }
        public int JobId { get; set; }
        public string NumTasks { get; set; }
        public int GroupNum { get; set; }
        /// <summary>
        /// The creation time is kept as a raw tick count rather than as a DateTime.
        /// </summary>
        public long CreationTimeTicks { get; set; }
        /// <summary>
        /// JobStatusDisplay is a text form kept beside the typed JobStatus; nothing in this class
        /// derives one from the other.
        /// </summary>
        public string JobStatusDisplay { get; set; }
        public DPJobStatus JobStatus { get; set; }
        public string JobDescription { get; set; }
        public DateTime JobStartTime { get; set; }
        public long Duration { get; set; }
        public string ClientApplicationHostName { get; set; }
        public string ClientApplicationName { get; set; }
    }
}
