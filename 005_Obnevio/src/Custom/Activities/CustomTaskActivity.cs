using System;
using System.Workflow.ComponentModel;
using Obnevio.Connection;
using Obnevio.Custom.Runtime;
using Obnevio.Workflow;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Represents out-of-the-box task activity for the custom activity SDK: the work is done by a
    /// task module (<see cref="TaskModuleType"/>) that the custom task service runs on the workflow
    /// server, and the activity processes the module's results when they arrive.
    /// </summary>
    public abstract class CustomTaskActivity : TaskActivityBase
    {
        /// <summary>
        /// Gets the type of the task module. The task module must be non-abstract and derive from
        /// <see cref="CustomTaskModuleBase"/>.
        /// </summary>
        public abstract Type TaskModuleType { get; }

        /// <summary>
        /// Sets the task options: use <see cref="CustomTaskOptions.SetProperty(string, string)"/>
        /// to pass the values the task module needs.
        /// </summary>
        protected virtual void SetTaskOptions(ActivityExecutionContext executionContext, CustomTaskOptions options)
        {
        }

        /// <summary>
        /// Processes the results of the task. Errors, warnings and messages are already tracked; a
        /// CriticalError still set when this returns terminates the activity.
        /// </summary>
        protected virtual void ProcessResults(ActivityExecutionContext executionContext, CustomTaskResults results)
        {
        }

        /// <summary>
        /// The options the task starts with, before <see cref="SetTaskOptions"/>.
        /// </summary>
        protected virtual CustomTaskOptions CreateTaskOptions(ActivityExecutionContext executionContext)
        {
            return new CustomTaskOptions();
        }

        protected override ITaskServiceBase GetTaskService(ActivityExecutionContext context)
        {
            return ActivityUtils.GetTaskService<ICustomTaskService>(context);
        }

        /// <summary>
        /// Hands the options and the module type to the custom task service; a task that was run at
        /// once is processed here, a queued one when its results reach the activity's queue.
        /// </summary>
        protected override ActivityExecutionStatus ExecuteTask(ActivityExecutionContext executionContext)
        {
            ICustomTaskService service = ActivityUtils.GetTaskService<ICustomTaskService>(executionContext);
            if (service == null)
            {
                throw WER.NewInvalidOperationException(512, typeof(ICustomTaskService).Name);
            }

            CustomTaskOptions options = this.CreateTaskOptions(executionContext);
            options.InternalOptions.ModuleTypeName = this.TaskModuleType.AssemblyQualifiedName;
            this.SetTaskOptions(executionContext, options);

            ExecuteTaskResult result = service.ExecuteTask(this.CreateExecuteOptions(executionContext), options.InternalOptions);
            if (result.Status == ExecuteTaskStatus.PendingExecute)
            {
                this.TaskToken = result.TaskToken;
                return ActivityExecutionStatus.Executing;
            }

            return this.ProcessTaskDirectlyExecutedEvent(executionContext, result.DirectExecuteResults);
        }

        protected override ActivityExecutionStatus ProcessTaskDirectlyExecutedEvent(ActivityExecutionContext context, ActivityQueueItemCollection itemCollection)
        {
            // A task run at once has no token left to cancel.
            CustomTaskResults results = new CustomTaskResults();
            results.DirectlyExecuted = true;
            results.DeleteQueue = true;
            results.CloseActivity = true;
            results.ProcessWorkflowQueue(itemCollection, context);
            this.HandleResults(context, results);

            if (results.DeleteQueue)
            {
                this.Unsubscribe(context, this);
            }

            return results.CloseActivity ? ActivityExecutionStatus.Closed : ActivityExecutionStatus.Executing;
        }

        protected override void ProcessTaskQueueEvent(ActivityExecutionContext context)
        {
            CustomTaskResults results = new CustomTaskResults();
            results.DeleteTask = true;
            results.DeleteQueue = true;
            results.CloseActivity = true;
            results.ProcessWorkflowQueue(ActivityUtils.GetWorkflowQueue(context, this.Queue), context);
            this.HandleResults(context, results);

            if (results.DeleteTask)
            {
                this.CancelTask(context);
            }

            if (results.DeleteQueue)
            {
                this.Unsubscribe(context, this);
            }

            if (results.CloseActivity)
            {
                context.CloseActivity();
            }
        }

        /// <summary>
        /// Lets the activity process the results, then throws the critical error left, or only
        /// tracks it when ProcessResults cleared ThrowCriticalError.
        /// </summary>
        private void HandleResults(ActivityExecutionContext context, CustomTaskResults results)
        {
            results.ExecutionStatus = this.ExecutionStatus;
            results.ThrowCriticalError = results.CriticalError != null;
            this.ProcessResults(context, results);

            Exception error = results.CriticalError;
            if (error != null)
            {
                if (results.ThrowCriticalError)
                {
                    this.WriteDiagnosticDataToException(error, context);
                    this.ThrowCriticalError(error);
                    throw error;
                }

                this.TrackError(error);
            }
        }
    }

    /// <summary>
    /// Represents out-of-the-box task activity with a connection profile for the custom activity
    /// SDK: the task module receives the profile as <see cref="CustomTaskOptions.AuthenticationInformation"/>.
    /// </summary>
    public abstract class CustomProfileTaskActivity : CustomTaskActivity, IConnectionProfileId
    {
        /// <summary>
        /// Represents the name of the <see cref="ProfileId"/> property.
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";

        /// <summary>
        /// Represents the <see cref="DependencyProperty"/> that backs the <see cref="ProfileId"/> property.
        /// </summary>
        public static DependencyProperty ProfileIdProperty = DependencyProperty.Register(
            ProfileIdPropertyName, typeof(Guid), typeof(CustomProfileTaskActivity),
            new PropertyMetadata(DependencyPropertyOptions.Metadata));

        /// <summary>
        /// Gets or sets the profile for creating a connection with the repository.
        /// </summary>
        public virtual Guid ProfileId
        {
            get { return (Guid)GetValue(ProfileIdProperty); }
            set { SetValue(ProfileIdProperty, value); }
        }

        protected override CustomTaskOptions CreateTaskOptions(ActivityExecutionContext executionContext)
        {
            CustomTaskOptions options = base.CreateTaskOptions(executionContext);
            ConnectionProfile profile = ActivityUtils.GetConnectionProfile(executionContext);
            if (profile != null)
            {
                options.AuthenticationInformation = new AuthenticationInfo(profile);
            }

            return options;
        }
    }

    /// <summary>
    /// Represents out-of-the-box task activity with a single entry for the custom activity SDK: the
    /// task module receives the entry as <see cref="CustomTaskOptions.PrimaryEntry"/>.
    /// </summary>
    public abstract class CustomSingleEntryTaskActivity : CustomProfileTaskActivity
    {
        /// <summary>
        /// Gets a value indicating whether to raise exception when no data is given regarding the entry information.
        /// </summary>
        protected virtual bool ThrowErrorOnNullBoundEntry
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether to raise exception when no starting entry is given.
        /// </summary>
        protected virtual bool ThrowErrorOnNullStartingEntry
        {
            get { return true; }
        }

        /// <summary>
        /// Gets information about the entry: the bound entry, else the starting entry of the
        /// workflow; null if none is specified and the Throw properties allow it.
        /// </summary>
        protected ObnevioEntryInfo GetEntryInformation(ActivityExecutionContext context)
        {
            return ToEntryInfo(this.ResolveEntry(context, EntryInformation82.EntryInformationProperty, this.ThrowErrorOnNullBoundEntry, this.ThrowErrorOnNullStartingEntry));
        }

        protected override CustomTaskOptions CreateTaskOptions(ActivityExecutionContext executionContext)
        {
            CustomTaskOptions options = base.CreateTaskOptions(executionContext);
            options.PrimaryEntry = this.GetEntryInformation(executionContext);
            return options;
        }

        /// <summary>
        /// The activity's own value of the property, else (when it is not bound) the workflow's
        /// starting entry; an entry without a valid id is an error.
        /// </summary>
        internal EntryInformation82 ResolveEntry(ActivityExecutionContext context, DependencyProperty property, bool throwOnNullBound, bool throwOnNullStarting)
        {
            EntryInformation82 entryInfo = (EntryInformation82)this.GetValue(property);
            if (entryInfo == null)
            {
                bool isBound = this.IsBindingSet(property);
                if (isBound && throwOnNullBound)
                {
                    throw WER.NewInvalidOperationException(SRId.RelatedEntryIsNullException);
                }
                else if (!isBound)
                {
                    Activity root = ActivityUtils.GetRootActivity(context.Activity);
                    entryInfo = root != null ? (EntryInformation82)root.GetValue(EntryInformation82.EntryInformationProperty) : null;
                    if (entryInfo == null && throwOnNullStarting)
                    {
                        throw WER.NewInvalidOperationException(SRId.EntryIsNullException);
                    }
                }
            }

            if (entryInfo != null && entryInfo.Id <= 0)
            {
                throw WER.NewInvalidOperationException(SRId.EntryInfoRequiresId);
            }

            return entryInfo;
        }

        internal static ObnevioEntryInfo ToEntryInfo(EntryInformation82 entryInfo)
        {
            return entryInfo != null ? (ObnevioEntryInfo)entryInfo : null;
        }
    }

    /// <summary>
    /// Represents out-of-the-box task activity with two entries for the custom activity SDK: the
    /// task module receives the second entry as <see cref="CustomTaskOptions.SecondEntry"/>.
    /// </summary>
    public abstract class CustomDoubleEntryTaskActivity : CustomSingleEntryTaskActivity
    {
        /// <summary>
        /// Gets a value indicating whether to raise exception when no data is given regarding the second entry information.
        /// </summary>
        protected virtual bool ThrowErrorOnNullBoundSecondEntry
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether to raise exception when no starting entry is given for the second entry information.
        /// </summary>
        protected virtual bool ThrowErrorOnNullStartingEntryForSecondEntry
        {
            get { return true; }
        }

        /// <summary>
        /// Gets information about the second (target) entry, by the same rules as the first.
        /// </summary>
        protected ObnevioEntryInfo GetSecondEntry(ActivityExecutionContext context)
        {
            return ToEntryInfo(this.ResolveEntry(context, EntryInformation82.TargetEntryProperty, this.ThrowErrorOnNullBoundSecondEntry, this.ThrowErrorOnNullStartingEntryForSecondEntry));
        }

        protected override CustomTaskOptions CreateTaskOptions(ActivityExecutionContext executionContext)
        {
            CustomTaskOptions options = base.CreateTaskOptions(executionContext);
            options.SecondEntry = this.GetSecondEntry(executionContext);
            return options;
        }
    }
}
