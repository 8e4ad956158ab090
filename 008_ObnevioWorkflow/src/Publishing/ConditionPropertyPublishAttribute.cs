using System;

namespace Obnevio.Workflow.Publishing
{
    /// <summary>
    /// Marks a property of a design-time condition whose value is assigned to the property
    /// <see cref="PropertyName"/> of the runtime condition when the workflow is published.
    /// A property can carry several, one per runtime property it feeds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public sealed class ConditionPropertyPublishAttribute : Attribute
    {
        private readonly string propertyName;

        public ConditionPropertyPublishAttribute(string propertyName)
        {
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Gets the name of the runtime condition's property.
        /// </summary>
        public string PropertyName
        {
            get { return propertyName; }
        }

        /// <summary>
        /// Gets or sets the name of a method of the condition, with the parameters
        /// (IWorkflowProxyPublisher, string propertyName), called before the value is assigned;
        /// when it returns false the assignment is left out.
        /// </summary>
        public string PrePublishMethod { get; set; }
    }
}
