using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Obnevio;
using Obnevio.Workflow;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// For use on properties of a workflow activity to represent how its value should be displayed
    /// in summaries of the activity.
    /// </summary>
    public class EnumSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the Enum string visibility class.
        /// </summary>
        /// <remarks>
        /// The string visibility values will be taken from the enumeration type, using display name
        /// attributes, descriptions or the The enumeration values as metadata.
        /// </remarks>
        public EnumSummaryAttribute(Type enumerationType)
            : this(enumerationType, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Enum string visibility class.
        /// </summary>
        /// <remarks>
        /// The string visibility values will be taken from the enumeration type's string display names through the
        /// </remarks>
        public EnumSummaryAttribute(Type enumerationType, object[] choices)
            : this(enumerationType, choices, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Enum string visibility class.
        /// </summary>
        public EnumSummaryAttribute(Type enumerationType, object[] choices, string[] summaries)
        {
            // Flags enums are rejected because this type matches a value against exactly one
            // choice. Combined values are handled by FlagsEnumSummaryAttribute.
            if (AttributeHelper.GetAttribute<FlagsAttribute>(enumerationType) != null)
            {
                throw new ArgumentException(
                    String.Format("Enumeration type '{0}' cannot have the Flags attribute.  Use the FlagsEnumSummaryAttribute instead.",
                        enumerationType.FullName),
                    "enumerationType");
            }

            this.EnumerationType = enumerationType;

            // Add all valid and browsable values to Choices, attempting to get string representation
            // of string visibilites from the display name attribute, DescriptionAttribute, and then
            // Description attribute, otherwise just use the enumeration value as a string
            if (choices == null)
            {
                // Values marked Browsable(false) are left out of the default choices, so they
                // produce an empty summary.
                List<Enum> enumChoices = new List<Enum>();
                foreach (Enum entry in Enum.GetValues(this.EnumerationType))
                {
                    BrowsableAttribute browsableAttribute = AttributeHelper.GetEnumValueAttribute<BrowsableAttribute>(entry);
                    if (browsableAttribute == null || browsableAttribute.Browsable)
                    {
                        enumChoices.Add(entry);
                    }
                }
                this.Choices = enumChoices.ToArray();
            }
            else
            {
                this.Choices = new Enum[choices.Length];
                for (int i = 0; i < choices.Length; i++)
                {
                    // Each supplied choice must be an enum value. Anything else throws
                    // InvalidCastException at construction.
                    this.Choices[i] = (Enum)choices[i];
                }
            }

            // Summaries are kept parallel to Choices by index. Supplied summaries must have at
            // least as many entries as there are choices.
            if (summaries == null)
            {
                string[] foundSummaries = new string[Choices.Length];
                for (int i = 0; i < foundSummaries.Length; i++)
                {
                    // Text for each choice is chosen from the display name first, then the
                    // description, then the enum member name.
                    string summary = AttributeHelper.GetDisplayName(this.EnumerationType, Choices[i]);
                    if (!String.IsNullOrEmpty(summary))
                    {
                        foundSummaries[i] = summary;
                    }
                    else
                    {
                        string description = AttributeHelper.GetDescription(this.EnumerationType, Choices[i]);
                        if (!String.IsNullOrEmpty(description))
                        {
                            foundSummaries[i] = description;
                        }
                        else
                        {
                            // Just use the string representation of the enumeration value.
                            foundSummaries[i] = Choices[i].ToString();
                        }
                    }
                }

                this.Summaries = foundSummaries;
            }
            else
            {
                this.Summaries = summaries;
            }
        }

        /// <summary>
        /// Gets the enumeration that contains a list of visibilities to be formatted as strings
        /// </summary>
        /// <value>The enumeration type.</value>
        public Type EnumerationType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets an array of enumeration values that correspond to the strings in the Visibility String array
        /// </summary>
        /// <value>The choices.</value>
        public Enum[] Choices
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets an array of strings that represent the summaries of the Enum visibility types
        /// </summary>
        /// <value>The summaries.</value>
        public virtual string[] Summaries
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets or sets a string representing the message that should be in the format portion
        /// of the space for the string.Format([MESSAGE], EnumSummary) method.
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
        /// Gets the summary from a given property value.
        /// </summary>
        /// <param name="context">The activity summary context, which includes the activity, the name of the property and its value</param>
        /// <returns>
        /// A string representing the summary of the Property.
        /// </returns>
        public override string GetSummary(ActivitySummaryContext context)
        {
            for (int i = 0; i < this.Choices.Length; i++)
            {
                // We use the string presentation here rather than the enum value to avoid
                // problems with enumerations that are numbers or empty strings.
                if (this.Choices[i].ToString() == context.Value.ToString())
                {
                    if (String.IsNullOrEmpty(this.Summaries[i]))
                    {
                        // An empty summary for a matched choice hides the property.
                        return String.Empty;
                    }
                    else if (String.IsNullOrEmpty(this.Format))
                    {
                        return this.Summaries[i];
                    }
                    else if (this.Format.Contains("{0}"))
                    {
                        return String.Format(this.Format, this.Summaries[i]);
                    }
                    else
                    {
                        // A format without a placeholder is treated as a label. For example,
                        // "Mode" with "Fast" gives "Mode: Fast".
                        return String.Format("{0}: {1}", this.Format, this.Summaries[i]);
                    }
                }
            }

            // A value that matches no choice, for example a non-browsable one, produces no
            // summary.
            return string.Empty;
        }
    }
}
