using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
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
    public class FlagsEnumSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the Enum string visibility class.
        /// </summary>
        /// <remarks>
        /// The string visibility values will be taken from the enumeration type, using display name
        /// attributes, descriptions or the The enumeration values as metadata.
        /// </remarks>
        public FlagsEnumSummaryAttribute(Type enumerationType)
            : this(enumerationType, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Enum string visibility class.
        /// </summary>
        /// <remarks>
        /// The string visibility values will be taken from the enumeration type's string display names through the
        /// </remarks>
        public FlagsEnumSummaryAttribute(Type enumerationType, object[] choices)
            : this(enumerationType, choices, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Enum string visibility class.
        /// </summary>
        public FlagsEnumSummaryAttribute(Type enumerationType, object[] choices, string[] summaries)
        {
            // Only Flags enums are accepted, because GetSummary lists each set bit as a separate
            // choice.
            if (AttributeHelper.GetAttribute<FlagsAttribute>(enumerationType) == null)
            {
                throw new ArgumentException(
                    String.Format("Enumeration type '{0}' must have the Flags attribute.  Use the EnumSummaryAttribute instead.",
                        enumerationType.FullName),
                    "enumerationType");
            }

            this.EnumerationType = enumerationType;

            // Add all valid and browsable values to Choices, attempting to get string representation
            // of string visibilites from the display name attribute, DescriptionAttribute, and then
            // Description attribute, otherwise just use the enumeration value as a string
            if (choices == null)
            {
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
                    this.Choices[i] = (Enum)choices[i];
                }
            }

            // Summaries are matched to Choices by index. Supplied summaries must have at least as
            // many entries as there are choices.
            if (summaries == null)
            {
                string[] foundSummaries = new string[Choices.Length];
                for (int i = 0; i < foundSummaries.Length; i++)
                {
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
        /// Gets or sets the prefix text.
        /// </summary>
        /// <value>The prefix text.</value>
        public virtual string PrefixText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use line breaks to separate values to use if the property has a flags attribute.
        /// If <c>true</c>, each returned flag value will be separated by a line break for multi-line summaries.
        /// If <c>false</c>, commas will be used to separate each flag that is returned: ex'Value1, Value2, Value3'.
        /// </summary>
        /// <value><c>true</c> if [use line breaks to separate values]; otherwise, <c>false</c>.</value>
        public bool UseLineBreaksToSeparateValues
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
            StringBuilder result = new StringBuilder();

            // The prefix is added to the builder, but it is returned only if at least one flag is
            // listed.
            if (!String.IsNullOrEmpty(this.PrefixText))
            {
                result.Append(this.PrefixText);
                if (this.UseLineBreaksToSeparateValues)
                {
                    result.AppendLine();
                }
            }

            Enum value = (Enum)context.Value;
            DefaultValueAttribute defaultValueAttribute = AttributeHelper.GetAttribute<DefaultValueAttribute>(this.EnumerationType);
            // A DefaultValue on the enum type sets the baseline. Only flags that differ from it
            // are listed.
            Enum defaultValue = (defaultValueAttribute != null) ? (Enum)defaultValueAttribute.Value : null;

            if (defaultValue == null || ((object)value) != (object)defaultValue)
            {
                bool foundOne = false;

                for (int i = 0; i < this.Choices.Length; i++)
                {
                    // A zero-valued choice is always reported as present by HasFlag, so it only
                    // shows when the baseline lacks it.
                    bool hasValue = value.HasFlag(this.Choices[i]);
                    bool hasDefaultValue = defaultValue != null && defaultValue.HasFlag(this.Choices[i]);

                    // XOR lists flags that were added or removed relative to the default. For
                    // example, with default A|B and value B|C, A and C are listed.
                    if (hasValue ^ hasDefaultValue)
                    {
                        // Separators go between entries only, so there is no leading or trailing
                        // comma or line break.
                        if (foundOne)
                        {
                            if (this.UseLineBreaksToSeparateValues)
                            {
                                result.AppendLine();
                            }
                            else
                            {
                                result.Append(", ");
                            }
                        }

                        if (String.IsNullOrEmpty(this.Format))
                        {
                            result.Append(this.Summaries[i]);
                        }
                        else
                        {
                            // Each flag is formatted on its own. The format must use {0} for the
                            // text to appear.
                            result.AppendFormat(this.Format, this.Summaries[i]);
                        }

                        foundOne = true;
                    }
                }

                if (foundOne)
                {
                    return result.ToString();
                }
            }

            // No differing flags gives an empty summary, and the prefix is dropped as well.
            return String.Empty;
        }
    }
}
