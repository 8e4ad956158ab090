/*
 * Builds the one-line text summary of an activity property's binding. GetSummary reads the binding
 * either from the context value or from the activity itself. When there is no binding, or it lacks
 * an activity or property, it uses blank or starting-entry text. Otherwise it renders the bound
 * activity with the property's display name, then wraps the result with Format.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Security.Permissions;

using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities.Proxies
{
    public class EntryInformationSummaryAttribute : SummaryGenerationAttribute
    {
        /// <summary>
        /// Defaults are no format, the "The" prefix on, and starting-entry text rather than blank
        /// when unbound.
        /// </summary>
        public EntryInformationSummaryAttribute() : this(true) { }
        public EntryInformationSummaryAttribute(bool prefixStartingEntryWithThe) : this(null, prefixStartingEntryWithThe) { }
        public EntryInformationSummaryAttribute(string format, bool prefixStartingEntryWithThe) : this(format, prefixStartingEntryWithThe, false) { }
        public EntryInformationSummaryAttribute(string format, bool prefixStartingEntryWithThe, bool useBlankForNoBinding) { Format = format; 
            PrefixStartingEntryWithThe = prefixStartingEntryWithThe; 
            UseBlankForNoBinding = useBlankForNoBinding; }

        public bool PrefixStartingEntryWithThe { get; protected set; }
        public bool UseBlankForNoBinding { get; protected set; }
        public virtual string Format { get; protected set; }
        public bool GetValueFromContext { get; set; }
        public override string GetSummary(ActivitySummaryContext context)
        {
            // With no activity there is nothing to describe, so the summary is empty whatever the
            // settings.
            if (context.Activity != null)
            {
                ActivityBindingProxy value;
                // An `as` cast gives null for a context value that is not an ActivityBindingProxy,
                // and that null then goes down the unbound path.
                if (GetValueFromContext)
                {
                    value = context.Value as ActivityBindingProxy;
                }
                else
                {
                    value = context.Activity.GetBinding(context.PropertyName);
                }
                string bindingString;
                if (value != null)
                {
                    // A binding with either name missing counts as unbound, the same as a null
                    // binding.
                    if (string.IsNullOrEmpty(value.BoundActivity) || string.IsNullOrEmpty(value.BoundProperty))
                    {
                        if (UseBlankForNoBinding)
                        {
                            bindingString = string.Empty;
                        }
                        else
                        {
                            bindingString = PrefixStartingEntryWithThe ? CommonWorkflowStrings.TheStartingEntry : CommonWorkflowStrings.StartingEntry;
                        }
                    }
                    else
                    {
                        // Binding types are passed only for activities that implement
                        // ISupportBindingValidation; others pass null.
                        Type[] types = context.Activity is ISupportBindingValidation ? ((ISupportBindingValidation)context.Activity).GetBindingTypes(context.PropertyName) : null;
                        string bindingDisplayName = ActivityBindingUtil.GetBindingDisplayName(value.BoundActivityProxy, value.BoundProperty, types);
                        // A null display name gives blank text. Example: activity "Step1" and
                        // display name "Total" give "(Step1::Total)".
                        bindingString = bindingDisplayName == null ? string.Empty : String.Format("({0}::{1})", value.BoundActivity, bindingDisplayName);
                    }
                }
                else
                {
                    if (UseBlankForNoBinding)
                    {
                        bindingString = string.Empty;
                    }
                    else
                    {
                        bindingString = PrefixStartingEntryWithThe ? CommonWorkflowStrings.TheStartingEntry : CommonWorkflowStrings.StartingEntry;
                    }
                }

                if (!string.IsNullOrEmpty(Format))
                {
                    // Example: Format "From {0}" gives "From (Step1::Total)", while Format
                    // "Source" gives "Source: (Step1::Total)".
                    return Format.Contains("{0}") ? String.Format(Format, bindingString) : String.Format("{0}: {1}", Format, bindingString);
                }
                else
                {
                    return bindingString;
                }
            }
            return string.Empty;
        }
    }
}
