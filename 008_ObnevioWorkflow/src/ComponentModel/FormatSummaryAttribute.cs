using System;
using System.Linq;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// For use on properties of a workflow activity to represent how its value should be displayed
    /// in summaries of the activity.
    /// </summary>
    public class FormatSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the FormatSummaryAttribute class
        /// </summary>
        /// <param name="format">The format to use, where {0} is replaced by the property value</param>
        /// <param name="propertyNames">The names of the properties to use to format the string</param>
        public FormatSummaryAttribute(string format, params string[] propertyNames)
        {
            if (propertyNames == null)
            {
                // A null names array is normalized to empty, which selects the single-value path
                // in GetSummary.
                propertyNames = new string[0];
            }

            this.Format = format;
            this.PropertyNames = propertyNames;
        }

        /// <summary>
        /// Gets the format to use, where {0} is replaced by the property value
        /// </summary>
        public virtual string Format
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the names of the properties to use to format the string
        /// </summary>
        public string[] PropertyNames
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets whether the properties are attached to the activity or to the summary context
        /// </summary>
        public bool? PropertiesAreOnActivity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value that should replace the empty string if the property value
        /// is an empty string
        /// </summary>
        public virtual string EmptyValueReplacement
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the format string should be included with an empty value.  If set to true
        /// and the property type is not visible, the string.Format will be called with an empty value
        /// </summary>
        public bool IncludeFormatWithEmptyValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the format string should be put on its own line with a bullet point
        /// </summary>
        public bool IncludeBulletPoint
        {
            get;
            set;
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
            if (!String.IsNullOrEmpty(this.Format))
            {
                if (this.PropertyNames != null && this.PropertyNames.Length > 0)
                {
                    // Store for inline modification
                    string[] propertyNames = (string[])this.PropertyNames.Clone();

                    if (context.Activity != null)
                    {
                        for (int i = 0; i < propertyNames.Length; i++)
                        {
                            // When PropertiesAreOnActivity is unset, summaries are read from the
                            // activity only if the context names no property.
                            bool propertiesAreOnActivity = this.PropertiesAreOnActivity ??
                                String.IsNullOrEmpty(context.PropertyName);
                            if (propertiesAreOnActivity)
                            {
                                propertyNames[i] = SummaryGenerationUtil.GetSummary(context.Activity, propertyNames[i]);
                            }
                            else
                            {
                                propertyNames[i] = SummaryGenerationUtil.GetSummary(
                                    context.Activity,
                                    context.PropertyName,
                                    context.Value,
                                    propertyNames[i]);
                            }

                            // The replacement is applied to each empty property summary before
                            // formatting, so it fills that argument's slot.
                            if (!String.IsNullOrEmpty(this.EmptyValueReplacement) && String.IsNullOrEmpty(propertyNames[i]))
                            {
                                propertyNames[i] = this.EmptyValueReplacement;
                            }
                        }
                    }

                    if (this.IncludeBulletPoint)
                    {
                        // The bullet is added after trimming, so the result always begins with "•
                        // " followed by the formatted text.
                        return String.Format("• {0}", String.Format(this.Format, propertyNames).Trim());
                    }
                    else
                    {
                        return String.Format(this.Format, propertyNames).Trim();
                    }
                }
                else
                {
                    string stringValue = String.Empty;

                    // A non-string value is shown through ToString. A null value is treated as
                    // empty.
                    if (context.Value is String)
                    {
                        stringValue = (string)context.Value;
                    }
                    else if (context.Value != null)
                    {
                        stringValue = context.Value.ToString();
                    }

                    if (!String.IsNullOrEmpty(this.EmptyValueReplacement) &&
                        String.IsNullOrEmpty(stringValue))
                    {
                        // Unless the format is requested for empty values, the replacement text is
                        // returned on its own without the format.
                        if (!this.IncludeFormatWithEmptyValue)
                        {
                            return this.EmptyValueReplacement;
                        }

                        stringValue = this.EmptyValueReplacement;
                    }

                    // An empty value with no replacement hides the property.
                    if (!string.IsNullOrEmpty(stringValue))
                    {
                        // A format containing {0} receives the value in place. Otherwise it
                        // becomes a label, so "Count" with 3 gives "Count: 3".
                        if (this.Format.Contains("{0}"))
                        {
                            if (this.IncludeBulletPoint)
                            {
                                return String.Format("• {0}", String.Format(this.Format, stringValue));
                            }
                            else
                            {
                                return String.Format(this.Format, stringValue);
                            }
                        }
                        else
                        {
                            if (this.IncludeBulletPoint)
                            {
                                return string.Format("• {0}", String.Format("{0}: {1}", this.Format, stringValue));
                            }
                            else
                            {
                                return String.Format("{0}: {1}", this.Format, stringValue);
                            }
                        }
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
