using System.Collections;
using System.Text;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Activity list summary that can be optionally formatted with one of the following formats.
    ///     Format:                                 Example:
    ///     List that has a format and an item format.
    ///         "List Name {0}": "Item Format {1}"  List Name: 
    ///                                                 Item Format Item1
    ///                                                 Item Format Item2
    ///     List that has a format but no item format or an empty item format.
    ///         "List Name {0}"                     List Name: (plus newline)
    ///                                                 Item1
    ///                                                 Item2
    ///         "List Name {0}": ""
    ///     List that has an empty format and no item format or an empty item format.
    ///         ""                                  No bold text
    ///                                             Item1
    ///                                             Item2
    ///     List that has no format and no item format or no format and an empty item format.
    ///         <null>                              No bold text
    ///         <null>                              Item1
    ///         ""                                  Item2
    /// </summary>
    public class ListSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// No format, var summaries...
        /// </summary>
        public ListSummaryAttribute() : this(null, null) {}

        /// <summary>
        /// Format, var summaries...
        /// </summary>
        /// <param name="format">the summary format of the list</param>
        public ListSummaryAttribute(string format) : this(format, null) {}

        /// <summary>
        /// Format, item format, var summaries...
        /// </summary>
        /// <param name="format">the summary format of the list</param>
        /// <param name="itemFormat">the summary format of each list item</param>
        public ListSummaryAttribute(string format, string itemFormat)
        {
            Format = format;
            ItemFormat = itemFormat;
        }

        /// <summary>
        /// Gets the summary format of the list, e.g. "Exceptions for every item in list:".
        /// </summary>
        public virtual string Format { get; protected set; }

        /// <summary>
        /// Gets the summary format of each list item, e.g.
        /// "{0} and "Set activity result to what's in the item summary."
        /// </summary>
        public virtual string ItemFormat { get; protected set; }

        /// <summary>
        /// Gets/Sets whether the summary is prefixed with bullets.
        /// </summary>
        public bool UseBullets { get; set; }

        /// <summary>
        /// Gets/Sets whether the summary is indented.
        /// </summary>
        public bool UseIndent { get; set; }

        /// <summary>
        /// Gets/Sets whether the summary has an extra line.
        /// </summary>
        public bool UseExtraLine { get; set; }

        /// <summary>
        /// Gets/Sets the type of the SummaryGenerationAttribute for use if the value is null.
        /// If this attribute is not supplied and the value is null a generic null text summary will be used.
        /// </summary>
        public System.Type NullValueSummaryAttributeType { get; set; }

        /// <summary>
        /// Gets/Sets the values be used for the "NullValueSummaryAttributeType" SummaryGenerationAttribute's constructor.
        /// </summary>
        public object[] NullValueSummaryAttributeArgs { get; set; }

        /// <summary>
        /// Gets/Sets the type of the SummaryGenerationAttribute for use if not null and the attribute is not as defined on the type.
        /// </summary>
        public System.Type ValueSummaryAttributeType { get; set; }

        /// <summary>
        /// Gets/Sets the values be used for the "ValueSummaryAttributeType" SummaryGenerationAttribute's constructor.
        /// </summary>
        public object[] ValueSummaryAttributeArgs { get; set; }

        /// <summary>
        /// Gets the text for the activity parameter list summary.
        /// </summary>
        /// <param name="context">the context of the list of activity parameters, e.g. exceptions</param>
        /// <returns>the text for the activity parameter list</returns>
        public override string GetSummary(ActivitySummaryContext context)
        {
            // Any value that is not enumerable, null included, gives an empty summary.
            if (context.Value is IEnumerable)
            {
                StringBuilder sb = new StringBuilder();
                foreach (object item in (IEnumerable)context.Value)
                {
                    if (!Filter(context, item))
                    {
                        string itemSummary = string.Empty;
                        SummaryGenerationAttribute itemAttribute = null;
                        if (item != null)
                        {
                            // When set, this type replaces the attribute declared on each non-null
                            // item's own type.
                            if (ValueSummaryAttributeType != null)
                            {
                                try
                                {
                                    // If the attribute cannot be created with these arguments, the
                                    // failure is swallowed and the item falls back to its ToString
                                    // text.
                                    itemAttribute = (SummaryGenerationAttribute)System.Activator.CreateInstance(ValueSummaryAttributeType, ValueSummaryAttributeArgs);
                                }
                                catch { }
                            }
                            else
                            {
                                // Get the SummaryGenerationAttribute from the item's type.
                                itemAttribute = item.GetType().GetAttribute<SummaryGenerationAttribute>(true);
                            }
                        }
                        else if (NullValueSummaryAttributeType != null)
                        {
                            try
                            {
                                // If creation fails here, the null item gets empty text and is
                                // left out of the list.
                                itemAttribute = (SummaryGenerationAttribute)System.Activator.CreateInstance(NullValueSummaryAttributeType, NullValueSummaryAttributeArgs);
                            }
                            catch { }
                        }
                        if (itemAttribute != null)
                        {
                            // Each item is summarised with the list's activity, property name and
                            // options, changing only the value.
                            ActivitySummaryContext itemContext = new ActivitySummaryContext(
                                context.Activity, context.PropertyName, item, context.Options);
                            itemSummary = itemAttribute.GetSummary(itemContext);
                        }
                        else
                        {
                            // A null item with no attribute yields empty text, which is skipped
                            // below.
                            itemSummary = item == null ? string.Empty : item.ToString();
                        }

                        // Items with empty text get no extra line, bullet or entry at all.
                        if (!string.IsNullOrEmpty(itemSummary))
                        {
                            if (!string.IsNullOrEmpty(ItemFormat))
                            {
                                // ItemFormat may refer only to {0}, since only one argument is
                                // passed, e.g. "Item Format {0}" with "Item1" gives "Item Format
                                // Item1".
                                itemSummary = string.Format(ItemFormat, itemSummary);
                            }
                            if (UseExtraLine)
                            {
                                sb.AppendLine();
                            }
                            if (UseBullets)
                            {
                                sb.AppendBulletLine(itemSummary, UseIndent);
                            }
                            else
                            {
                                sb.AppendSummaryLine(itemSummary, UseIndent);
                            }
                        }
                    }
                }
                // Trim drops the blank line UseExtraLine puts before the first item, the trailing
                // line break and any leading whitespace of the first line.
                string summary = sb.ToString().Trim();
                // If every item was filtered out or summarised as empty, the heading is left out
                // too and the result is an empty string.
                if (!string.IsNullOrEmpty(summary))
                {
                    if (string.IsNullOrEmpty(Format))
                    {
                        return summary;
                    }
                    // The whole joined list fills {0}, e.g. "List Name {0}" with items Item1 and
                    // Item2 gives "List Name Item1" and "Item2" on the next line.
                    if (Format.Contains("{0}"))
                    {
                        return string.Format(Format, summary);
                    }
                    // A heading that already holds a colon only gets a line break before the
                    // items.
                    if (Format.Contains(":"))
                    {
                        return Format + System.Environment.NewLine + summary;
                    }
                    // Otherwise a colon and line break are added, e.g. "Exceptions" becomes
                    // "Exceptions:" followed by the items on the next lines.
                    return string.Format("{0}:\r\n{1}", Format, summary);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets whether the list item should be filtered from the list summary.
        /// </summary>
        /// <param name="context">the context of the list of activity parameters, e.g. exceptions</param>
        /// <param name="value">the list value to evaluate for filtering</param>
        /// <returns>true if the value should be filtered out of the list, false otherwise</returns>
        protected virtual bool Filter(ActivitySummaryContext context, object value)
        {
            // By default no item is left out; null items are also passed here, before any item
            // summary is built.
            return false;
        }
    }
}
