using System;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Applied to a container activity, it determines whether children can reference tokens
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ChildrenCanReferenceTokensAttribute : Attribute
    {
        /// <summary>
        /// A marker with no data; only its presence on a class matters.
        /// </summary>
        public ChildrenCanReferenceTokensAttribute()
        {}
    }
}
