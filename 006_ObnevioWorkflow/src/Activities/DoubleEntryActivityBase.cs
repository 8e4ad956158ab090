/*
 * Adds a second entry to an activity that already has one: FirstEntry is the inherited
 * EntryInformation, and SecondEntry reads the TargetEntryProperty value. GetSecondEntry resolves
 * the second entry in order. It uses the value on this activity if present. If the property is
 * unbound, it falls back to the workflow root's EntryInformationProperty. Two overridable flags
 * choose between throwing and returning null when nothing resolves.
 */
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using System.Workflow.Activities;

namespace Obnevio.Workflow.Activities
{
    public abstract class DoubleEntryActivityBase : SingleEntryActivityBase
    {
        public virtual Obnevio.Workflow.ComponentModel.EntryInformation82 FirstEntry
        {
            get
            {
                return this.EntryInformation;
            }
        }

        public virtual Obnevio.Workflow.ComponentModel.EntryInformation82 SecondEntry
        {
            get
            {
                return (Obnevio.Workflow.ComponentModel.EntryInformation82)this.GetValue(Obnevio.Workflow.ComponentModel.EntryInformation82.TargetEntryProperty);
            }
        }

        /// <summary>
        /// Flag to specify whether an exception is to be thrown if Target properties is set directly, therefor not 
        /// possible to detemrine value if it is null.
        /// </summary>
        protected virtual bool ThrowErrorOnNullBoundSecondEntry
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Flag to specify whether an exception is to be thrown if neither the activity target property nor the starting 
        /// activity EntryInformation can be resolved.
        /// </summary>
        protected virtual bool ThrowErrorOnNullStartingEntryForSecondEntry
        {
            get
            {
                return true;
            }
        }

        protected virtual Obnevio.Workflow.ComponentModel.EntryInformation82 GetSecondEntry(ActivityExecutionContext context)
        {
            Obnevio.Workflow.ComponentModel.EntryInformation82 secondEntry = SecondEntry;
            if (secondEntry == null)
            {
                // A null value with a binding set means the bound source produced nothing. Without
                // a binding the property was never assigned, so the root activity's starting entry
                // is used instead.
                bool isSet = IsBindingSet(Obnevio.Workflow.ComponentModel.EntryInformation82.TargetEntryProperty);
                if (isSet)
                {
                    if (ThrowErrorOnNullBoundSecondEntry)
                        throw WER.NewInvalidOperationException(WER.ResolveLocalizableString_Midway_BaseActivityLibrary_ActivityName_ActivityBase_RetrieveEntryFailure);
                    else
                        return null;
                }
                else
                {
                    // If no root activity is found, secondEntry stays null and the method returns
                    // null without throwing, whatever the flags say.
                    Activity activity = ActivityUtils.GetRootActivity(context.Activity);
                    if (activity != null)
                    {
                        secondEntry = (Obnevio.Workflow.ComponentModel.EntryInformation82)activity.GetValue(Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty);
                        if (secondEntry == null && ThrowErrorOnNullStartingEntryForSecondEntry)
                            throw WER.NewInvalidOperationException(WER.ResolveLocalizableString_Midway_BaseActivityLibrary_ActivityName_ActivityBase_FailedGettingStartingEntryInfo);
                    }
                }
            }

            // Applies to both the bound value and the root fallback: an entry with Id 0 or -5
            // throws here, while null passes through unchanged.
            if (secondEntry != null && secondEntry.Id <= 0)
                throw WER.NewInvalidOperationException(WER.ResolveLocalizableString_Midway_BaseActivityLibrary_ActivityName_ActivityBase_InvalidEntryInformation);

            return secondEntry;
        }
    }
}
