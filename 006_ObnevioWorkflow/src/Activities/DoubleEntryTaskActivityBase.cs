/*
 * Resolves the entry a task activity targets: the value held in TargetEntryProperty when present,
 * otherwise the entry stored on the workflow's root activity, with numbered WER errors raised when
 * neither yields a usable entry.
 */
namespace Obnevio.Workflow.Activities {

    /// <summary>
    /// Task activity base that has a property that represents the task entry for the task operation.
    /// </summary>
    public abstract class DoubleEntryTaskActivityBase : SingleEntryTaskObnevioActivityBase {
        public virtual Obnevio.Workflow.ComponentModel.EntryInformation82 TargetEntry {
            get {
                return ((Obnevio.Workflow.ComponentModel.EntryInformation82)(this.GetValue(Obnevio.Workflow.ComponentModel.EntryInformation82.TargetEntryProperty)));
            }
        }

        /// <summary>
        /// A null value with a binding set throws code 472, so a bound source that yields nothing
        /// is never replaced by the root entry. When unbound, the root activity's
        /// EntryInformationProperty is read, and null there throws 263. If no root activity is
        /// found, null is returned. Any entry found with Id 0 or below throws 576.
        /// </summary>
        protected virtual Obnevio.Workflow.ComponentModel.EntryInformation82 GetTargetEntry(System.Workflow.ComponentModel.ActivityExecutionContext context) {
            Obnevio.Workflow.ComponentModel.EntryInformation82 info = this.TargetEntry;

            if ((info == null)) {
                bool isBindingSet = this.IsBindingSet(Obnevio.Workflow.ComponentModel.EntryInformation82.TargetEntryProperty);
                if (isBindingSet) {
                    throw WER.NewInvalidOperationException(472);
                }

                System.Workflow.ComponentModel.Activity activity = Obnevio.Workflow.Activities.ActivityUtils.GetRootActivity(context.Activity);
                if ((activity != null)) {
                    info = ((Obnevio.Workflow.ComponentModel.EntryInformation82)(activity.GetValue(Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty)));
                    if ((info == null)) {
                        throw WER.NewInvalidOperationException(263);
                    }
                }
            }

            if (((info != null) 
                        && (info.Id <= 0))) {
                throw WER.NewInvalidOperationException(576);
            }

            return info;
        }
    }
}
