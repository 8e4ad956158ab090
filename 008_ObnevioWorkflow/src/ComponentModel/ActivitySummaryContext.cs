namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Represents the context for activity summary generation
    /// </summary>
    public class ActivitySummaryContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivitySummaryContext"/> class.
        /// </summary>
        /// <param name="activity">An activity</param>
        /// <param name="options">Summary generation options</param>
        public ActivitySummaryContext(
            IActivityProxyEx activity,
            SummaryOptions options = null)
        {
            // A missing options object is replaced with a default instance, so Options is never
            // null for consumers.
            if (options == null)
            {
                options = new SummaryOptions();
            }

            this.Activity = activity;
            this.Options = options;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivitySummaryContext"/> class.
        /// </summary>
        /// <param name="activity">An activity</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Property value</param>
        /// <param name="options">Summary generation options</param>
        public ActivitySummaryContext(
            IActivityProxyEx activity,
            string propertyName,
            object value,
            SummaryOptions options = null)
            : this(activity, options)
        {
            // This overload describes a single property's value. The first overload leaves
            // PropertyName and Value null, which summary attributes treat as summarizing the whole
            // activity.
            this.PropertyName = propertyName;
            this.Value = value;
        }

        /// <summary>
        /// Gets the activity
        /// </summary>
        public IActivityProxyEx Activity { get; private set; }

        /// <summary>
        /// Gets the property name
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets the property value
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// Gets the summary generation options
        /// </summary>
        public SummaryOptions Options { get; private set; }
    }
}
