/*
 * Describes a cluster for a navigation tree: an id and name, the scheduler's name, the worker list
 * and the caller's admin flags. Each worker entry marks whether it is the scheduler.
 */
using System.Collections.Generic;

namespace WebAdminShared.DataObjects
{
    public class DistributeProcessNavigatorWorker
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsScheduler { get; set; }
    }

    public class DistributeProcessNavigatorInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Scheduler { get; set; }
        /// <summary>
        /// Not initialised, so it stays null until a caller assigns a list.
        /// </summary>
        public List<DistributeProcessNavigatorWorker> Workers { get; set; }
        public bool IsReadWriteAdmin { get; set; }
        public bool IsReadOnlyAdmin { get; set; }
    }
}
