using System;

namespace WebAdmin
{
    /// <summary>
    /// Verbosity of the log
    /// </summary>
    [Serializable]
    public enum LogLevel
    {
        /// <summary>
        /// Values are spaced, not sequential; comparisons by number keep Debug above Informational.
        /// </summary>
        None = 0,
        Critical = 1,
        Important = 5,
        Informational = 10,
        Debug = 100
    }
}
