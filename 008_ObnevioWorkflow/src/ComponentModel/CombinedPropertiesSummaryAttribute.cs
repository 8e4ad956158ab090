using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// For use on properties of a workflow activity to represent how its value should be displayed
    /// in summaries of the activity.
    /// </summary>
    public class CombinedPropertiesSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the CombinedPropertiesSummaryAttribute class.
        /// </summary>
        public CombinedPropertiesSummaryAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CombinedPropertiesSummaryAttribute class.
        /// </summary>
        /// <param name="propertyNames">The names of the properties to combine</param>
        public CombinedPropertiesSummaryAttribute(params string[] propertyNames)
        {
            // Null here, or from the parameterless constructor, means every property of the
            // activity is combined.
            this.PropertyNames = propertyNames;
        }

        /// <summary>
        /// Gets or sets the list of property names to combine summaries together
        /// </summary>
        public string[] PropertyNames
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets a summary from a given property value
        /// </summary>
        /// <param name="context">The activity summary context, which includes the activity, the name of the property and its value</param>
        /// <returns>
        /// A string representing the summary of the Property
        /// </returns>
        public override string GetSummary(ActivitySummaryContext context)
        {
            StringBuilder result = new StringBuilder();

            // Concatenate summaries from the activity for each property
            // provided, if the activity is not null.
            if (context.Activity != null)
            {
                // A local list is built so that removals never touch the attribute's shared
                // PropertyNames array.
                List<string> propertyNames = new List<string>();
                if (this.PropertyNames == null)
                {
                    // Add all for the activity, except those already determined
                    propertyNames.AddRange(context.Activity.GetPropertyNames());
                    // These common properties are excluded so the combined summary lists only
                    // activity-specific settings.
                    propertyNames.Remove("DisplayName");
                    propertyNames.Remove("Enabled");
                    propertyNames.Remove("Description");
                }
                else
                {
                    // Add specified values
                    propertyNames.AddRange(this.PropertyNames);
                }

                foreach (string element in propertyNames)
                {
                    string message;
                    // With no property in context, each summary is read from the activity itself.
                    // Otherwise the context's pending property name and value are passed through,
                    // so an edit in progress is reflected.
                    if (String.IsNullOrEmpty(context.PropertyName))
                    {
                        message = SummaryGenerationUtil.GetSummary(context.Activity, element);
                    }
                    else
                    {
                        message = SummaryGenerationUtil.GetSummary(
                            context.Activity,
                            context.PropertyName,
                            context.Value,
                            element);
                    }

                    // Each property's summary is appended as its own line.
                    result.AppendSummaryLine(message);
                }
            }

            // Trimming removes the leading and trailing whitespace added by the line appends.
            return result.ToString().Trim();
        }
    }
}
