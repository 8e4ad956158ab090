using System;
using Obnevio.ComponentModel;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Controls the visibility of an activity in the Workflow Designer toolbar.
    /// If there are multiple attributes, only the first one is considered.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityVisibleAttribute : DesignerVisibleAttribute
    {
        /// <summary>
        /// Initializes a new instance of the ActivityVisibleAttribute
        /// class using the supplied value.
        /// </summary>
        /// <param name="visible">Whether or not the activity should be visible.</param>
        public ActivityVisibleAttribute(bool visible) : base(visible) 
        {
        }

    }
}
