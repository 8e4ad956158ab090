using System;
using System.ComponentModel;

namespace Obnevio.Workflow
{
    /// <summary>
    /// The toolbox category of an activity, named by a key of <see cref="CommonWorkflowStrings"/>
    /// (for example "CategoryFlowControl"), so every part shows the same localized text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class CommonWorkflowCategoryAttribute : CategoryAttribute
    {
        public CommonWorkflowCategoryAttribute(string stringId)
            : base(stringId)
        {
        }

        /// <summary>
        /// A key without a string keeps its own text.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return CommonWorkflowStrings.ResourceManager.GetString(value) ?? value;
        }
    }
}
