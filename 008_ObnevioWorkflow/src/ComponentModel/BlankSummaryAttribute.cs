using System.Linq;

using Obnevio.Workflow;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// For use on properties of a workflow activity to represent how its value should be displayed
    /// in summaries of the activity.
    /// </summary>
    public class BlankSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// Gets a summary from a given property value
        /// </summary>
        /// <param name="context">The activity summary context, which includes the activity, the name of the property and its value</param>
        /// <returns>
        /// A string representing the summary of the Property
        /// </returns>
        public override string GetSummary(ActivitySummaryContext context)
        {
            // Always returns an empty string, which hides the property from generated summaries.
            return string.Empty;
        }
    }
}
