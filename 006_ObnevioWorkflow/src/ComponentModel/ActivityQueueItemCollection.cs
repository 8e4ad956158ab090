using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// A collection of ActvityQueueItems
    /// </summary>
    [Serializable]
    public class ActivityQueueItemCollection: List<ActivityQueueItem>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActivityQueueItemCollection()
        {
        }
        
    }
}
