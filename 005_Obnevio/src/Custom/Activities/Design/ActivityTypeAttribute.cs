using Obnevio.Workflow.ComponentModel;
using System;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Represents an attribute that specifies the workflow proxy to use for a workflow activity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ActivityTypeAttribute : ProxyForAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityTypeAttribute"/> class.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> of the workflow proxy used by this workflow activity..</param>
        public ActivityTypeAttribute(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityTypeAttribute"/> class.
        /// </summary>
        /// <param name="typeName">The string formatted name of the type of the workflow proxy used by this workflow activity.</param>
        public ActivityTypeAttribute(string typeName)
            : base(typeName)
        {
        }
    }
}
