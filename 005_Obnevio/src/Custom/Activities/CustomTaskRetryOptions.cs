using System;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// CustomTaskRetryOptions is a data container for the class, contains the actual critical error, the retry count, the retry time (ready execution time, if a task is in a retry state),
    /// weather the activity is ready to retry, and the maximum retry attempts the activity is set for.
    /// </summary>
    [Serializable]
    public class CustomTaskRetryOptions
    {
        public int CurrentRetryCount { get; set; }

        /// <summary>
        /// This is null when no retry time has been set.
        /// </summary>
        public TimeSpan? RetryTime { get; set; }

        public bool Retry { get; set; }

        public Exception CriticalError { get; set; }

        /// <summary>  
        /// returns maximum amount of times that will attempt to run when a CriticalError is generated.  
        /// </summary> 
        public int MaxRetryAttempts { get; set; }
    }
}
