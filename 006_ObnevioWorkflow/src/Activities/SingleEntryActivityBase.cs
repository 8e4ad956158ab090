using System.Workflow.ComponentModel;

using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Represents an activity.
    /// </summary>
    public abstract class SingleEntryActivityBase : ProfileActivityBase
    {

        /// <summary>
        /// Gets the user provided entry information.
        /// </summary>
        public virtual EntryInformation82 EntryInformation
        {
            // Read-only here. The value arrives through a binding or a value set on
            // EntryInformationProperty.
            get { return (EntryInformation82)this.GetValue(EntryInformation82.EntryInformationProperty); }
        }

        /// <summary>
        /// When true, the activity will throw an error when an entry is explicitly bound to <see cref="EntryInformation"/> and the value is <c>null</c>.
        /// </summary>
        protected virtual bool ThrowErrorOnNullBoundEntry
        {
            get { return true; }
        }

        /// <summary>
        /// When true, the activity will throw an error when the starting entry of the workflow is <c>null</c>.
        /// </summary>
        protected virtual bool ThrowErrorOnNullStartingEntry
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the entry already in context or one provided in <see cref="EntryInformation"/>. <c>null</c> may be returned to indicate no bound information was provided.
        /// </summary>
        /// <param name="context">Conext information about the current execution.</param>
        /// <returns>Information about the entry.</returns>
        protected virtual EntryInformation82 GetEntry(ActivityExecutionContext context)
        {
            // Resolution order: the value set on this activity, then a bound value that is null
            // (which throws or returns null), then the workflow's starting entry.
            EntryInformation82 entry = EntryInformation;
            if (entry == null)
            {
                // Tells an unbound property apart from a binding that resolved to null, so a
                // failed binding never silently falls back to the starting entry.
                bool set = IsBindingSet(EntryInformation82.EntryInformationProperty);
                if (set)
                {
                    if (ThrowErrorOnNullBoundEntry)
                    {
                        throw WER.NewInvalidOperationException(472);
                    }
                    else
                    {
                        return null;
                    }
                }
                entry = GetStartingEntry(context);
                // When ThrowErrorOnNullStartingEntry is false, null is returned to the caller.
                if (entry == null && ThrowErrorOnNullStartingEntry)
                {
                    throw WER.NewInvalidOperationException(263);
                }
            }
            // Applies to both sources. An entry with Id 0 or -1 is rejected.
            if (entry != null && entry.Id <= 0)
            {
                throw WER.NewInvalidOperationException(576);
            }

            return entry;
        }

        /// <summary>
        /// Gets the entry associated with the current document processing workflow instance.
        /// </summary>
        /// <param name="context">The current activity execution context.</param>
        /// <returns>Entry informaiton stored on the root activity of the workflow.</returns>
        protected virtual EntryInformation82 GetStartingEntry(ActivityExecutionContext context)
        {
            Activity root = ActivityUtils.GetRootActivity(context.Activity);
            if (root != null)
            {
                // Reads the same dependency property from the root activity, where the workflow's
                // starting entry is stored.
                return (EntryInformation82)root.GetValue(EntryInformation82.EntryInformationProperty);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Tracks the entry being worked on.
        /// </summary>
        /// <param name="entry">Information about the entry.</param>
        protected virtual void TrackEntry(EntryInformation82 entry)
        {
            if (!DesignMode)
            {
                // Nothing is tracked in design mode.
                TrackData("{11}", entry);
            }
        }
    }
}
