namespace Obnevio.Serialization
{
    /// <summary>
    /// Keys of the tracking records a workflow writes with TrackData.
    /// </summary>
    public static class TrackingEvent
    {
        /// <summary>
        /// An error record (the same key as the workflow's error tracking id).
        /// </summary>
        public const string Error = "{20}";
    }
}
