namespace Obnevio.Workflow.Activities {

    /// <summary>
    /// Task activity base that has a property that represents the task entry for the task operation.
    /// </summary>
    public abstract class SingleEntryTaskGenericActivityBase : ProfileTaskGenericActivityBase {

        /// <summary>
        /// Whether to throw an error when getting the task entry bound with dependancy property.
        /// </summary>
        protected virtual bool ThrowErrorOnNullBoundEntry { get { return true; } }

        /// <summary>
        /// Whether to throw an error when the starting entry used for the task operation can not be found.
        /// </summary>
        protected virtual bool ThrowErrorOnNullStartingEntry { get { return true; } }

        /// <summary>
        /// Gets the task entry used for the task operation.
        /// </summary>
        public virtual Obnevio.Workflow.ComponentModel.EntryInformation82 EntryInformation {
            get {
                return ((Obnevio.Workflow.ComponentModel.EntryInformation82)(this.GetValue(Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty)));
            }
        }

        /// <summary>
        /// Converts the specified entry information to the lean task entry.
        /// </summary>
        /// <param name="information">The entry information to convert to a lean task entry.</param>
        /// <returns>Returns the converted lean entry.</returns>
        protected virtual Obnevio.Workflow.ComponentModel.ObnevioTaskEntry ConvertEntryInformationToTaskEntry(Obnevio.Workflow.ComponentModel.EntryInformation82 information) {
            // A null input gives a null output. The Guid is stored in its default hyphenated
            // string form, which ConvertTaskEntryToEntryInformation parses back.
            if ((information == null)) {
                return null;
            }
            Obnevio.Workflow.ComponentModel.ObnevioTaskEntry taskEntry = new Obnevio.Workflow.ComponentModel.ObnevioTaskEntry();
            taskEntry.EntryGuid = information.Guid.ToString();
            taskEntry.Id = information.Id;
            taskEntry.FullPath = information.FullPath;
            taskEntry.Repository = information.Repository;
            taskEntry.Server = information.Server;
            return taskEntry;
        }

        /// <summary>
        /// Converts the specified lean task entry to the entry information.
        /// </summary>
        /// <param name="entry">The entry to convert to entry information.</param>
        /// <returns>Returns converted entry information.</returns>
        protected virtual Obnevio.Workflow.ComponentModel.EntryInformation82 ConvertTaskEntryToEntryInformation(Obnevio.Workflow.ComponentModel.ObnevioTaskEntry entry) {
            // entry must not be null, and EntryGuid must hold a valid Guid string; otherwise the
            // Guid constructor throws.
            Obnevio.Workflow.ComponentModel.EntryInformation82 info = new Obnevio.Workflow.ComponentModel.EntryInformation82();
            info.FullPath = entry.FullPath;
            info.Guid = new System.Guid(entry.EntryGuid);
            info.Id = entry.Id;
            info.Repository = entry.Repository;
            info.Server = entry.Server;
            return info;
        }

        /// <summary>
        /// Gets the task entry used for the task operation
        /// </summary>
        /// <param name="context">The current activity execution conttext</param>
        /// <returns>The entry information used for the task operation</returns>
        protected virtual Obnevio.Workflow.ComponentModel.EntryInformation82 GetEntryInformation(System.Workflow.ComponentModel.ActivityExecutionContext context) {
            // Order: the bound EntryInformation value first, then the root activity's starting
            // entry. The two Throw flags let derived tasks get null instead of an exception. Any
            // entry that is found must still have an Id above zero.
            Obnevio.Workflow.ComponentModel.EntryInformation82 info = this.EntryInformation;

            if ((info == null)) {
                bool isBindingSet = this.IsBindingSet(Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty);
                // A binding that resolves to null never falls back to the starting entry.
                if (isBindingSet) {
                    if (this.ThrowErrorOnNullBoundEntry) {
                        throw WER.NewInvalidOperationException(472);
                    }
                    else {
                        return null;
                    }
                }

                info = this.GetStartingEntry(context);
                if (((info == null) 
                            && this.ThrowErrorOnNullStartingEntry)) {
                    throw WER.NewInvalidOperationException(263);
                }
            }

            if (((info != null) 
                        && (info.Id <= 0))) {
                throw WER.NewInvalidOperationException(576);
            }

            return info;
        }

        /// <summary>
        /// Gets the starting entry for the current task operation
        /// </summary>
        /// <param name="context">The current activity execution context </param>
        /// <returns>The entry information of the root activity if found, null otherwise</returns>
        protected virtual Obnevio.Workflow.ComponentModel.EntryInformation82 GetStartingEntry(System.Workflow.ComponentModel.ActivityExecutionContext context) {
            // Null when there is no root activity or the root holds no entry.
            System.Workflow.ComponentModel.Activity activity = Obnevio.Workflow.Activities.ActivityUtils.GetRootActivity(context.Activity);
            if ((activity != null)) {
                return ((Obnevio.Workflow.ComponentModel.EntryInformation82)(activity.GetValue(Obnevio.Workflow.ComponentModel.EntryInformation82.EntryInformationProperty)));
            }

            return null;
        }
    }
}
