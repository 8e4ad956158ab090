using System;
using System.Linq;

using Obnevio.Workflow;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// For use on properties of a workflow activity to represent how its value should be displayed
    /// in summaries of the activity.
    /// </summary>
    public class BooleanSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the bool string visibility class.
        /// </summary>
        /// <param name="trueValue">The string that should be displayed if the visibility matches the equals value</param>
        /// <param name="falseValue">The string that should be displayed if the visibility does not match the equals value</param>
        public BooleanSummaryAttribute(string trueValue, string falseValue)
            : this(trueValue, falseValue, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the bool string visibility class.
        /// </summary>
        /// <param name="format">The format display string for property value, i.e. "{0}"</param>
        /// <remarks>
        /// The string type the bool property is set to is set to StringFormat.
        /// </remarks>
        public BooleanSummaryAttribute(string format)
        {
            // In format-only mode, the True, False and Null texts are not set and stay null.
            // Output comes from the common Yes/No or True/False strings instead.
            this.FormatOnly = true;
            this.Format = format;
        }

        /// <summary>
        /// Initializes a new instance of the bool string visibility class.
        /// </summary>
        /// <param name="trueValue">The string that should be displayed if the visibility matches the equals value</param>
        /// <param name="falseValue">The string that should be displayed if the visibility does not match the equals value</param>
        /// <param name="nullValue">The string that should be displayed if the visibility is null, providing for a triple-state list</param>
        public BooleanSummaryAttribute(string trueValue, string falseValue, string nullValue)
        {
            this.FormatOnly = false;
            // Null inputs are normalized to empty strings. An empty choice produces no summary at
            // all, because GetSummary returns empty for empty text.
            if (trueValue == null)
            {
                trueValue = String.Empty;
            }
            if (falseValue == null)
            {
                falseValue = String.Empty;
            }
            if (nullValue == null)
            {
                nullValue = String.Empty;
            }

            this.TrueValue = trueValue;
            this.FalseValue = falseValue;
            this.NullValue = nullValue;
        }

        /// <summary>
        /// Gets a string representing the value that should be substituted in a summary if the
        /// bool is true
        /// </summary>
        public virtual string TrueValue
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets a string representing the value that should be substitued in a summary if the
        /// bool is false
        /// </summary>
        /// <value>The false value.</value>
        public virtual string FalseValue
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets a string representing the value that should be substituted in a summary if the
        /// bool is null
        /// </summary>
        /// <value>The null value.</value>
        public virtual string NullValue
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets a string representing the message that should be in the format portion
        /// of the space for the string.Format([MESSAGE], BoolSummary) method.
        ///
        /// If this string is null, no format will be used in the summary generation.
        /// </summary>
        /// <value>The format.</value>
        public virtual string Format
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to format only.  If set to true, the NullValue, FalseValue,
        /// and TrueValue will not be used and the value will be placed in the format message.
        /// </summary>
        /// <value><c>true</c> if format only; otherwise, <c>false</c>.</value>
        public virtual bool FormatOnly
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to replace "True" and "False" with "Yes" and "No" if set only to format.
        /// </summary>
        /// <value><c>true</c> if replace with yes or no; otherwise, <c>false</c>.</value>
        public virtual bool ReplaceWithYesOrNo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the summary from a given property value.
        /// </summary>
        /// <param name="context">The activity summary context, which includes the activity, the name of the property and its value</param>
        /// <returns>
        /// A string representing the summary of the Property.
        /// </returns>
        public override string GetSummary(ActivitySummaryContext context)
        {
            string summary = String.Empty;
            // A boxed bool? with a value boxes as a plain bool, and a null bool? boxes as null, so
            // this branch matches the same values as the plain-bool branch below. The null cases
            // in it are not reached with a null Value.
            if ((context.Value) is Boolean?)
            {
                if (FormatOnly)
                {
                    Boolean? value = (Boolean?)context.Value;
                    if (value.HasValue)
                    {
                        if (this.ReplaceWithYesOrNo)
                        {
                            summary = ((Boolean?)context.Value).Value ? CommonWorkflowStrings.Yes : CommonWorkflowStrings.No;
                        }
                        else
                        {
                            summary = ((Boolean?)context.Value).Value ? CommonWorkflowStrings.True : CommonWorkflowStrings.False;
                        }
                    }
                    else
                    {
                        // A null value in format-only mode shows the common None text rather than
                        // nothing.
                        summary = CommonWorkflowStrings.None;
                    }
                }
                else
                {
                    Boolean? value = (Boolean?)context.Value;
                    if (value.HasValue)
                    {
                        summary = ((Boolean?)context.Value).Value ? this.TrueValue : this.FalseValue;
                    }
                    else
                    {
                        summary = this.NullValue;
                    }
                }
            }
            else if ((context.Value) is Boolean)
            {
                // A plain bool has no null state, so NullValue is never used here.
                if (FormatOnly)
                {
                    if (this.ReplaceWithYesOrNo)
                    {
                        summary = ((Boolean)context.Value) ? CommonWorkflowStrings.Yes : CommonWorkflowStrings.No;
                    }
                    else
                    {
                        summary = ((Boolean)context.Value) ? CommonWorkflowStrings.True : CommonWorkflowStrings.False;
                    }
                }
                else
                {
                    summary = ((Boolean)context.Value) ? this.TrueValue : this.FalseValue;
                }
            }

            // Empty text suppresses the summary entirely, even when Format is set.
            if (!String.IsNullOrEmpty(summary))
            {

                if (String.IsNullOrEmpty(this.Format))
                {
                    return summary;
                }
                else if (this.Format.Contains("{0}"))
                {
                    // A format containing {0} receives the text in place. For example, "Wait: {0}"
                    // with true gives "Wait: Yes".
                    return String.Format(this.Format, summary);
                }
                else
                {
                    // A format without a placeholder is used as a label. For example, "Wait" with
                    // Yes gives "Wait: Yes".
                    return String.Format("{0}: {1}", this.Format, summary);
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
