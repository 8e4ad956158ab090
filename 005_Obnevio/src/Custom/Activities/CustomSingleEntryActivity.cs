using Obnevio.ComponentModel;
using Obnevio.Workflow;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.UI;
using System.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Represents out-of-the-box single entry activity for the custom activity SDK.
    /// Note that functionalities are still subject to changes and are not backward compatible.
    /// </summary>
    public abstract class CustomSingleEntryActivity : CustomProfileActivity
    {
        #region Protected Properties

        /// <summary>
        /// Gets a value indicating whether to raise exception when no data is given regarding the entry information.
        /// </summary>
        /// <value>
        ///   <c>true</c> if raise; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool ThrowErrorOnNullBoundEntry
        {
            get
            {
                // Returning false makes a bound-but-null entry come back as null, with no fallback
                // to the starting entry.
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to raise exception when no starting entry is given.
        /// </summary>
        /// <value>
        ///   <c>true</c> if raise; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool ThrowErrorOnNullStartingEntry
        {
            get
            {
                // Returning false lets an unbound activity with no starting entry get null instead
                // of an exception.
                return true;
            }
        }
        #endregion

        #region Private Properties

        private EntryInformation82 EntryInformation
        {
            get
            {
                return (EntryInformation82)GetValue(EntryInformation82.EntryInformationProperty);
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns an object that contains information about the entry using the specified execution context.
        /// </summary>
        /// <param name="context">The context of the current activity. Specifies the type of scope used to manage the contents of the object.</param>
        /// <returns>
        /// An object that contains information about the entry, or null if no entry is specified.
        /// </returns>
        protected internal virtual EntryInformation82 GetEntryInformationInternal(ActivityExecutionContext context)
        {
            // Resolution order: this activity's own value or binding first, then the workflow's
            // starting entry, but only when nothing is bound.
            EntryInformation82 entryInfo = this.EntryInformation;
            if (entryInfo == null)
            {
                // if explicit binding is not provided for Entry Information, try getting it from value or start-up data
                bool isBound = this.IsBindingSet(EntryInformation82.EntryInformationProperty);
                // A bound property whose value is null never falls back to the starting entry.
                // With the flag off, the method simply returns null.
                if (isBound && ThrowErrorOnNullBoundEntry)
                {
                    // if explicit binding is provided for Target Entry but binding value is null, throw exception
                    throw WER.NewInvalidOperationException(SRId.RelatedEntryIsNullException);
                }
                else if (!isBound)
                {
                    entryInfo = this.GetStartingEntryInformationInternal(context);
                    if (entryInfo == null && ThrowErrorOnNullStartingEntry)
                    {
                        throw WER.NewInvalidOperationException(SRId.EntryIsNullException);
                    }
                }
            }

            // Applies to entries from either source and ignores the throw flags: an entry with Id
            // 0 or negative always throws.
            if (entryInfo != null && entryInfo.Id <= 0)
            {
                // Entry Information was specified but has an invalid Entry ID      
                throw WER.NewInvalidOperationException(SRId.EntryInfoRequiresId);
            }


            return entryInfo;
        }

        /// <summary>
        /// Returns an object that contains information about the entry which instigated that start of this workflow,
        /// using the specified execution context.
        /// </summary>
        /// <param name="context">The context of the current activity. Specifies the type of scope used to manage the contents of the object.</param>
        /// <returns>
        /// An object that contains information about the starting entry, or null if no starting entry is specified.
        /// </returns>
        protected internal virtual EntryInformation82 GetStartingEntryInformationInternal(ActivityExecutionContext context)
        {
            // With no root activity this returns null, and ThrowErrorOnNullStartingEntry decides
            // whether the caller throws.
            Activity root = ActivityUtils.GetRootActivity(context.Activity);
            if (root != null)
            {
                return (EntryInformation82)root.GetValue(EntryInformation82.EntryInformationProperty);
            }

            return null;
        }

        /// <summary>
        /// Gets information about the entry using the specified execution context.
        /// </summary>
        /// <param name="context">The context of the current activity. Specifies the type of scope used to manage the contents of the object.</param>
        /// <returns>
        /// An object that contains information about the entry, or null if no entry is specified.
        /// </returns>
        protected ObnevioEntryInfo GetEntryInformation(ActivityExecutionContext context)
        {
            // All fallback and Id checks happen in GetEntryInformationInternal; this only converts
            // the result to the SDK type.
            return (ObnevioEntryInfo)this.GetEntryInformationInternal(context);
        }

        /// <summary>
        /// Gets information about the entry which instigated that start of this workflow,
        /// using the specified execution context.
        /// </summary>
        /// <param name="context">The context of the current activity. Specifies the type of scope used to manage the contents of the object.</param>
        /// <returns>
        /// An object that contains information about the starting entry, or null if no starting entry is specified.
        /// </returns>
        protected ObnevioEntryInfo GetStartingEntryInformation(ActivityExecutionContext context)
        {
            return (ObnevioEntryInfo)this.GetStartingEntryInformationInternal(context);
        }


        /// <summary>
        /// Track the specified entry. 
        /// </summary>
        /// <param name="entryInfo">The entry information.</param>
        protected virtual void TrackEntry(ObnevioEntryInfo entryInfo)
        {
            // Skipped in design mode. The overload below checks again, so either entry point is
            // guarded.
            if (!DesignMode)
            {
                this.TrackEntry((EntryInformation82)entryInfo);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Track the specified entry. 
        /// </summary>
        /// <param name="entry">The entry information.</param>
        protected virtual void TrackEntry(EntryInformation82 entry)
        {
            if (!DesignMode)
            {
                TrackData("{11}", entry);
            }
        } 
        #endregion
    }
}
