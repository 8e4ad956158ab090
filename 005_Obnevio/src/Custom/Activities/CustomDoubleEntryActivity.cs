using System.Workflow.ComponentModel;
using Obnevio.Connection;
using Obnevio.ComponentModel;
using Obnevio.Workflow;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Serialization;
using Obnevio.Workflow.UI;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Represents out-of-the-box double entry activity for the custom activity SDK.
    /// Note that functionalities are still subject to changes and are not backward compatible.
    /// </summary>
    public abstract class CustomDoubleEntryActivity : CustomSingleEntryActivity
    {
        #region Public Properties
        private EntryInformation82 SecondEntry
        {
            get
            {
                // Reads TargetEntryProperty, the same property that binding checks and fallback
                // use below.
                return (EntryInformation82)GetValue(EntryInformation82.TargetEntryProperty);
            }
        }

        /// <summary>
        /// Gets a value indicating whether to raise exception when no data is given regarding the second entry information.
        /// </summary>
        /// <value>
        ///   <c>true</c> if raise; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool ThrowErrorOnNullBoundSecondEntry
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to raise exception when no starting entry is given for the second entry information.
        /// </summary>
        /// <value>
        ///   <c>true</c> if raise; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool ThrowErrorOnNullStartingEntryForSecondEntry
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns an object that contains information about the target entry using the specified execution context.
        /// </summary>
        /// <param name="context">The context of the current activity. Specifies the type of scope used to manage the contents of the object.</param>
        /// <returns>
        /// An object that contains information about the entry, or null if no entry is specified.
        /// </returns>
        protected internal virtual EntryInformation82 GetSecondEntryInternal(ActivityExecutionContext context)
        {
            // Same rules as the first entry, but governed by the second-entry throw flags.
            EntryInformation82 entryInfo = this.SecondEntry;
            if (entryInfo == null)
            {
                // if explicit binding is not provided for Target Entry, try getting it from value or start-up data
                bool isBound = this.IsBindingSet(EntryInformation82.TargetEntryProperty);
                // A bound but null second entry with the flag off returns null; it does not fall
                // back to the starting entry.
                if (isBound && ThrowErrorOnNullBoundSecondEntry)
                {
                    // if explicit binding is provided for Target Entry but binding value is null, throw exception
                    throw WER.NewInvalidOperationException(SRId.RelatedEntryIsNullException);
                }
                else if (!isBound)
                {
                    // An unbound second entry falls back to the workflow's starting entry, the
                    // same source as the first entry. Both can therefore resolve to the same
                    // entry.
                    Activity root = ActivityUtils.GetRootActivity(context.Activity);
                    // With no root found, null is returned without consulting
                    // ThrowErrorOnNullStartingEntryForSecondEntry.
                    if (root != null)
                    {
                        entryInfo = (EntryInformation82)root.GetValue(EntryInformation82.EntryInformationProperty);
                        if (entryInfo == null && ThrowErrorOnNullStartingEntryForSecondEntry)
                        {
                            throw WER.NewInvalidOperationException(SRId.EntryIsNullException);
                        }
                    }
                }
            }

            // Runs for every source regardless of the throw flags: an Id of 0 or less always
            // throws.
            if (entryInfo != null && entryInfo.Id <= 0)
            {
                // Entry Information was specified but has an invalid Entry ID      
                throw WER.NewInvalidOperationException(SRId.EntryInfoRequiresId);
            }

            return entryInfo;
        }

        /// <summary>
        /// Gets information about the entry using the specified execution context.
        /// </summary>
        /// <param name="context">The context of the current activity. Specifies the type of scope used to manage the contents of the object.</param>
        /// <returns>
        /// An object that contains information about the entry, or null if no entry is specified.
        /// </returns>
        protected ObnevioEntryInfo GetSecondEntry(ActivityExecutionContext context)
        {
            return (ObnevioEntryInfo)this.GetSecondEntryInternal(context);
        }
        #endregion
    }
}
