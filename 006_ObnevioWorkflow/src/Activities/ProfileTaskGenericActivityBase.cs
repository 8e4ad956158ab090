namespace Obnevio.Workflow.Activities {

    /// <summary>
    /// Task activity base that has a property that represents the connection profile for the task operation.
    /// </summary>
    public abstract class ProfileTaskGenericActivityBase : TaskActivityBase, Obnevio.Workflow.ComponentModel.IConnectionProfileId {

        /// <summary>The name of the <see cref="ProfileIdProperty"/></summary>
        public const string ProfileIdPropertyName = "ProfileId";
        /// <summary>The name of the <see cref="OptionsProperty"/></summary>
        public const string OptionsPropertyName = "Options";
        /// <summary>The name of the <see cref="RuntimeDataProperty"/></summary>
        public const string RuntimeDataPropertyName = "RuntimeData";

        /// <summary>
        /// The dependancy property backing the connection profile used for the task operation
        /// </summary>
        public static System.Workflow.ComponentModel.DependencyProperty ProfileIdProperty;

        /// <summary>
        /// The dependancy property backing the options for the task operation
        /// </summary>
        public static System.Workflow.ComponentModel.DependencyProperty OptionsProperty;

        /// <summary>
        /// The dependancy property backing the runtime data for the task operation
        /// </summary>
        public static System.Workflow.ComponentModel.DependencyProperty RuntimeDataProperty;

        /// <summary>
        /// Static constructor for ProfileTaskGenericActivityBase type, sets up dependancy properties
        /// </summary>
        static ProfileTaskGenericActivityBase() {
            // ProfileId and Options are metadata properties, so their values are fixed in the
            // workflow definition and cannot be set while the workflow runs. RuntimeData is an
            // ordinary instance property for per-run values.
            ProfileIdProperty = System.Workflow.ComponentModel.DependencyProperty.Register(ProfileIdPropertyName, typeof(System.Guid), typeof(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase), new System.Workflow.ComponentModel.PropertyMetadata(System.Workflow.ComponentModel.DependencyPropertyOptions.Metadata));
            OptionsProperty = System.Workflow.ComponentModel.DependencyProperty.Register(OptionsPropertyName, typeof(object), typeof(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase), new System.Workflow.ComponentModel.PropertyMetadata(System.Workflow.ComponentModel.DependencyPropertyOptions.Metadata));
            RuntimeDataProperty = System.Workflow.ComponentModel.DependencyProperty.Register(RuntimeDataPropertyName, typeof(object), typeof(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase));
        }

        /// <summary>
        /// Gets the connection profile id for the current task operation
        /// </summary>
        public virtual System.Guid ProfileId {
            get {
                return ((System.Guid)(this.GetValue(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase.ProfileIdProperty)));
            }
            set {
                this.SetValue(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase.ProfileIdProperty, value);
            }
        }

        /// <summary>
        /// Get or sets the options for the task operation
        /// </summary>
        public object OptionsBase {
            get {
                return this.GetValue(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase.OptionsProperty);
            }
            set {
                this.SetValue(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase.OptionsProperty, value);
            }
        }

        /// <summary>
        /// Gets the run time data of task operation
        /// </summary>
        protected object RuntimeDataBase {
            get {
                return this.GetValue(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase.RuntimeDataProperty);
            }
            set {
                this.SetValue(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase.RuntimeDataProperty, value);
            }
        }

        /// <summary>
        /// Invokes the ProcessResults method on the specified activity
        /// </summary>
        /// <param name="activity">the profile task activity to execute on</param>
        /// <param name="context">the current execution context</param>
        /// <param name="results">a list of task results</param>
        /// <param name="errors">a list of errors encounted during processing</param>
        /// <returns>true if precessed successfully, false otherwise</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static bool InvokeProcessResults(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase activity, System.Workflow.ComponentModel.ActivityExecutionContext context, System.Collections.Generic.List<object> results, System.Collections.Generic.List<System.Exception> errors) {
            // The queued objects are added in list order. Every other TaskResults member keeps its
            // default, DirectlyExecuted included. The method always returns true.
            Obnevio.Workflow.Activities.TaskResults result = new TaskResults();
            result.ResultObjects.AddRange(results);
            activity.ProcessResults(context, result);
            return true;
        }

        /// <summary>
        /// Invokes the Execute method on the specified activity
        /// </summary>
        /// <param name="activity">The abstract profile task activity</param>
        /// <param name="context">The execution context of the activity</param>
        /// <returns>The activity execution status of the activity execution</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static System.Workflow.ComponentModel.ActivityExecutionStatus InvokeOnExecuteTask(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase activity, System.Workflow.ComponentModel.ActivityExecutionContext context) {
            // Calls OnExecuteTask directly. Unlike ExecuteTask, nothing is caught here, so an
            // exception reaches the caller.
            return activity.OnExecuteTask(context);
        }

        /// <summary>
        /// Executes the task operation with the specified activity execution context
        /// </summary>
        /// <param name="executionContext">The execution context of the current activity</param>
        /// <returns>The activity execution status</returns>
        protected sealed override System.Workflow.ComponentModel.ActivityExecutionStatus ExecuteTask(System.Workflow.ComponentModel.ActivityExecutionContext executionContext) {
            // Closed is the fallback status. Any exception from OnExecuteTask is logged and
            // tracked under the same key TrackWarning uses, and the activity still reports Closed
            // instead of faulting.
            System.Workflow.ComponentModel.ActivityExecutionStatus result = System.Workflow.ComponentModel.ActivityExecutionStatus.Closed;
            try {
                result = this.OnExecuteTask(executionContext);
            }
            catch (System.Exception e) {
                WfLog.HandleActivityError(e);
                this.TrackData("{21}", e);
            }
            return result;
        }

        /// <summary>
        /// Executes the task operation with the specified activity execution context
        /// </summary>
        /// <param name="executionContext">The execution context of the activity</param>
        /// <returns>The activity execution status for the task operation</returns>
        protected abstract System.Workflow.ComponentModel.ActivityExecutionStatus OnExecuteTask(System.Workflow.ComponentModel.ActivityExecutionContext executionContext);

        /// <summary>
        /// Gets the profile used for the task operation
        /// </summary>
        /// <param name="context">The Activity Execution Context of the current activity</param>
        /// <returns>The Obnevio Task Profile used for the current task operation</returns>
        protected virtual Obnevio.Workflow.ComponentModel.ObnevioTaskProfile GetProfile(System.Workflow.ComponentModel.ActivityExecutionContext context) {
            // A new profile is built on every call. The id comes from this activity's metadata
            // property and the connection profile from the execution context.
            Obnevio.Workflow.ComponentModel.ObnevioTaskProfile profile = new Obnevio.Workflow.ComponentModel.ObnevioTaskProfile();
            profile.ProfileId = this.ProfileId;
            profile.Profile = Obnevio.Workflow.Activities.ActivityUtils.GetConnectionProfile(context);
            return profile;
        }

        /// <summary>
        /// Warn and track results for the current task operation.
        /// </summary>
        /// <param name="error">The error to display as a warning.</param>
        protected virtual void TrackWarning(System.Exception error) {
            // Nothing is tracked in design mode. TrackError and TrackEntry use the same guard.
            if (!this.DesignMode) {
                this.TrackData("{21}", error);
            }
        }

        /// <summary>
        /// Track the error for the current task operation.
        /// </summary>
        /// <param name="error">The error to track.</param>
        protected virtual void TrackError(System.Exception error) {
            if (!this.DesignMode) {
                this.TrackData("{20}", error);
            }
        }

        /// <summary>
        /// Track the Task Entry.
        /// </summary>
        /// <param name="entry">The entry information used for the task operation.</param>
        protected virtual void TrackEntry(Obnevio.Workflow.ComponentModel.EntryInformation82 entry) {
            if (!this.DesignMode) {
                this.TrackData("{11}", entry);
            }
        }

        /// <summary>
        /// Processes the task activity when closed
        /// </summary>
        /// <param name="provider">service provider of current activity</param>
        protected override void OnClosed(System.IServiceProvider provider) {
            // Runtime data holds per-run values only. It is removed before the base close handling
            // runs, so it is not kept on the closed activity.
            this.RemoveProperty(Obnevio.Workflow.Activities.ProfileTaskGenericActivityBase.RuntimeDataProperty);
            base.OnClosed(provider);
        }
    }
}
